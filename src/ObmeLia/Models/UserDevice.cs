/*
 * A user device record read from JSON with its id, model id, name, icon and firmware version. Its
 * strings are declared non-nullable, but a missing JSON key leaves the property null.
 */
using System.Text.Json.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace ObmeLia.Models
{
    public class UserDevice
    {
        [JsonPropertyName("id")]
        public string Id {get;set;}

        [JsonPropertyName("model_id")]
        public string ModelId {get;set;}
        
        [JsonPropertyName("model_name")]
        public string ModelName {get;set;}
        
         [JsonPropertyName("model_icon")]
        public string ModelIcon {get;set;}
        
        [JsonPropertyName("firmware_version")]
        public string FirmwareVersion {get;set;}
    }
}
