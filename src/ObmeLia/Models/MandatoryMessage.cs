/*
 * Maps a message's id, type, size limits and waiting time from snake_case JSON keys; an absent
 * integer key leaves its property at zero.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class MandatoryMessage
{
    #region [Properties]

    [JsonPropertyName("id")]
    public string? Id { get; set; }
    
    [JsonPropertyName("type")]
    public string? Type { get; set; }

    [JsonPropertyName("max_size")]
    public int MaxSize { get; set; }
    
    [JsonPropertyName("min_size")]
    public int MinSize { get; set; }
    
    [JsonPropertyName("max_waiting_time")]
    public int MaxWaitingTime { get; set; }

    #endregion
}
