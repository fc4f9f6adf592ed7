/*
 * Declares the asynchronous contract for the app's remote calls: account sign-up, login and
 * password change, device registration, configuration and unassigning, routines, firmware, kits
 * and orders, Stripe coin and subscription purchases, promocodes, shipping and feedback. Every
 * method returns a Task of UIResponse wrapping its payload. Calls with no data to hand back use
 * UIResponse<bool>. Device-specific calls take the device as a uuid or deviceId string.
 */
using ObmeLia.API.Responses;
using ObmeLia.Models;

namespace ObmeLia.API;

public interface IApiService
{
    Task<UIResponse<bool>> GetUserAsync();
    Task<UIResponse<ShippingPriceResponse>> GetShippingPriceAsync(string country);
    Task<UIResponse<bool>> GetUserAllowedRoutinesAsync();
    Task<UIResponse<PromocodeResponse>> CheckPromocodeAsync(string code);
    Task<UIResponse<UnassignDeviceStatusResponse>> GetUnassignDeviceStatusAsync(string deviceId);
    Task<UIResponse<UnassignDeviceResponse>> UnassignDeviceAsync(string deviceId);
    Task<UIResponse<QuantsStripePricesResponse>> GetQuantsStripePricesAsync();
    /// <summary>
    /// Coin purchases take a package id and an int quantity, while PurchaseStipeSubscriptionAsync
    /// pairs a package id with a plan id and returns only a bool.
    /// </summary>
    Task<UIResponse<StripeCoinsResponse>> PurchaseStipeCoinsAsync(string packageId, int quantity);
    Task<UIResponse<QuantsPackageResponse>> GetQuantsPackageAsync();
    Task<UIResponse<UserBalanceResponse>> GetUserBalanceAsync();
    Task<UIResponse<bool>> LoginAsync(string email, string password);
    Task<UIResponse<bool>> CreateUserAsync(string userName, string email, string password);
    Task<UIResponse<bool>> ActivateAccountAsync(string code);
    /// <summary>
    /// fwVersion is typed object, so any value compiles here and each implementation decides how to
    /// read it.
    /// </summary>
    Task<UIResponse<bool>> RegisterDeviceAsync(string uuid, object fwVersion);
    Task<UIResponse<ConfigurationResponse>> GetDeviceConfigurationAsync(string uuid);
    Task<UIResponse<bool>> UpdateServerAsync(string uuid, string version);
    Task<UIResponse<CallRoutineResponse>> CallRoutineAsync(string uuid, Requests.LaunchRoutineRequest req);
    Task<UIResponse<bool>> GetVerificationCodeAsync(string email);
    Task<UIResponse<RequestChangePasswordResponse>> RequestChangePasswordAsync(string email, string code);
    Task<UIResponse<bool>> ChangePasswordAsync(string token, string email, string pass);
    Task<UIResponse<DriversResponse>> GetDeviceKitsAsync();
    Task<UIResponse<UserOrdersResponse>> GetOrdersAsync();
    Task<UIResponse<bool>> OrderSelectedKitAsync(Requests.OrderRequest orderRequest);
    Task<UIResponse<PackagesResponse>> GetPackagesAsync();
    Task<UIResponse<StripeSubsResponse>> GetStripePlansAsync(string packageId);
    Task<UIResponse<SubscriptionsResponse>> GetSubscriptionsAsync();
    /// <summary>
    /// The payload is a Bin model rather than a raw byte array.
    /// </summary>
    Task<UIResponse<Bin>> GetNewFirmwareBinAsync(string id, string dataNewerFirmware);
    Task<UIResponse<BrandsResponse>> GetBrandsAsync();
    Task<UIResponse<PartModelsResponse>> GetPartModelsAsync();
    /// <summary>
    /// Unlike most methods here, the payload is a bare IList of RoutineModel instead of a dedicated
    /// response type.
    /// </summary>
    Task<UIResponse<IList<RoutineModel>>> GetAllRoutinesAsync();
    /// <summary>
    /// Lacks the Async suffix, yet still returns a Task that callers must await.
    /// </summary>
    Task<UIResponse<ServerOrder>> GetServerOrderByID(string id);
    Task<UIResponse<bool>> PurchaseStipeSubscriptionAsync(string packageId, string planId);
    Task<UIResponse<StripeSubDetails>> GetSubscriptionStripeDetailsAsync(string subId);
    Task<UIResponse<bool>> CancelStripeSubscriptionAsync(string subId);
    Task<UIResponse<bool>> RestoreStripeSubscriptionAsync(string subId);
    Task<UIResponse<bool>> UpdateUserAsync(Requests.UpdateUserRequest request);
    Task<UIResponse<FeedbackResponse>> UploadFeedbackAsync(Requests.FeedbackRequest req);
    Task<UIResponse<PartNumbersResponse>> GetPartNumbersAsync();
    /// <summary>
    /// Takes a userId, whereas GetVerificationCodeAsync takes an email.
    /// </summary>
    Task<UIResponse<bool>> SendCodeForNonActiveUserAsync(string userId);
}
