/*
 * Maps one name and value string pair from JSON name and value keys.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class DeviceProperty
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("value")]
    public string? Value { get; set; }
}
