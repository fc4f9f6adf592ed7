/*
 * Maps a plan's id, name and ad tag from JSON keys; absent keys leave null.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class GooglePlan
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }
    
    [JsonPropertyName("name")]
    public string? Name { get; set; }
    
    [JsonPropertyName("ad_tag")]
    public string? AdTag { get; set; }
}
