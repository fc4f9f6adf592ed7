// Stand-in for the vendor's REST service: the product catalogue, read from catalogue.json.
using System.Text.Json;

namespace DriveService;

public sealed record BrandModel(string Id, string Name, string? Description, string PartModelId);
public sealed record Brand(string Id, string Name, string? Icon, List<BrandModel> Models);
public sealed record PartModel(string Id, string Name, bool HasManual, bool IsLocked);
public sealed record PartNumber(string Number, string PartModelId);
public sealed record Routine(string Rid, string Name, string? Icon, string? RunButtonLabel,
    string? ShortDescription, string? Description, JsonElement UiConfiguration);

public sealed record NameValue(string Name, string Value);
public sealed record KitImage(string Id, string Label);
public sealed record DeviceKit(string Id, string Name, string? Description, string Currency, string? ShortDescription,
    decimal Price, int? OldPrice, List<NameValue> Properties, List<KitImage> Images);

public sealed record GooglePlan(string Id, string Name, string? AdTag);
public sealed record AppleProduct(string Id, string? AdTag);
public sealed record RoutinePackage(string Id, string Name, string? LinkToFullDescription, List<string> Description,
    string? GoogleProductId, List<string> RelatedCarModels, string? Image, bool IsFree, List<string> Routines,
    List<GooglePlan> GooglePlans, List<AppleProduct> AppleProducts);
/// <summary>A Stripe plan; <see cref="Price"/> is in currency units, the interval is "day", "week", "month" or "year".</summary>
public sealed record StripePlan(string Id, decimal Price, string Currency, string Name, string? AdTag,
    string RecurringInterval, int RecurringIntervalCount);

public sealed record QuantsPackage(string Id, int Amount, int Discount, decimal Price, string Currency, string? GoogleProductId);
public sealed record QuantsPrice(string Id, int Amount, decimal Price, string Currency);
public sealed record PromoCode(string Code, decimal? PercentOff, decimal? AmountOff);
/// <summary>The newest firmware; a drive below <see cref="DeprecatedBelow"/> must update, and it needs an app of at least <see cref="MinAppVersion"/>.</summary>
public sealed record Firmware(string Version, string Description, string DeprecatedBelow, string MinAppVersion);

public sealed record Catalogue(
    List<Brand> Brands,
    List<PartModel> PartModels,
    List<PartNumber> PartNumbers,
    List<Routine> Routines,
    List<string> AllowedRoutines,
    List<DeviceKit> DeviceKits,
    List<RoutinePackage> RoutinePackages,
    Dictionary<string, List<StripePlan>> SubscriptionPlans,
    List<QuantsPackage> QuantsPackages,
    List<QuantsPrice> QuantsPrices,
    Dictionary<string, decimal> ShippingPrices,
    Dictionary<string, decimal> VatRates,
    List<PromoCode> PromoCodes,
    Firmware Firmware)
{
    public static Catalogue Load(string? path = null)
    {
        path ??= Path.Combine(AppContext.BaseDirectory, "catalogue.json");
        using var file = File.OpenRead(path);
        return JsonSerializer.Deserialize<Catalogue>(file, Api.Json)
               ?? throw new InvalidDataException($"{path} holds no catalogue");
    }

    public List<StripePlan> PlansOf(string packageId) =>
        SubscriptionPlans.TryGetValue(packageId, out var plans) ? plans : [];

    public decimal? ShippingTo(string? country) =>
        country != null && ShippingPrices.TryGetValue(country.ToUpperInvariant(), out var price) ? price : null;
}
