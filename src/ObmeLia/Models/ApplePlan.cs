/*
 * Plan record bound from JSON, pairing an identifier with an ad tag.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class ApplePlan
{
    [JsonPropertyName("id")]
    public string Id { get; set; }

    [JsonPropertyName("ad_tag")]
    public string AdTag { get; set; }
}
