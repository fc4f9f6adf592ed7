/*
 * Maps an address to JSON with lower-case keys; every field is optional text, the zip code
 * included.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class ShippingAddress
{
    [JsonPropertyName("country")]
    public string? Country { get; set; }

    [JsonPropertyName("city")]
    public string? City { get; set; }

    [JsonPropertyName("address")]
    public string? Address { get; set; }

    [JsonPropertyName("zip")]
    public string? Zip { get; set; }
}
