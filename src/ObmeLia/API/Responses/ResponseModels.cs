/*
 * Plain data types that System.Text.Json fills from the server's JSON replies, with most
 * properties bound to snake_case keys through JsonPropertyName. Most types wrap one list or value
 * under a single key. CallRoutineResponse also holds a routine result as a JSON string, which it
 * parses into RoutineRoot only when asked. RequestResult has no key mappings, so its properties
 * are written and read under their C# names.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using ObmeLia.Models;

namespace ObmeLia.API.Responses;

public class AllowedRoutinesResponse
{
    [JsonPropertyName("routines")]
    public IList<string>? Routines { get; set; }
}

public class BinResponse
{
    /// <summary>
    /// The JSON key is "data", not "bin". Changing this attribute would leave Bin null after
    /// deserialization.
    /// </summary>
    [JsonPropertyName("data")]
    public Bin? Bin { get; set; }
}

public class BrandsResponse
{
    [JsonPropertyName("brands")]
    public IList<Brand>? Brands { get; set; }
}

public class CallRoutineResponse
{
    /// <summary>
    /// A fractional or out-of-range number under this key makes deserialization throw, because the
    /// property is a non-nullable int.
    /// </summary>
    [JsonPropertyName("execution_time")]
    public int ExecutionTime { get; set; }

    [JsonPropertyName("memory_usage")]
    public int MemoryUsage { get; set; }

    [JsonPropertyName("result")]
    public string? Result { get; set; }

    /// <summary>
    /// The server embeds the routine as a JSON string, so Result is parsed a second time here. A
    /// null, empty or whitespace Result returns null without parsing, while malformed JSON still
    /// makes Deserialize throw JsonException.
    /// </summary>
    public RoutineRoot? GetRoutineRoot()
    {
        return string.IsNullOrWhiteSpace(Result) ? null : JsonSerializer.Deserialize<RoutineRoot>(Result);
    }
}

public class ConfigurationResponse
{
    [JsonPropertyName("configuration")]
    public ConfigurationModel? Configuration { get; set; }

    [JsonPropertyName("newer_firmware")]
    public string? NewerFirmware { get; set; }

    [JsonPropertyName("newer_firmware_description")]
    public string? NewerFirmwareDescription { get; set; }

    /// <summary>
    /// If the key is missing, this stays false, the bool default.
    /// </summary>
    [JsonPropertyName("update_available")]
    public bool UpdateAvailable { get; set; }
}

public class DriversResponse
{
    [JsonPropertyName("devices")]
    public IList<DeviceKit>? DeviceKits { get; set; }
}

public class FeedbackResponse
{
    [JsonPropertyName("id")]
    public string? FeedbackId { get; set; }

    [JsonPropertyName("tracking_number")]
    public string? TrackingNumber { get; set; }
}

/// <summary>
/// Adds the token to the base Response and passes both type arguments through unchanged.
/// </summary>
public class LoginResponse<T, K> : Response<T, K>
{
    [JsonPropertyName("token")]
    public string? Token { get; set; }
}

public class PackagesResponse
{
    [JsonPropertyName("packages")]
    public IList<Package>? Packages { get; set; }
}

public class PartModelsResponse
{
    [JsonPropertyName("models")]
    public IList<PartServerModel>? PartModels { get; set; }
}

public class PartNumbersResponse
{
    [JsonPropertyName("numbers")]
    public IList<PartServerNumber>? PartNumbers { get; set; }
}

public class PromocodeResponse
{
    [JsonPropertyName("code")]
    public string? Code { get; set; }

    /// <summary>
    /// These are nullable, so an absent discount stays null rather than 0.
    /// </summary>
    [JsonPropertyName("percent_off")]
    public decimal? PercentOff { get; set; }

    [JsonPropertyName("amount_off")]
    public decimal? AmountOff { get; set; }
}

public class QuantsPackageResponse
{
    [JsonPropertyName("packages")]
    public IList<QuantsPackage>? Packages { get; set; }
}

public class QuantsStripePricesResponse
{
    /// <summary>
    /// The key is "prices", yet the property is named Packages.
    /// </summary>
    [JsonPropertyName("prices")]
    public IList<QuantsStripePackage>? Packages { get; set; }
}

public class RequestChangePasswordResponse
{
    [JsonPropertyName("token")]
    public string? Token { get; set; }
}

public class RequestResult<T1, T2>
{
    public T1? Result { get; set; }

    public T2? Status { get; set; }

    public string? ErrorMessage { get; set; }
}

public class RoutinesResponse
{
    [JsonPropertyName("routines")]
    public IList<RoutineModel>? Routines { get; set; }
}

public class ShippingPriceResponse
{
    [JsonPropertyName("price")]
    public decimal? Price { get; set; }
}

public class StripeCoinsResponse
{
    [JsonPropertyName("url")]
    public string? StripeUrl { get; set; }
}

public class StripeSubsResponse
{
    [JsonPropertyName("plans")]
    public IList<StripePlan>? Plans { get; set; }
}

public class SubscriptionsResponse
{
    [JsonPropertyName("subscriptions")]
    public IList<Subscription>? Subscriptions { get; set; }
}

public class UnassignDeviceResponse
{
    [JsonPropertyName("next_unassign_date")]
    public string? NextUnassignDate { get; set; }
}

public class UnassignDeviceStatusResponse
{
    [JsonPropertyName("cooldown")]
    public string? Cooldown { get; set; }

    [JsonPropertyName("available_in")]
    public string? AvailableIn { get; set; }
}

public class UserBalanceResponse
{
    /// <summary>
    /// If the key is absent, Balance stays 0, which cannot be told apart from a real zero balance.
    /// </summary>
    [JsonPropertyName("balance")]
    public int Balance { get; set; }
}

public class UserOrdersResponse
{
    [JsonPropertyName("orders")]
    public IList<ServerOrder>? Orders { get; set; }
}
