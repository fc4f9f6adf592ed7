/*
 * Describes the JSON body of a login reply: an optional token, and a profile that adds
 * subscriptions, devices and allowed routine names to the user profile fields.
 */
using System.Text.Json.Serialization;
using ObmeLia.Models;

namespace ObmeLia.API.Responses.LoginResponses;

public class LoginResponse
{
    [JsonPropertyName("token")]
    public string? Token { get; set; }

    [JsonPropertyName("profile")]
    public Profile? Profile { get; set; }
}

public class Profile : UserProfile
{
    /// <summary>
    /// The lists start empty, so a reply that omits them leaves empty lists rather than null.
    /// </summary>
    [JsonPropertyName("subscriptions")]
    public List<Subscription> Subscriptions { get; set; } = new();

    [JsonPropertyName("devices")]
    public List<UserDevice> Devices { get; set; } = new();

    [JsonPropertyName("allowed_routines")]
    public List<string> AllowedRoutines { get; set; } = new();
}
