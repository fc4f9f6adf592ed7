using System.Collections.Generic;
using System.Text.Json.Serialization;
using ObmeLia.Models;

namespace ObmeLia.API.Requests;

public class ActivationCodeRequest
{
    [JsonPropertyName("code")]
    public string? Code { get; set; }
}

public class FirmwareVersionRequest
{
    [JsonPropertyName("firmware_version")]
    public object? FirmwareVersion { get; set; }
}

public class LaunchRoutineRequest
{
    [JsonPropertyName("routine")]
    public string? Routine { get; set; }

    [JsonPropertyName("control_id")]
    public string? ControlId { get; set; }

    [JsonPropertyName("part_model")]
    public string? PartModel { get; set; }

    [JsonPropertyName("payload")]
    public Payload? Payload { get; set; }

    [JsonPropertyName("runtime")]
    public string? Runtime { get; set; }

    [JsonPropertyName("log_msg")]
    public string? LogMessage { get; set; }
}

public class RoutineReqModel
{
    [JsonPropertyName("routine_id")]
    public string? RoutineId { get; set; }

    [JsonPropertyName("state")]
    public List<RoutineConfiguration>? RoutineConfigurations { get; set; }
}

public class StripeCoinsRequest
{
    [JsonPropertyName("quantity")]
    public int Quantity { get; set; }
}

public class StripeRequest
{
    [JsonPropertyName("plan_id")]
    public string? PlanId { get; set; }
}

public class VerificationCodeRequest
{
    [JsonPropertyName("email")]
    public string? Email { get; set; }
}
