/*
 * Request bodies sent to the server, each property mapped to a snake_case JSON key through
 * JsonPropertyName. Most properties are nullable; with default System.Text.Json options, unset
 * ones are still written as JSON null. LaunchRoutineRequest nests a Payload, which can hold a list
 * of RoutineReqModel, each carrying RoutineConfiguration items.
 */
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
    /// <summary>
    /// Declared as object, so System.Text.Json writes it using its runtime type; a number or a
    /// string both serialize as they are.
    /// </summary>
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

    /// <summary>
    /// The C# name differs from the key; the wire field is log_msg.
    /// </summary>
    [JsonPropertyName("log_msg")]
    public string? LogMessage { get; set; }
}

public class RoutineReqModel
{
    [JsonPropertyName("routine_id")]
    public string? RoutineId { get; set; }

    /// <summary>
    /// Serialized under the key state, not under the property's name.
    /// </summary>
    [JsonPropertyName("state")]
    public List<RoutineConfiguration>? RoutineConfigurations { get; set; }
}

public class StripeCoinsRequest
{
    /// <summary>
    /// A non-nullable int, so an unset value goes out as 0 rather than null.
    /// </summary>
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

public class LoginCredsRequest
{
    [JsonPropertyName("email")]
    public string? Email { get; set; }

    [JsonPropertyName("password")]
    public string? Password { get; set; }
}

public class SignUpCredsRequest
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("email")]
    public string? Email { get; set; }

    [JsonPropertyName("password")]
    public string? Password { get; set; }
}

public class UpdateUserRequest
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("city")]
    public string? City { get; set; }

    [JsonPropertyName("country")]
    public string? Country { get; set; }

    [JsonPropertyName("zip")]
    public string? Zip { get; set; }

    [JsonPropertyName("legal_type")]
    public string? LegalType { get; set; }

    [JsonPropertyName("address")]
    public string? Address { get; set; }

    [JsonPropertyName("address2")]
    public string? Address2 { get; set; }

    [JsonPropertyName("registration_number")]
    public string? RegistrationNumber { get; set; }

    [JsonPropertyName("vat_number")]
    public string? VatNumber { get; set; }
}

public class FeedbackRequest
{
    [JsonPropertyName("title")]
    public string? Title { get; set; }

    [JsonPropertyName("text")]
    public string? Text { get; set; }

    /// <summary>
    /// Each entry is a single string; the list is written as a JSON array in the order given.
    /// </summary>
    [JsonPropertyName("screenshots")]
    public List<string>? Screenshots { get; set; }
}

public class OrderRequest
{
    [JsonPropertyName("country")]
    public string? Country { get; set; }

    [JsonPropertyName("address")]
    public string? Address { get; set; }

    [JsonPropertyName("address2")]
    public string? Address2 { get; set; }

    [JsonPropertyName("city")]
    public string? City { get; set; }

    [JsonPropertyName("zip")]
    public string? Zip { get; set; }

    [JsonPropertyName("promocode")]
    public string? Promocode { get; set; }

    [JsonPropertyName("order_device_kits")]
    public List<OrderDeviceKit>? OrderDeviceKits { get; set; }
}

public class OrderDeviceKit
{
    [JsonPropertyName("device_kit_id")]
    public string? DeviceKitId { get; set; }

    [JsonPropertyName("quantity")]
    public int Quantity { get; set; }

    /// <summary>
    /// A decimal is written as a JSON number, with no rounding to float precision.
    /// </summary>
    [JsonPropertyName("price")]
    public decimal Price { get; set; }
}

public class RequestChangePasswordRequest
{
    [JsonPropertyName("email")]
    public string? Email { get; set; }

    [JsonPropertyName("code")]
    public string? Code { get; set; }
}

public class ChangePasswordRequest
{
    /// <summary>
    /// Carries the token together with the email and the new password in one body.
    /// </summary>
    [JsonPropertyName("token")]
    public string? Token { get; set; }

    [JsonPropertyName("email")]
    public string? Email { get; set; }

    [JsonPropertyName("password")]
    public string? Password { get; set; }
}

public class Payload
{
    [JsonPropertyName("command")]
    public string? Command { get; set; }

    [JsonPropertyName("adapter_msg")]
    public string? AdapterMsg { get; set; }

    /// <summary>
    /// Typed as object so any shape can be sent; its serialized form follows the runtime type of
    /// the assigned value.
    /// </summary>
    [JsonPropertyName("data")]
    public object? Data { get; set; }

    /// <summary>
    /// Nested under payload in LaunchRoutineRequest, so each routine's id and state list travel
    /// inside that object.
    /// </summary>
    [JsonPropertyName("routines")]
    public List<RoutineReqModel>? Routines { get; set; }
}
