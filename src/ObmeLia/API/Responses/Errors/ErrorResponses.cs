/*
 * Shapes for server error bodies bound from snake_case keys; FWErrorResponse is one of the two
 * types JsonElementParser can return from an error object.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.API.Responses.Errors;

public class FWErrorResponse
{
    [JsonPropertyName("newer_firmware")]
    public string? NewerFirmware { get; set; }

    [JsonPropertyName("newer_firmware_description")]
    public string? NewerFirmwareDescription { get; set; }
}

public class StringErrorResponse
{
    [JsonPropertyName("error")]
    public string? ErrorMessage { get; set; }
}

public class SignUpErrorResponse
{
    [JsonPropertyName("email")]
    public string? Email { get; set; }
}
