/*
 * Maps a Stripe plan from JSON; Price is a double here, and the recurring interval and its count
 * arrive as separate fields.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class StripePlan
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("price")]
    public double Price { get; set; }

    [JsonPropertyName("currency")]
    public string? Currency { get; set; }

    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("ad_tag")]
    public string? AdTag { get; set; }

    [JsonPropertyName("recurring_interval")]
    public string? RecurringInterval { get; set; }

    /// <summary>
    /// Zero when the key is absent.
    /// </summary>
    [JsonPropertyName("recurring_interval_count")]
    public int RecurringIntervalCount { get; set; }
}
