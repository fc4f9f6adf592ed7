/*
 * Maps a routine status reply: a state, a user message, progress as an integer percent and a list
 * of routine request models.
 */
using System.Text.Json.Serialization;
using ObmeLia.API.Requests;

namespace ObmeLia.Models;

public class RoutineHeaders
{
    [JsonPropertyName("state")]
    public string? State { get; set; }

    [JsonPropertyName("user_message")]
    public string? UserMessage { get; set; }

    [JsonPropertyName("progress_percent")]
    public int ProgressPercent { get; set; }

    [JsonPropertyName("routines")]
    public List<RoutineReqModel>? Routines { get; set; }
}
