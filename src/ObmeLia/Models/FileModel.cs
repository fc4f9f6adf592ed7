using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class FileModel
{
    [JsonPropertyName("file_name")]
    public string FileName { get; set; }
    
    [JsonPropertyName("model_id")]
    public string FileAsBase64 { get; set; }
}
