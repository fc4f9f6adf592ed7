// Stand-in for Plugin.InAppBilling as the app calls it: a store that answers unpaid. No purchase goes through
// (PurchaseAsync answers null, as for a purchase the user did not complete) and nothing is owned, so there is
// nothing to restore. Only a test's own call to Give puts an owned purchase in it.
namespace Plugin.InAppBilling;

public enum ItemType { InAppPurchase, Subscription }
public enum PurchaseState { Purchased }
public enum PurchaseError { AppStoreUnavailable, BillingUnavailable, PaymentInvalid, PaymentNotAllowed }
public enum SubscriptionPeriodUnit { Day, Week, Month, Year, Unknown }

public class SubscriptionPeriod
{
    public int NumberOfUnits { get; set; }
    public SubscriptionPeriodUnit Unit { get; set; }
}

public class PricingPhase;

public class InAppBillingPurchase
{
    public string? ProductId { get; set; }
    public string? TransactionIdentifier { get; set; }
    public PurchaseState State { get; set; }
    internal ItemType Type { get; init; }
}

public class InAppBillingPurchaseException : Exception
{
    public PurchaseError PurchaseError { get; init; }
}

public interface IInAppBilling
{
    Task<bool> ConnectAsync(bool enablePendingPurchases = true);
    Task DisconnectAsync();
    Task<InAppBillingPurchase?> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId,
        string obfuscatedProfileId, string? subOfferToken = null);
    Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
    Task<IEnumerable<InAppBillingPurchase>> GetPurchasesHistoryAsync(ItemType itemType);
    Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier);
}

public static class CrossInAppBilling
{
    public static IInAppBilling Current { get; } = new InAppBillingImplementation();
}

public class InAppBillingImplementation : IInAppBilling
{
    readonly List<InAppBillingPurchase> _owned = [];

    /// <summary>For a test only: the store now holds an owned purchase of the product.</summary>
    public InAppBillingPurchase Give(string productId, ItemType itemType)
    {
        var purchase = new InAppBillingPurchase { ProductId = productId, TransactionIdentifier = Guid.NewGuid().ToString("N"), Type = itemType };
        lock (_owned) _owned.Add(purchase);
        return purchase;
    }

    public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);
    public Task DisconnectAsync() => Task.CompletedTask;

    public Task<InAppBillingPurchase?> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId,
        string obfuscatedProfileId, string? subOfferToken = null) => Task.FromResult<InAppBillingPurchase?>(null);

    public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
    {
        lock (_owned) return Task.FromResult<IEnumerable<InAppBillingPurchase>>(_owned.Where(p => p.Type == itemType).ToList());
    }

    public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesHistoryAsync(ItemType itemType) => GetPurchasesAsync(itemType);

    public Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier)
    {
        lock (_owned) return Task.FromResult(_owned.RemoveAll(p => p.ProductId == productId && p.TransactionIdentifier == transactionIdentifier) > 0);
    }
}
