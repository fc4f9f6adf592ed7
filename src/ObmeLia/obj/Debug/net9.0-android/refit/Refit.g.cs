#nullable disable annotations
#pragma warning disable 1591

namespace Refit.Implementation {
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Reflection;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using ObmeLia.API.Requests;
    using ObmeLia.API.Responses;
    using ObmeLia.API.Responses.Errors;
    using ObmeLia.API.Responses.LoginResponses;
    using ObmeLia.API.Responses.SignUpResponses;
    using ObmeLia.Models;

#nullable enable
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::ObmeLiaRefitInternalGenerated.PreserveAttribute]
    [global::System.Reflection.ObfuscationAttribute(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    static class Generated
    {
        [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.All, typeof(Generated))]
        [global::System.Runtime.CompilerServices.ModuleInitializerAttribute]
        public static void Initialize()
        {
        }

        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::ObmeLiaRefitInternalGenerated.PreserveAttribute]
        [global::System.Reflection.ObfuscationAttribute(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        class ObmeLiaAPIIDriveApi : global::ObmeLia.API.IDriveApi
        {
            private readonly global::Refit.IRequestBuilder requestBuilder;

            public global::System.Net.Http.HttpClient Client { get; }
            public ObmeLiaAPIIDriveApi(HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>> LoginAsync([Body] LoginCredsRequest credentials)
            {
                var ______arguments = new object[] { credentials };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LoginAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.LoginCredsRequest) });
                return await ((Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<FeedbackResponse, StringErrorResponse>> UploadFeedbackAsync([Body] FeedbackRequest credentials, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { credentials, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UploadFeedbackAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.FeedbackRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<FeedbackResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>> GetUserAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetUserAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>> UpdateUserAsync([Body] UpdateUserRequest credentials, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { credentials, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateUserAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.UpdateUserRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<SignUpUserResponse, SignUpErrorResponse>> SignUpAsync([Body] SignUpCredsRequest credentials)
            {
                var ______arguments = new object[] { credentials };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SignUpAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.SignUpCredsRequest) });
                return await ((Task<global::ObmeLia.API.Responses.Response<SignUpUserResponse, SignUpErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<string, string>> ActivateAccountAsync([Body] ActivationCodeRequest request, [AliasAs("id")] string id)
            {
                var ______arguments = new object[] { request, id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ActivateAccountAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.ActivationCodeRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, string>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<string, string>> RegisterDeviceAsync([AliasAs("id")] string uuid, [Body] FirmwareVersionRequest request, [Header("Authorization")] string token, [Header("Accept")] string accept, [Header("Accept-ApiVersion")] string contentType)
            {
                var ______arguments = new object[] { uuid, request, token, accept, contentType };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RegisterDeviceAsync", new global::System.Type[] { typeof(string), typeof(global::ObmeLia.API.Requests.FirmwareVersionRequest), typeof(string), typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, string>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<ConfigurationResponse, StringErrorResponse>> GetDeviceConfigurationAsync([AliasAs("id")] string uuid, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { uuid, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetDeviceConfigurationAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<ConfigurationResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>> UpdateServerAsync([AliasAs("id")] string uuid, [AliasAs("version")] string version, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { uuid, version, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateServerAsync", new global::System.Type[] { typeof(string), typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<CallRoutineResponse, StringErrorResponse>> CallRoutineAsync([AliasAs("id")] string uuid, [Body] LaunchRoutineRequest request, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { uuid, request, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CallRoutineAsync", new global::System.Type[] { typeof(string), typeof(global::ObmeLia.API.Requests.LaunchRoutineRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<CallRoutineResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>> GetVerificationCodeAsync([Body] VerificationCodeRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetVerificationCodeAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.VerificationCodeRequest) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<RequestChangePasswordResponse, StringErrorResponse>> RequestChangePasswordAsync([Body] RequestChangePasswordRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RequestChangePasswordAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.RequestChangePasswordRequest) });
                return await ((Task<global::ObmeLia.API.Responses.Response<RequestChangePasswordResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>> ChangePasswordAsync([Body] ChangePasswordRequest req)
            {
                var ______arguments = new object[] { req };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ChangePasswordAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.ChangePasswordRequest) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>> ResendCodeForNonActiveUserAsync([AliasAs("id")] string id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ResendCodeForNonActiveUserAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<DriversResponse, StringErrorResponse>> GetDriversAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetDriversAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<DriversResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<UserOrdersResponse, StringErrorResponse>> GetDeviceKitOrdersAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetDeviceKitOrdersAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<UserOrdersResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>> OrderKitAsync([Body] OrderRequest orderRequest, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { orderRequest, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OrderKitAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.OrderRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<Subscription, StringErrorResponse>> PurchaseStipeSubscriptionAsync([AliasAs("id")] string id, [Body] StripeRequest request, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, request, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PurchaseStipeSubscriptionAsync", new global::System.Type[] { typeof(string), typeof(global::ObmeLia.API.Requests.StripeRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<Subscription, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<StripeCoinsResponse, StringErrorResponse>> PurchaseStipeCoinsAsync([AliasAs("id")] string id, [Body] StripeCoinsRequest request, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, request, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PurchaseStipeCoinsAsync", new global::System.Type[] { typeof(string), typeof(global::ObmeLia.API.Requests.StripeCoinsRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<StripeCoinsResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<ShippingPriceResponse, StringErrorResponse>> GetShippingPriceAsync([AliasAs("country")] string coutry, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { coutry, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetShippingPriceAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<ShippingPriceResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<PromocodeResponse, StringErrorResponse>> CheckPromocodeAsync([AliasAs("code")] string code, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { code, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CheckPromocodeAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<PromocodeResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<StripeSubsResponse, StringErrorResponse>> GetStripePlansAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetStripePlansAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<StripeSubsResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<PackagesResponse, StringErrorResponse>> GetPackagesAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPackagesAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<PackagesResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<SubscriptionsResponse, StringErrorResponse>> GetSubscriptionsAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetSubscriptionsAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<SubscriptionsResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<StripeSubDetails, StringErrorResponse>> GetSubscriptionStripeDetailsAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetSubscriptionStripeDetailsAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<StripeSubDetails, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>> CancelStripeSubscriptionAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CancelStripeSubscriptionAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>> RestoreStripeSubscriptionAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RestoreStripeSubscriptionAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<BrandsResponse, StringErrorResponse>> GetBrandsAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetBrandsAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<BrandsResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<PartModelsResponse, StringErrorResponse>> GetPartModelsAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPartModelsAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<PartModelsResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<PartNumbersResponse, StringErrorResponse>> GetPartNumbersAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPartNumbersAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<PartNumbersResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<RoutinesResponse, StringErrorResponse>> GetAllRoutinesAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetAllRoutinesAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<RoutinesResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<AllowedRoutinesResponse, StringErrorResponse>> GetUserAllowedRoutinesAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetUserAllowedRoutinesAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<AllowedRoutinesResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<Bin, StringErrorResponse>> GetNewFirmwareBinAsync([AliasAs("id")] string id, [AliasAs("version")] string version, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, version, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetNewFirmwareBinAsync", new global::System.Type[] { typeof(string), typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<Bin, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<ServerOrder, StringErrorResponse>> GetServerOrderByID([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetServerOrderByID", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<ServerOrder, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<UserBalanceResponse, StringErrorResponse>> GetUserBalanceAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetUserBalanceAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<UserBalanceResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<QuantsPackageResponse, StringErrorResponse>> GetQuantsPackageAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetQuantsPackageAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<QuantsPackageResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<QuantsStripePricesResponse, StringErrorResponse>> GetQuantsStripePricesAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetQuantsStripePricesAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<QuantsStripePricesResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<UnassignDeviceResponse, StringErrorResponse>> UnassignDeviceAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UnassignDeviceAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<UnassignDeviceResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<global::ObmeLia.API.Responses.Response<UnassignDeviceStatusResponse, StringErrorResponse>> GetUnassignDeviceStatusAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetUnassignDeviceStatusAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<UnassignDeviceStatusResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.LoginAsync([Body] LoginCredsRequest credentials)
            {
                var ______arguments = new object[] { credentials };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LoginAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.LoginCredsRequest) });
                return await ((Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<FeedbackResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.UploadFeedbackAsync([Body] FeedbackRequest credentials, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { credentials, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UploadFeedbackAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.FeedbackRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<FeedbackResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetUserAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetUserAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.UpdateUserAsync([Body] UpdateUserRequest credentials, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { credentials, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateUserAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.UpdateUserRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<LoginResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<SignUpUserResponse, SignUpErrorResponse>> global::ObmeLia.API.IDriveApi.SignUpAsync([Body] SignUpCredsRequest credentials)
            {
                var ______arguments = new object[] { credentials };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SignUpAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.SignUpCredsRequest) });
                return await ((Task<global::ObmeLia.API.Responses.Response<SignUpUserResponse, SignUpErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<string, string>> global::ObmeLia.API.IDriveApi.ActivateAccountAsync([Body] ActivationCodeRequest request, [AliasAs("id")] string id)
            {
                var ______arguments = new object[] { request, id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ActivateAccountAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.ActivationCodeRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, string>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<string, string>> global::ObmeLia.API.IDriveApi.RegisterDeviceAsync([AliasAs("id")] string uuid, [Body] FirmwareVersionRequest request, [Header("Authorization")] string token, [Header("Accept")] string accept, [Header("Accept-ApiVersion")] string contentType)
            {
                var ______arguments = new object[] { uuid, request, token, accept, contentType };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RegisterDeviceAsync", new global::System.Type[] { typeof(string), typeof(global::ObmeLia.API.Requests.FirmwareVersionRequest), typeof(string), typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, string>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<ConfigurationResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetDeviceConfigurationAsync([AliasAs("id")] string uuid, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { uuid, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetDeviceConfigurationAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<ConfigurationResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>> global::ObmeLia.API.IDriveApi.UpdateServerAsync([AliasAs("id")] string uuid, [AliasAs("version")] string version, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { uuid, version, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateServerAsync", new global::System.Type[] { typeof(string), typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<CallRoutineResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.CallRoutineAsync([AliasAs("id")] string uuid, [Body] LaunchRoutineRequest request, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { uuid, request, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CallRoutineAsync", new global::System.Type[] { typeof(string), typeof(global::ObmeLia.API.Requests.LaunchRoutineRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<CallRoutineResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetVerificationCodeAsync([Body] VerificationCodeRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetVerificationCodeAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.VerificationCodeRequest) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<RequestChangePasswordResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.RequestChangePasswordAsync([Body] RequestChangePasswordRequest request)
            {
                var ______arguments = new object[] { request };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RequestChangePasswordAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.RequestChangePasswordRequest) });
                return await ((Task<global::ObmeLia.API.Responses.Response<RequestChangePasswordResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>> global::ObmeLia.API.IDriveApi.ChangePasswordAsync([Body] ChangePasswordRequest req)
            {
                var ______arguments = new object[] { req };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ChangePasswordAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.ChangePasswordRequest) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>> global::ObmeLia.API.IDriveApi.ResendCodeForNonActiveUserAsync([AliasAs("id")] string id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ResendCodeForNonActiveUserAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<string, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<DriversResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetDriversAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetDriversAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<DriversResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<UserOrdersResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetDeviceKitOrdersAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetDeviceKitOrdersAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<UserOrdersResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>> global::ObmeLia.API.IDriveApi.OrderKitAsync([Body] OrderRequest orderRequest, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { orderRequest, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OrderKitAsync", new global::System.Type[] { typeof(global::ObmeLia.API.Requests.OrderRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<Subscription, StringErrorResponse>> global::ObmeLia.API.IDriveApi.PurchaseStipeSubscriptionAsync([AliasAs("id")] string id, [Body] StripeRequest request, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, request, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PurchaseStipeSubscriptionAsync", new global::System.Type[] { typeof(string), typeof(global::ObmeLia.API.Requests.StripeRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<Subscription, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<StripeCoinsResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.PurchaseStipeCoinsAsync([AliasAs("id")] string id, [Body] StripeCoinsRequest request, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, request, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PurchaseStipeCoinsAsync", new global::System.Type[] { typeof(string), typeof(global::ObmeLia.API.Requests.StripeCoinsRequest), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<StripeCoinsResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<ShippingPriceResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetShippingPriceAsync([AliasAs("country")] string coutry, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { coutry, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetShippingPriceAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<ShippingPriceResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<PromocodeResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.CheckPromocodeAsync([AliasAs("code")] string code, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { code, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CheckPromocodeAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<PromocodeResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<StripeSubsResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetStripePlansAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetStripePlansAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<StripeSubsResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<PackagesResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetPackagesAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPackagesAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<PackagesResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<SubscriptionsResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetSubscriptionsAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetSubscriptionsAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<SubscriptionsResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<StripeSubDetails, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetSubscriptionStripeDetailsAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetSubscriptionStripeDetailsAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<StripeSubDetails, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>> global::ObmeLia.API.IDriveApi.CancelStripeSubscriptionAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CancelStripeSubscriptionAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>> global::ObmeLia.API.IDriveApi.RestoreStripeSubscriptionAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RestoreStripeSubscriptionAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<object, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<BrandsResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetBrandsAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetBrandsAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<BrandsResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<PartModelsResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetPartModelsAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPartModelsAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<PartModelsResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<PartNumbersResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetPartNumbersAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPartNumbersAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<PartNumbersResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<RoutinesResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetAllRoutinesAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetAllRoutinesAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<RoutinesResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<AllowedRoutinesResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetUserAllowedRoutinesAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetUserAllowedRoutinesAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<AllowedRoutinesResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<Bin, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetNewFirmwareBinAsync([AliasAs("id")] string id, [AliasAs("version")] string version, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, version, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetNewFirmwareBinAsync", new global::System.Type[] { typeof(string), typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<Bin, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<ServerOrder, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetServerOrderByID([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetServerOrderByID", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<ServerOrder, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<UserBalanceResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetUserBalanceAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetUserBalanceAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<UserBalanceResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<QuantsPackageResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetQuantsPackageAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetQuantsPackageAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<QuantsPackageResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<QuantsStripePricesResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetQuantsStripePricesAsync([Header("Authorization")] string token)
            {
                var ______arguments = new object[] { token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetQuantsStripePricesAsync", new global::System.Type[] { typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<QuantsStripePricesResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<UnassignDeviceResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.UnassignDeviceAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UnassignDeviceAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<UnassignDeviceResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<global::ObmeLia.API.Responses.Response<UnassignDeviceStatusResponse, StringErrorResponse>> global::ObmeLia.API.IDriveApi.GetUnassignDeviceStatusAsync([AliasAs("id")] string id, [Header("Authorization")] string token)
            {
                var ______arguments = new object[] { id, token };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetUnassignDeviceStatusAsync", new global::System.Type[] { typeof(string), typeof(string) });
                return await ((Task<global::ObmeLia.API.Responses.Response<UnassignDeviceStatusResponse, StringErrorResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }
    }
}
#pragma warning restore 1591
#nullable restore
