/*
 * Binds the JSON id field of a sign-up response as a string.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.API.Responses.SignUpResponses;

public class SignUpUserResponse
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }
}
