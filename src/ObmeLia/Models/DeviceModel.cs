/*
 * Holds device and firmware details read from JSON, each property bound to a snake_case key; a key
 * missing from the input leaves its property null.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class DeviceModel
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }
    
    [JsonPropertyName("model_id")]
    public string? ModelId { get; set; }

    [JsonPropertyName("model_name")]
    public string? ModelName { get; set; }
    
    [JsonPropertyName("model_icon")]
    public string? ModelIcon { get; set; }

    [JsonPropertyName("firmware_version")]
    public string? FirmwareVersion { get; set; }

    /// <summary>
    /// Nullable, so an absent or null key stays distinct from an explicit false.
    /// </summary>
    [JsonPropertyName("firmware_deprecated")]
    public bool? IsFirmwareDeprecated { get; set; }
    
    [JsonPropertyName("firmware_min_app_version")]
    public string? FirmwareMinAppVersion { get; set; }
}
