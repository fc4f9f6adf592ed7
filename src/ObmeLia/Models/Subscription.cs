/*
 * Holds one subscription as read from JSON, each property tied to its snake_case field; Status and
 * CreatedAt arrive as plain integers.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class Subscription
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("package_id")]
    public string? PackageId { get; set; }

    [JsonPropertyName("status")]
    public int Status { get; set; }

    [JsonPropertyName("created_at")]
    public int CreatedAt { get; set; }

    [JsonPropertyName("platform")]
    public string? Platform { get; set; }

    [JsonPropertyName("plan_id")]
    public string? PlanId { get; set; }
}
