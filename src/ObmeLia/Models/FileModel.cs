/*
 * Carries a file name and its Base64-encoded contents under snake_case JSON keys.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class FileModel
{
    [JsonPropertyName("file_name")]
    public string FileName { get; set; }
    
    [JsonPropertyName("file_as_base64")]
    public string FileAsBase64 { get; set; }
}
