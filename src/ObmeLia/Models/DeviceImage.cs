/*
 * Image reference deserialized from JSON, whose URL is built from its Id.
 */
using ObmeLia.Constants;
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class DeviceImage
{
    [JsonPropertyName("id")]
    public string Id { get; set; }

    [JsonPropertyName("label")]
    public string Label { get; set; }

    /// <summary>
    /// A null, empty or whitespace Id falls back to the file name drive_default.png instead of a
    /// formatted URL.
    /// </summary>
    public string ImageURL => !string.IsNullOrWhiteSpace(Id) ? string.Format(Constants.Constants.DeviceImageURL, Id) : "drive_default.png";
}
