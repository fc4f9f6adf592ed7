// Stand-in for the vendor's REST service: what it holds, in memory (users, codes, tokens, orders,
// subscriptions, quants orders, feedback), and the rules read off it (profile, VAT, allowed routines).
using System.Security.Cryptography;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace DriveService;

public sealed class User
{
    public string Id { get; } = Guid.NewGuid().ToString();
    public required string Name { get; set; }
    public required string Email { get; init; }
    [JsonIgnore] public required string Password { get; set; }
    public bool IsActive { get; set; }
    public string? LegalType { get; set; }
    public string? VatNumber { get; set; }
    public string? Country { get; set; }
    public string? City { get; set; }
    public string? Address { get; set; }
    public string? Address2 { get; set; }
    public string? Zip { get; set; }
    public string? RegistrationNumber { get; set; }
    public int Balance { get; set; }
    public DateTimeOffset NextUnassign { get; set; }
    public List<UserDevice> Devices { get; } = [];
    public List<Subscription> Subscriptions { get; } = [];
    public List<Order> Orders { get; } = [];
    public List<QuantsOrder> QuantsOrders { get; } = [];
}

/// <summary>A drive assigned to a user; filled by the device registration.</summary>
public sealed record UserDevice(string Id, string? ModelId, string? ModelName, string? ModelIcon, string? FirmwareVersion);

public sealed record OrderItem(string DeviceKitId, int Quantity, decimal Price);
public sealed record ShippingAddress(string Country, string City, string Address, string? Address2, string Zip);

public sealed class Order
{
    public required string Id { get; init; }
    public required string Number { get; init; }
    public required List<OrderItem> Items { get; init; }
    public decimal Total { get; init; }
    public required string Currency { get; init; }
    public decimal TaxPercentage { get; init; }
    public decimal TaxAmount { get; init; }
    public decimal ShippingAmount { get; init; }
    public decimal? DiscountPercentage { get; init; }
    public decimal? DiscountAmount { get; init; }
    public string? Promocode { get; init; }
    /// <summary>1 WaitForPayment, 2 Paid, 3 InDelivery, 4 Completed, 5 Canceled.</summary>
    public int Status { get; set; } = 1;
    public long DueDate { get; init; }
    public long CreatedAt { get; init; }
    public long? ShippingStartedAt { get; set; }
    public long? PaidAt { get; set; }
    public long? CanceledAt { get; set; }
    public long? CompletedAt { get; set; }
    public required ShippingAddress ShippingAddress { get; init; }
    public required string InvoiceUrl { get; init; }
    public string? TrackingNumber { get; set; }
}

public sealed class Subscription
{
    public required string Id { get; init; }
    public required string PackageId { get; init; }
    public required string PlanId { get; init; }
    public string Platform { get; init; } = "stripe";
    public long CreatedAt { get; init; }
    public long CurrentPeriodEnd { get; set; }
    public bool CancelAtPeriodEnd { get; set; }
    public long? CancelAt { get; set; }
    public long? CanceledAt { get; set; }
    public long? InvoiceDueDate { get; set; }
    public string? InvoiceUrl { get; set; }
    public bool Paid { get; set; }
    public decimal Amount { get; init; }
    public required string Currency { get; init; }

    /// <summary>1 Pending (unpaid), 2 Active, 3 Inactive (unpaid past its due date), 4 Expired (ended after a cancel).</summary>
    public int StatusAt(long now) =>
        Paid ? (CancelAtPeriodEnd && now >= CurrentPeriodEnd ? 4 : 2)
             : (InvoiceDueDate < now ? 3 : 1);
}

public sealed record QuantsOrder(string Id, string PackageId, int Quantity, int Amount, decimal Price, string Currency, long CreatedAt);
public sealed record Feedback(string Id, string TrackingNumber, string UserId, string Title, string Text, int Screenshots);

public sealed class Store(Catalogue catalogue)
{
    public Catalogue Catalogue { get; } = catalogue;
    public List<User> Users { get; } = [];
    public List<Feedback> Feedback { get; } = [];
    public Func<DateTimeOffset> Clock { get; set; } = () => DateTimeOffset.UtcNow;
    public static readonly TimeSpan UnassignCooldown = TimeSpan.FromDays(30);

    readonly Dictionary<string, User> _tokens = [];
    readonly Dictionary<string, string> _codes = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, string> _lastCodes = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, string> _resetTokens = [];
    int _orderNumber = 10000;

    public long Now => Clock().ToUnixTimeSeconds();

    public static string NewId(string prefix) => prefix + "_" + Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(8));

    public User? UserByEmail(string? email) =>
        Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

    public User? UserById(string id) => Users.FirstOrDefault(u => u.Id == id);

    // ---- codes "sent by e-mail": printed on the console, and kept for a test to read

    public string MakeCode(string email)
    {
        var code = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
        _codes[email] = _lastCodes[email] = code;
        Console.WriteLine($"code for {email}: {code}");
        return code;
    }

    /// <summary>True once for the last code made for this e-mail; the code is used up.</summary>
    public bool UseCode(string email, string? code)
    {
        if (Api.Blank(code) || !_codes.TryGetValue(email, out var made) || made != code!.Trim()) return false;
        _codes.Remove(email);
        return true;
    }

    public string? LastCodeFor(string email) => _lastCodes.GetValueOrDefault(email.Trim());

    // ---- tokens

    public string Login(User user)
    {
        var token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(24));
        _tokens[token] = user;
        return token;
    }

    public User? UserByAuthorization(string? header)
    {
        const string bearer = "Bearer ";
        if (header == null || !header.StartsWith(bearer, StringComparison.OrdinalIgnoreCase)) return null;
        return _tokens.GetValueOrDefault(header[bearer.Length..].Trim());
    }

    public string MakeResetToken(string email)
    {
        var token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(24));
        _resetTokens[token] = email;
        return token;
    }

    public bool UseResetToken(string? token, string? email)
    {
        if (token == null || !_resetTokens.TryGetValue(token, out var owner) ||
            !string.Equals(owner, email?.Trim(), StringComparison.OrdinalIgnoreCase)) return false;
        _resetTokens.Remove(token);
        return true;
    }

    public string NextOrderNumber() => (++_orderNumber).ToString();

    // ---- rules read off the user

    static readonly Regex VatFormat = new("^[A-Z]{2}[0-9A-Z]{8,12}$");

    /// <summary>"valid" / "invalid" for a company's VAT number (format, and its prefix matching the country), else null.</summary>
    public static string? VatStatus(User u)
    {
        if (u.LegalType != "C" || Api.Blank(u.VatNumber)) return null;
        var vat = u.VatNumber!.Replace(" ", "").ToUpperInvariant();
        var prefix = u.Country == "GR" ? "EL" : u.Country;
        return VatFormat.IsMatch(vat) && vat[..2] == prefix ? "valid" : "invalid";
    }

    /// <summary>VAT in percent: the country's rate; none for a company with a valid VAT number (reverse charge).</summary>
    public decimal VatRate(User u) =>
        VatStatus(u) == "valid" || u.Country == null ? 0 : Catalogue.VatRates.GetValueOrDefault(u.Country);

    public static bool IsReadyToPay(User u) =>
        !Api.Blank(u.Name) && !Api.Blank(u.Country) && !Api.Blank(u.City) && !Api.Blank(u.Address) && !Api.Blank(u.Zip);

    /// <summary>The routines every user has, and those of the packages the user has an active subscription to.</summary>
    public List<string> AllowedRoutines(User u)
    {
        var now = Now;
        var subscribed = u.Subscriptions.Where(s => s.StatusAt(now) == 2)
            .SelectMany(s => Catalogue.RoutinePackages.FirstOrDefault(p => p.Id == s.PackageId)?.Routines ?? []);
        return Catalogue.AllowedRoutines.Concat(subscribed).Distinct().ToList();
    }

    public object SubscriptionJson(Subscription s) => new
    {
        s.Id, s.PackageId, Status = s.StatusAt(Now), s.CreatedAt, s.Platform, s.PlanId,
    };

    public object Profile(User u)
    {
        var vat = VatRate(u);
        return new
        {
            u.Id, u.Name, u.Email, u.LegalType, u.VatNumber,
            VatNumberValidationStatus = VatStatus(u),
            VatValueForGoods = vat,
            VatValueForElectronicServices = vat,
            u.Country, u.City, u.Address, u.Address2, u.Zip, u.RegistrationNumber,
            IsReadyToPay = IsReadyToPay(u),
            u.IsActive,
            Subscriptions = u.Subscriptions.Select(SubscriptionJson).ToList(),
            u.Devices,
            AllowedRoutines = AllowedRoutines(u),
        };
    }
}
