/*
 * JSON envelope that pairs routine headers with a payload kept as a raw string.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class RoutineRoot
{
    [JsonPropertyName("headers")]
    public RoutineHeaders? Headers { get; set; }

    [JsonPropertyName("payload")]    
    public string? Payload { get; set; }
}
