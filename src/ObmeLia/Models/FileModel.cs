using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class FileModel
{
    [JsonPropertyName("model_id")]
    public string FileName { get; set; }
    
    [JsonPropertyName("model_id")]
    public string FileAsBase64 { get; set; }
}
