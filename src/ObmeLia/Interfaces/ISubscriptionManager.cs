using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObmeLia.Interfaces;

/// <summary>
/// Manages subscriptions and purchases.
/// Provides methods to purchase, consume, restore, and check subscription statuses.
/// </summary>
public interface ISubscriptionManager
{
    Task ConsumePurchaseAsync(string productId, string transactionIdentifier);
    
    /// <summary>
    /// Initiates the purchase process for a subscription with the specified product ID and plan offer token.
    /// </summary>
    /// <param name="productId">The product identifier for the subscription to purchase.</param>
    /// <param name="planOfferToken">The plan offer token associated with the subscription to purchase.</param>
    Task<bool> PurchaseSubscriptionAsync(string productId, string planOfferToken);

    /// <summary>
    /// Retrieves information about past purchases made by the user.
    /// </summary>
    Task<bool> RestoreSubscriptionsAsync();

    /// <summary>
    /// Checks the status of a specific subscription by its product ID.
    /// </summary>
    /// <param name="productId">The product identifier of the subscription to check.</param>
    Task<bool> CheckSubscriptionStatusAsync(string productId);
    void CancelSubscription(string modelGoogleProductId);
    Task<List<Models.SubscriptionModel>> GetShopSubscriptionsAsync(bool isMatchPlanId);
    
    Task<bool> PurchaseStipeSubscriptionAsync(string packageId, string planId);
    Task<bool> CancelStripeSubscriptionAsync(string productId);
    Task<bool> RestoreStripeSubscriptionAsync(string productId);

    /// <summary>
    /// Initiates the purchase process for quants using the specified product ID.
    /// </summary>
    /// <param name="productId">The unique identifier of the quants product to purchase.</param>
    Task<Tuple<bool, string>> PurchaseQuantsAsync(string productId);

    /// <summary>
    /// Asynchronously retrieves a list of quants top-up options for the given packages.
    /// </summary>
    Task<List<Models.BalanceTopUpOptionModel>> GetQuantsOptionsAsync(List<Models.QuantsPackage> options);
}
