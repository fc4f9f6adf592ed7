/*
 * Declares the backend HTTP contract as a Refit interface. Each method's attribute gives the verb
 * and relative route. [Body] parameters become the request body, [AliasAs] parameters fill the
 * matching {placeholder} in the route, and [Header] parameters set a header on that one call only.
 * Authenticated calls take the Authorization value as a plain string argument, so the caller
 * passes it on every call, with any prefix included. Every method returns a Response with two type
 * arguments, and the second is an ...ErrorResponse type except in the two calls typed string,
 * string.
 */
using ObmeLia.API.Requests;
using ObmeLia.API.Responses.Errors;
using ObmeLia.API.Responses;
using ObmeLia.API.Responses.LoginResponses;
using ObmeLia.API.Responses.SignUpResponses;
using ObmeLia.Models;
using Refit;
using System.Text.Json.Nodes;
using System.Net.Http;
using static System.Net.Mime.MediaTypeNames;

namespace ObmeLia.API
{
    /// <summary>
    /// Routes are relative, so the base address comes from the HttpClient or RestService setup that
    /// creates the implementation.
    /// </summary>
    public interface IDriveApi
    {
        #region Authentication

        /// <summary>
        /// Takes no Authorization header, and returns the same LoginResponse model that
        /// GetUserAsync and UpdateUserAsync return.
        /// </summary>
        [Post("/login")]
        Task<Response<LoginResponse, StringErrorResponse>> LoginAsync([Body] LoginCredsRequest credentials);

        #endregion

        #region Feedback

        [Post("/feedback")]
        Task<Response<FeedbackResponse, StringErrorResponse>> UploadFeedbackAsync([Body] FeedbackRequest request, [Header("Authorization")] string token);

        #endregion

        #region User Management
        /// <summary>
        /// GET, PUT and POST on /user differ only by verb. Of the three, only sign-up (POST) takes
        /// no token, and it uses its own SignUpErrorResponse.
        /// </summary>
        [Get("/user")]
        Task<Response<LoginResponse, StringErrorResponse>> GetUserAsync([Header("Authorization")] string token);

        [Put("/user")]
        Task<Response<LoginResponse, StringErrorResponse>> UpdateUserAsync([Body] UpdateUserRequest request, [Header("Authorization")] string token);

        [Post("/user")]
        Task<Response<SignUpUserResponse, SignUpErrorResponse>> SignUpAsync([Body] SignUpCredsRequest credentials);

        /// <summary>
        /// Sends the id path value and an ActivationCodeRequest body without a token, and both
        /// result type arguments are string.
        /// </summary>
        [Post("/user/{id}/activate")]
        Task<Response<string, string>> ActivateAccountAsync([Body] ActivationCodeRequest request, [AliasAs("id")] string id);

        #endregion

        #region Device Management

        /// <summary>
        /// This is the only call whose accept and Content-Type headers are passed in as arguments,
        /// so the values sent with the FirmwareVersionRequest body depend on each call site rather
        /// than on defaults.
        /// </summary>
        [Put("/device/{uuid}/register")]
        Task<Response<string, string>> RegisterDeviceAsync(
            [AliasAs("uuid")] string uuid, [Body] FirmwareVersionRequest request, 
            [Header("Authorization")] string token, 
            [Header("accept")] string accept, 
            [Header("Content-Type")] string contentType);

        [Get("/device/{uuid}/configuration")]
        Task<Response<ConfigurationResponse, StringErrorResponse>> GetDeviceConfigurationAsync([AliasAs("uuid")] string uuid, [Header("Authorization")] string token);

        /// <summary>
        /// Has the same route shape as GetNewFirmwareBinAsync. Only the verb (PUT here, GET there)
        /// decides which endpoint is hit, and this call sends no body.
        /// </summary>
        [Put("/device/{uuid}/firmware/{version}")]
        Task<Response<string, StringErrorResponse>> UpdateServerAsync([AliasAs("uuid")] string uuid, [AliasAs("version")] string version, [Header("Authorization")] string token);

        [Post("/device/{uuid}/call-routine")]
        Task<Response<CallRoutineResponse, StringErrorResponse>> CallRoutineAsync(
            [AliasAs("uuid")] string uuid,
            [Body] LaunchRoutineRequest request,
            [Header("Authorization")] string token);
        #endregion

        #region 2FA

        /// <summary>
        /// Takes no token, like the two password-change calls and the resend-activation call below;
        /// these send only a body or a path value.
        /// </summary>
        [Post("/verification-code")]
        Task<Response<string, StringErrorResponse>> GetVerificationCodeAsync([Body] VerificationCodeRequest request);
        #endregion

        #region Change password

        [Post("/user/password-change-request")]
        Task<Response<RequestChangePasswordResponse, StringErrorResponse>> RequestChangePasswordAsync([Body] RequestChangePasswordRequest request);


        [Post("/user/password-change")]
        Task<Response<string, StringErrorResponse>> ChangePasswordAsync([Body] ChangePasswordRequest req);

        #endregion

        #region Not active

        [Post("/user/{id}/resend-activation-code")]
        Task<Response<string, StringErrorResponse>> ResendCodeForNonActiveUserAsync([AliasAs("id")] string id);
        #endregion

        #region Shop

        [Get("/product/device-kit")]
        Task<Response<DriversResponse, StringErrorResponse>> GetDeviceKitsAsync([Header("Authorization")] string token);

        [Get("/user/device-kit-order")]
        Task<Response<UserOrdersResponse, StringErrorResponse>> GetDeviceKitOrdersAsync([Header("Authorization")] string token);

        /// <summary>
        /// The result payload is typed as object, so the response body is not mapped to a dedicated
        /// model. The subscription cancel and restore calls work the same way.
        /// </summary>
        [Post("/product/device-kit/order")]
        Task<Response<object, StringErrorResponse>> OrderKitAsync(
            [Body] OrderRequest orderRequest,
            [Header("Authorization")] string token);


        /// <summary>
        /// The packageId route value is bound from the C# parameter id through AliasAs. The coin
        /// purchase below uses the same pattern with a different route and body.
        /// </summary>
        [Post("/product/routine-package/{packageId}/subscription")]
        Task<Response<Subscription, StringErrorResponse>> PurchaseStipeSubscriptionAsync(
            [AliasAs("packageId")] string id,
            [Body] StripeRequest request,
            [Header("Authorization")] string token);

        [Post("/product/quants-package/{packageId}/order")]
        Task<Response<StripeCoinsResponse, StringErrorResponse>> PurchaseStipeCoinsAsync(
            [AliasAs("packageId")] string id,
            [Body] StripeCoinsRequest request,
            [Header("Authorization")] string token);

        /// <summary>
        /// country and code are inserted into the route as path segments, so Refit escapes their
        /// values into the path rather than sending them as query strings.
        /// </summary>
        [Get("/product/shipping-price/{country}")]
        Task<Response<ShippingPriceResponse, StringErrorResponse>> GetShippingPriceAsync([AliasAs("country")] string country, [Header("Authorization")] string token);

        [Get("/product/promo-code/{code}")]
        Task<Response<PromocodeResponse, StringErrorResponse>> CheckPromocodeAsync([AliasAs("code")] string code, [Header("Authorization")] string token);

        [Get("/product/routine-package/{packageId}/subscription-plan")]
        Task<Response<StripeSubsResponse, StringErrorResponse>> GetStripePlansAsync([AliasAs("packageId")] string id, [Header("Authorization")] string token);

        [Get("/product/routine-package")]
        Task<Response<PackagesResponse, StringErrorResponse>> GetPackagesAsync([Header("Authorization")] string token);

        #endregion

        #region User Subscriptions
        [Get("/user/subscription")]
        Task<Response<SubscriptionsResponse, StringErrorResponse>> GetSubscriptionsAsync([Header("Authorization")] string token);

        [Get("/user/subscription/{subId}/details")]
        Task<Response<StripeSubDetails, StringErrorResponse>> GetSubscriptionStripeDetailsAsync([AliasAs("subId")] string id, [Header("Authorization")] string token);

        /// <summary>
        /// Cancel and restore are both body-less PUTs on the same subId route value, and each
        /// returns an untyped object payload.
        /// </summary>
        [Put("/user/subscription/{subId}/cancel")]
        Task<Response<object, StringErrorResponse>> CancelStripeSubscriptionAsync([AliasAs("subId")] string id, [Header("Authorization")] string token);

        [Put("/user/subscription/{subId}/restore")]
        Task<Response<object, StringErrorResponse>> RestoreStripeSubscriptionAsync([AliasAs("subId")] string id, [Header("Authorization")] string token);
        #endregion

        #region My Drive
        /// <summary>
        /// The three catalogue lookups (car-model, part-model, part-number) take only a token and
        /// have no filter parameters.
        /// </summary>
        [Get("/car-model")]
        Task<Response<BrandsResponse, StringErrorResponse>> GetBrandsAsync([Header("Authorization")] string token);

        [Get("/part-model")]
        Task<Response<PartModelsResponse, StringErrorResponse>> GetPartModelsAsync([Header("Authorization")] string token);

        [Get("/part-number")]
        Task<Response<PartNumbersResponse, StringErrorResponse>> GetPartNumbersAsync([Header("Authorization")] string token);
        #endregion

        /// <summary>
        /// Returns the full routine list. The next call fetches a separate AllowedRoutinesResponse
        /// from /user/allowed-routines, so the two are requested independently.
        /// </summary>
        [Get("/routine")]
        Task<Response<RoutinesResponse, StringErrorResponse>> GetAllRoutinesAsync([Header("Authorization")] string token);

        [Get("/user/allowed-routines")]
        Task<Response<AllowedRoutinesResponse, StringErrorResponse>> GetUserAllowedRoutinesAsync([Header("Authorization")] string token);

        /// <summary>
        /// Downloads firmware into a Bin, the same type that
        /// IBluetoothConnector.UploadFirmwareAsync accepts. The route parameter here is named id
        /// rather than uuid.
        /// </summary>
        [Get("/device/{id}/firmware/{version}")]
        Task<Response<Bin, StringErrorResponse>> GetNewFirmwareBinAsync([AliasAs("id")] string id, [AliasAs("version")] string version, [Header("Authorization")] string token);

        [Get("/user/device-kit-order/{id}")]
        Task<Response<ServerOrder, StringErrorResponse>> GetServerOrderByID([AliasAs("id")] string id, [Header("Authorization")] string token);

        [Get("/user/balance")]
        Task<Response<UserBalanceResponse, StringErrorResponse>> GetUserBalanceAsync([Header("Authorization")] string token);

        [Get("/product/quants-package")]
        Task<Response<QuantsPackageResponse, StringErrorResponse>> GetQuantsPackageAsync([Header("Authorization")] string token);

        [Get("/product/quants-package-price")]
        Task<Response<QuantsStripePricesResponse, StringErrorResponse>> GetQuantsStripePricesAsync([Header("Authorization")] string token);

        /// <summary>
        /// Unassign is a PUT, and a separate GET below reads unassign-status for the same deviceId
        /// route value.
        /// </summary>
        [Put("/device/{deviceId}/unassign")]
        Task<Response<UnassignDeviceResponse, StringErrorResponse>> UnassignDeviceAsync([AliasAs("deviceId")] string id, [Header("Authorization")] string token);

        [Get("/device/{deviceId}/unassign-status")]
        Task<Response<UnassignDeviceStatusResponse, StringErrorResponse>> GetUnassignDeviceStatusAsync([AliasAs("deviceId")] string id, [Header("Authorization")] string token);
    }
}
