/*
 * Wraps a Refit-generated client for the drive service's REST API in app-level calls that return
 * UIResponse results and keep session state in the settings and storage services. Every public
 * method except CallRoutineAsync runs its body inside _logManager.LogOperationAsync, sends its
 * request through MakeRequest, and counts a call as successful only when a non-null response
 * carries StatusCode 200. MakeRequest turns transport and parsing exceptions into either null or a
 * synthetic Response of the caller's type, so most callers see failures as a status code rather
 * than an exception. LoginAsync stores the bearer token that most later calls read from
 * _settingsService.Token, so it must run before them, and CreateUserAsync stores the user Id that
 * ActivateAccountAsync later sends.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Maui.Networking;
using Refit;
using ObmeLia.API.Exceptions;
using ObmeLia.API.Requests;
using ObmeLia.API.Responses;
using ObmeLia.API.Responses.Errors;
using ObmeLia.API.Responses.LoginResponses;
using ObmeLia.API.Responses.SignUpResponses;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.Services;

namespace ObmeLia.API;

/// <summary>
/// One instance owns one HttpClient, one handler and one cookie container, so cookies the server
/// sets are kept across calls made through the same instance but are not shared with other
/// instances.
/// </summary>
public class ApiService : IApiService
{
    private readonly ILogManager _logManager;
    /// <summary>
    /// Refit proxy built once in the constructor over httpClient; each IDriveApi method becomes one
    /// HTTP call whose JSON reply is deserialized into the Response type named at the call site.
    /// </summary>
    private readonly IDriveApi _driveApi;
    /// <summary>
    /// Created once and kept for the instance's lifetime; its BaseAddress is the root that every
    /// relative Refit route resolves against.
    /// </summary>
    private readonly HttpClient httpClient;
    private readonly HttpClientHandler handler;
    /// <summary>
    /// Attached to handler, so cookies set by any response are sent again on later requests made by
    /// this instance.
    /// </summary>
    private readonly CookieContainer cookies;
    /// <summary>
    /// Shared state linking the calls below: LoginAsync and the profile methods write the token,
    /// password, profile, device and routine data into it, and later methods read Token or
    /// UserProfile.Id back from it.
    /// </summary>
    protected ISettingsService _settingsService;
    /// <summary>
    /// Receives the subscription list from both LoginAsync and GetSubscriptionsAsync through
    /// SaveUserSubscriptions.
    /// </summary>
    protected IStorageManager _storageManager;
    /// <summary>
    /// Fallback used only when the OBMELIA_API_URL environment variable is not set.
    /// </summary>
    const string BaseUrl = "https://drive-service.example/api";
    /// <summary>
    /// Evaluated on every access, but the constructor reads it only once, so changing the
    /// environment variable afterwards does not move an existing instance to another server.
    /// </summary>
    public static string ApiUrl => Environment.GetEnvironmentVariable("OBMELIA_API_URL") ?? BaseUrl;
    /// <summary>
    /// The services passed in are kept for the lifetime of the instance; all HTTP plumbing is built
    /// here, so the object is ready for any call as soon as it is constructed.
    /// </summary>
    public ApiService(ISettingsService settingsService, ILogManager logManager, IStorageManager storageManager)
    {
        _settingsService = settingsService;
        _logManager = logManager;
        _storageManager = storageManager;
        cookies = new CookieContainer();
        // The handler is built before the client because the client takes it as its message
        // handler, and it must already carry the cookie container for cookies to be stored.
        handler = new HttpClientHandler
        {
            CookieContainer = cookies
        };
        httpClient = new HttpClient(handler)
        {
            BaseAddress = new Uri(ApiUrl)
        };
        // Case-insensitive property matching lets JSON keys bind to the C# properties of the
        // response types even when their letter case differs, for example a camelCase key against
        // a PascalCase property.
        var refitSettings = new RefitSettings
        {
            ContentSerializer = new SystemTextJsonContentSerializer(new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            })
        };
        // RestService.For generates the IDriveApi implementation; passing httpClient makes every
        // generated call share its base address, handler and cookies.
        _driveApi = RestService.For<IDriveApi>(httpClient, refitSettings);
    }

    #region Login

    /// <summary>
    /// Sends email and password without a token and, on a 200 reply, copies the login payload into
    /// settings and storage so that later authorized calls have a token, a profile, device data and
    /// allowed routines to work with.
    /// </summary>
    public async Task<UIResponse<bool>> LoginAsync(string email, string password)
    {
        return await _logManager.LogOperationAsync("Login user", async () =>
        {
            var res = new UIResponse<bool>();
            var creds = new LoginCredsRequest()
            {
                Email = email,
                Password = password
            };
            // T is the full response shape and K the error payload type; K decides whether
            // MakeRequest puts a plain string or a StringErrorResponse into a synthetic error when
            // the call throws.
            var response = await MakeRequest<Response<LoginResponse, StringErrorResponse>, StringErrorResponse>(() => _driveApi.LoginAsync(creds), nameof(LoginAsync));
            
            // A null response from MakeRequest and any non-200 status, including the synthetic 400
            // and 1 codes MakeRequest builds from exceptions, both end in the else branch with
            // IsSuccess false.
            if (response != null && response.StatusCode == 200)
            {
                _settingsService.Password = password;
                // The token is stored with the "Bearer " prefix already applied, so later methods
                // pass _settingsService.Token through unchanged; a server token abc is stored as
                // "Bearer abc".
                _settingsService.Token = $"Bearer {response.Data.Token}";
                
                // Subscriptions go to the storage manager rather than into UserProfile, because
                // ToUserProfile does not copy them.
                _storageManager.SaveUserSubscriptions(response.Data.Profile.Subscriptions.ToList());
                _settingsService.UserProfile = ToUserProfile(response.Data.Profile); 
                            
                _settingsService.HasUserDevices = response.Data.Profile.Devices.HasAny(); 
                // DeviceID takes the first device's Id, or null when the device list is empty;
                // with devices A and B only A's Id is stored, while HasUserDevices records whether
                // any device exists at all.
                _settingsService.DeviceID = response.Data.Profile.Devices.FirstOrDefault()?.Id; 
                // The allowed routines are copied into a new list, the same setting
                // GetUserAllowedRoutinesAsync later replaces.
                _settingsService.UserAllowedRoutines = response.Data.Profile.AllowedRoutines.ToList(); 
                            
                res.IsSuccess = true;
            }
            else
            {
                res.IsSuccess = false;
            }
            return res;
        }, false);
    }

    /// <summary>
    /// Adjusts only subscriptions with Status 3 by comparing CreatedAt, in Unix seconds, with the
    /// current UTC time: with now at 1000, CreatedAt 1500 becomes Status 2, CreatedAt 900 stays 3,
    /// and CreatedAt exactly 1000 is left untouched. Any other status passes through unchanged.
    /// </summary>
    private List<Subscription> ChangeSubs(List<Subscription> toList)
    {
        // Null and empty input both yield a fresh empty list rather than null, so the result can
        // be enumerated without a check.
        if (toList == null || !toList.Any())
            return new List<Subscription>();
        
        var currentTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The subscriptions are changed in place, so the returned list is the same instance that
        // was passed in and any other holder of those objects sees the new status values too.
        foreach (var subscription in toList)
        {
            if (subscription.Status == 3)
            {
                if (subscription.CreatedAt > currentTime)
                {
                    subscription.Status = 2;
                }
                else if (subscription.CreatedAt < currentTime)
                {
                    subscription.Status = 3;
                }
            }
        }

        return toList;
    }
    /// <summary>
    /// Field-by-field copy of the server profile into the app's UserProfile; devices, subscriptions
    /// and allowed routines are not copied and are stored separately by LoginAsync, and any
    /// UserProfile property not listed here keeps its default value.
    /// </summary>
    private UserProfile ToUserProfile(Profile dataProfile)
    {
         return new UserProfile()
         {
            Id = dataProfile.Id,
            Name = dataProfile.Name,
            Email = dataProfile.Email,
            LegalType = dataProfile.LegalType,
            VatNumber = dataProfile.VatNumber,
            VatNumberValidationStatus = dataProfile.VatNumberValidationStatus,
            VatValueForGoods = dataProfile.VatValueForGoods,
            VatValueForElectronicServices = dataProfile.VatValueForElectronicServices,
            Country = dataProfile.Country,
            City = dataProfile.City,
            Address = dataProfile.Address,
            Address2 = dataProfile.Address2,
            Zip = dataProfile.Zip,
            RegistrationNumber = dataProfile.RegistrationNumber,
            IsReadyToPay = dataProfile.IsReadyToPay,
            IsActive = dataProfile.IsActive
         };
    }

   #endregion 
    
    #region Device & Server
    
    /// <summary>
    /// Its response and error types are both plain strings, so K is string and any synthetic error
    /// from MakeRequest carries the raw exception message; that string becomes the UI message on
    /// failure, with a generic text used when the response is null.
    /// </summary>
    public async Task<UIResponse<bool>> RegisterDeviceAsync(string uuid, object fwVersion)
    {
        return await _logManager.LogOperationAsync("Register Device", async () =>
        {
            var req = new FirmwareVersionRequest()
            {
                FirmwareVersion = fwVersion
            };
        
            var res = new UIResponse<bool>();
            // The device uuid and the firmware-version body are sent together with the stored
            // token and two "application/json" values, passed to the interface method exactly as
            // given.
            var response = await MakeRequest<Response<string, string>, string>(() => _driveApi.RegisterDeviceAsync(uuid, req, _settingsService.Token, "application/json", "application/json"), nameof(RegisterDeviceAsync));
            if (response != null && response.StatusCode == 200)
            {
                res.IsSuccess = true;
            }
            else
            {
                res.IsSuccess = false;
                res.Message = response?.Error ?? "Unknown error occurred.";
            }
            return res;
        }, false);
    }
   
    /// <summary>
    /// Sends only the email and no token, so it can be called before login; the outcome is reported
    /// as a bool with no message.
    /// </summary>
    public async Task<UIResponse<bool>> GetVerificationCodeAsync(string email)
    {
        return await _logManager.LogOperationAsync("Get Verification code", async () =>
        {
            var res = new UIResponse<bool>();
            var req = new VerificationCodeRequest()
            {
                Email = email
            };
            var response = await MakeRequest<Response<string, StringErrorResponse>, StringErrorResponse>(() => _driveApi.GetVerificationCodeAsync(req), nameof(GetVerificationCodeAsync));
            if (response != null && response.StatusCode == 200)
            {
                res.IsSuccess = true;
            }
            else
            {
                res.IsSuccess = false;
            }
            return res;
        }, false);
    }
        
    /// <summary>
    /// Sends email and code without a token and, on a 200 reply, hands the server's
    /// RequestChangePasswordResponse back to the caller; on failure Data is left unset.
    /// </summary>
    public async Task<UIResponse<RequestChangePasswordResponse>> RequestChangePasswordAsync(string email, string code)
    {
        return await _logManager.LogOperationAsync("Get Verification code", async () =>
        {
            var res = new UIResponse<RequestChangePasswordResponse>();
            var req = new RequestChangePasswordRequest()
            {
                Email = email,
                Code = code,
            };
            var response = await MakeRequest<Response<RequestChangePasswordResponse, StringErrorResponse>, StringErrorResponse>(() => _driveApi.RequestChangePasswordAsync(req), nameof(RequestChangePasswordAsync));
            if (response != null && response.StatusCode == 200)
            {
                res.Data = response.Data;
                res.IsSuccess = true;
            }
            else
            {
                res.IsSuccess = false;
            }
            return res;
        }, false);
    }
    
    /// <summary>
    /// The caller-built OrderRequest is sent as is with the current token; the reply body is typed
    /// as object and ignored, so only the 200 status decides success.
    /// </summary>
    public async Task<UIResponse<bool>> OrderSelectedKitAsync(OrderRequest orderRequest)
    {
        return await _logManager.LogOperationAsync("Order KIT", async () =>
        {
            var res = new UIResponse<bool>();
            var response = await MakeRequest<Response<object, StringErrorResponse>, StringErrorResponse>(async () => await _driveApi.OrderKitAsync(orderRequest, _settingsService.Token), nameof(OrderSelectedKitAsync));
            if (response != null && response.StatusCode == 200)
            {
                res.IsSuccess = true;
            }
            else
            {
                res.IsSuccess = false;
            }
            return res;
        }, false);
    }
    
        
    /// <summary>
    /// Token, email and new password all travel in the request body instead of using the stored
    /// session token, so this call works without a login.
    /// </summary>
    public async Task<UIResponse<bool>> ChangePasswordAsync(string token, string email, string pass)
    {
        return await _logManager.LogOperationAsync("Change Password", async () =>
        {
            var res = new UIResponse<bool>();
            var req = new ChangePasswordRequest()
            {
                Token = token,
                Email = email,
                Password = pass,
            };
            var response = await MakeRequest<Response<string, StringErrorResponse>, StringErrorResponse>(() => _driveApi.ChangePasswordAsync(req), nameof(ChangePasswordAsync));
            if (response != null && response.StatusCode == 200)
            {
                res.IsSuccess = true;
            }
            else
            {
                res.IsSuccess = false;
            }
            return res;
        }, false);
    }
    
    /// <summary>
    /// On failure only Data is cleared; IsSuccess is not assigned in that branch, so it keeps
    /// UIResponse's initial value, and callers can test Data for null as well as IsSuccess.
    /// </summary>
    public async Task<UIResponse<ConfigurationResponse>> GetDeviceConfigurationAsync(string uuid)
    {
        return await _logManager.LogOperationAsync("Get Device Configuration", async () =>
        {
            var res = new UIResponse<ConfigurationResponse>();
            var response = await MakeRequest<Response<ConfigurationResponse,StringErrorResponse>, StringErrorResponse>(() => _driveApi.GetDeviceConfigurationAsync(uuid, _settingsService.Token), nameof(GetDeviceConfigurationAsync));
            if (response != null && response.StatusCode == 200)
            {
                res.IsSuccess = true;
                res.Data = response.Data;
            }
            else
            {
                res.Data = null;
            }
            return res;
        }, false);
    }
    
    /// <summary>
    /// Passes the device uuid and target version along with the token; the string payload of a 200
    /// reply is not read.
    /// </summary>
    public async Task<UIResponse<bool>> UpdateServerAsync(string uuid, string version)
    {
        return await _logManager.LogOperationAsync("Update Server", async () =>
        {
            var res = new UIResponse<bool>();
            var response = await MakeRequest<Response<string, StringErrorResponse>, StringErrorResponse>(() => _driveApi.UpdateServerAsync(uuid, version, _settingsService.Token), nameof(UpdateServerAsync));
            if (response != null && response.StatusCode == 200)
            {
                res.IsSuccess = true;
            }
            else
            {
                res.IsSuccess = false;
            }
            return res;
        }, false);
    }
    
    /// <summary>
    /// Runs outside LogOperationAsync and reports failure by throwing
    /// CommonWrongServerDataException instead of returning a failed UIResponse, so callers must
    /// catch it; a null response from MakeRequest and any non-200 status both reach the throw.
    /// </summary>
    public async Task<UIResponse<CallRoutineResponse>> CallRoutineAsync(string uuid, LaunchRoutineRequest request)
    {
        var res = new UIResponse<CallRoutineResponse>();
        var response = await MakeRequest<Response<CallRoutineResponse, StringErrorResponse>, StringErrorResponse>(async () => await _driveApi.CallRoutineAsync(uuid, request,  _settingsService.Token), nameof(CallRoutineAsync));
        if (response != null && response.StatusCode == 200)
        {
            res.IsSuccess = true;
            // A 200 reply with null Data still returns IsSuccess true, with Data left at its
            // initial value.
            if (response.Data != null)
                res.Data = response.Data;
        }
        else
        {
            res.IsSuccess = false;
            throw new CommonWrongServerDataException("Data is null");
        }
        return res;
    }
    
    #endregion

    #region Profile
    
     /// <summary>
     /// Refreshes only the stored UserProfile from the server; unlike LoginAsync it leaves the
     /// token, subscriptions, device fields and allowed routines as they are.
     /// </summary>
     public async Task<UIResponse<bool>> GetUserAsync()
        {
            return await _logManager.LogOperationAsync("Get User", async () =>
            {
                var res = new UIResponse<bool>();
                var response = await MakeRequest<Response<LoginResponse,StringErrorResponse>, StringErrorResponse>(() => _driveApi.GetUserAsync(_settingsService.Token), nameof(GetUserAsync));
                if (response != null && response.StatusCode == 200)
                {
                    _settingsService.UserProfile = ToUserProfile(response.Data.Profile); 
                    res.IsSuccess = true;
                }
                else
                {
                    res.IsSuccess = false;
                }
                return res;
            }, false);
        }
     /// <summary>
     /// Sends the feedback request with the token and, on 200, returns the server's
     /// FeedbackResponse to the caller.
     /// </summary>
     public async Task<UIResponse<FeedbackResponse>> UploadFeedbackAsync(FeedbackRequest req)
        {
            return await _logManager.LogOperationAsync("Upload Feedback", async () =>
            {
                var res = new UIResponse<FeedbackResponse>();
                var response = await MakeRequest<Response<FeedbackResponse,StringErrorResponse>, StringErrorResponse>(() => _driveApi.UploadFeedbackAsync(req, _settingsService.Token), nameof(UploadFeedbackAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.IsSuccess = false;
                }
                return res;
            }, false);
        }
    
     /// <summary>
     /// The server replies in the same LoginResponse shape as login, and its Profile replaces the
     /// stored UserProfile, so the local copy reflects what the server saved rather than what was
     /// sent.
     /// </summary>
     public async Task<UIResponse<bool>> UpdateUserAsync(UpdateUserRequest req)
        {
            return await _logManager.LogOperationAsync("Update User", async () =>
            {
                var res = new UIResponse<bool>();
                var response = await MakeRequest<Response<LoginResponse,StringErrorResponse>, StringErrorResponse>(() => _driveApi.UpdateUserAsync(req, _settingsService.Token), nameof(UpdateUserAsync));
                if (response != null && response.StatusCode == 200)
                {
                    _settingsService.UserProfile = ToUserProfile(response.Data.Profile); 
                    res.IsSuccess = true;
                }
                else
                {
                    res.IsSuccess = false;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Uses SignUpErrorResponse as K, the only call here with that error type, and sends no
        /// token. On 200 it replaces UserProfile with one holding only the new Id, so every other
        /// profile field is empty until a later login or GetUserAsync.
        /// </summary>
        public async Task<UIResponse<bool>> CreateUserAsync(string userName, string email, string password)
        {
            return await _logManager.LogOperationAsync("Create User", async () =>
            {
                var creds = new SignUpCredsRequest
                {
                    Name = userName,
                    Email = email,
                    Password = password
                };
                var res = new UIResponse<bool>();
                var response = await MakeRequest<Response<SignUpUserResponse, SignUpErrorResponse>, SignUpErrorResponse>(() => _driveApi.SignUpAsync(creds), nameof(CreateUserAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    _settingsService.UserProfile = new UserProfile { Id = response.Data.Id};
                }
                else
                {
                    res.IsSuccess = false;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Requires _settingsService.UserProfile to be set, as CreateUserAsync does, because the
        /// user Id it sends is read from there rather than passed in; K is string, so errors are
        /// plain text.
        /// </summary>
        public async Task<UIResponse<bool>> ActivateAccountAsync(string code)
        {
            return await _logManager.LogOperationAsync("Activate Account", async () =>
            {
                var res = new UIResponse<bool>();
                var request = new ActivationCodeRequest
                {
                    Code = code
                };
                var response = await MakeRequest<Response<string, string>, string>(() => _driveApi.ActivateAccountAsync(request, _settingsService.UserProfile.Id), nameof(ActivateAccountAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                }
                else
                {
                    res.IsSuccess = false;
                }

                return res;
            }, false);
        }
        
        /// <summary>
        /// Same read pattern as most getters below: on 200 Data carries the payload and IsSuccess
        /// is true; otherwise Data is null and IsSuccess is left unassigned.
        /// </summary>
        public async Task<UIResponse<DriversResponse>> GetDeviceKitsAsync()
        {
            return await _logManager.LogOperationAsync("Get Drivers", async () =>
            {
                var res = new UIResponse<DriversResponse>();
                var response = await MakeRequest<Response<DriversResponse,StringErrorResponse>, StringErrorResponse>(() => _driveApi.GetDeviceKitsAsync(_settingsService.Token), nameof(GetDeviceKitsAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Fetches the user's kit orders with the stored token; only Data and IsSuccess on success
        /// are set.
        /// </summary>
        public async Task<UIResponse<UserOrdersResponse>> GetOrdersAsync()
        {
            return await _logManager.LogOperationAsync("Get My Drivers", async () =>
            {
                var res = new UIResponse<UserOrdersResponse>();
                var response = await MakeRequest<Response<UserOrdersResponse,StringErrorResponse>, StringErrorResponse>(()=> _driveApi.GetDeviceKitOrdersAsync(_settingsService.Token), nameof(GetOrdersAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// packageId selects the package whose plans are requested; the token goes alongside it.
        /// </summary>
        public async Task<UIResponse<StripeSubsResponse>> GetStripePlansAsync(string packageId)
        {
            return await _logManager.LogOperationAsync("Get StripePlans", async () =>
            {
                var res = new UIResponse<StripeSubsResponse>();
                var response = await MakeRequest<Response<StripeSubsResponse,StringErrorResponse>, StringErrorResponse>(async () => await _driveApi.GetStripePlansAsync(packageId, _settingsService.Token), nameof(GetStripePlansAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        /// <summary>
        /// Token-only request; the PackagesResponse is returned untouched on 200.
        /// </summary>
        public async Task<UIResponse<PackagesResponse>> GetPackagesAsync()
        {
            return await _logManager.LogOperationAsync("Get Packages", async () =>
            {
                var res = new UIResponse<PackagesResponse>();
                var response = await MakeRequest<Response<PackagesResponse,StringErrorResponse>, StringErrorResponse>(()=> _driveApi.GetPackagesAsync(_settingsService.Token), nameof(GetPackagesAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Looks up one subscription by subId with the stored token and returns its details on 200.
        /// </summary>
        public async Task<UIResponse<StripeSubDetails>> GetSubscriptionStripeDetailsAsync(string subId)
        {
            return await _logManager.LogOperationAsync("Get Subscription Stripe Details", async () =>
            {
                var res = new UIResponse<StripeSubDetails>();
                var response = await MakeRequest<Response<StripeSubDetails,StringErrorResponse>, StringErrorResponse>(async () => await _driveApi.GetSubscriptionStripeDetailsAsync(subId, _settingsService.Token), nameof(GetSubscriptionStripeDetailsAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Sets IsSuccess from the status code only when a response exists; a null response leaves
        /// IsSuccess at its initial value and no message is set. RestoreStripeSubscriptionAsync and
        /// SendCodeForNonActiveUserAsync follow the same shape.
        /// </summary>
        public async Task<UIResponse<bool>> CancelStripeSubscriptionAsync(string subId)
        {
            return await _logManager.LogOperationAsync("Cancel Stripe Subscription ", async () =>
            {
                var res = new UIResponse<bool>();
                var response = await MakeRequest<Response<object,StringErrorResponse>, StringErrorResponse>(async () => await _driveApi.CancelStripeSubscriptionAsync(subId, _settingsService.Token), nameof(CancelStripeSubscriptionAsync));
                if (response != null)
                {
                    res.IsSuccess = response.StatusCode == 200;
                }
                return res;
            }, false);
        }
        
        public async Task<UIResponse<bool>> RestoreStripeSubscriptionAsync(string subId)
        {
            return await _logManager.LogOperationAsync("Cancel Stripe Subscription ", async () =>
            {
                var res = new UIResponse<bool>();
                var response = await MakeRequest<Response<object,StringErrorResponse>, StringErrorResponse>(async () => await _driveApi.RestoreStripeSubscriptionAsync(subId, _settingsService.Token), nameof(RestoreStripeSubscriptionAsync));
                if (response != null)
                {
                    res.IsSuccess = response.StatusCode == 200;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Besides returning the list, it passes the subscriptions to SaveUserSubscriptions just as
        /// LoginAsync does, keeping stored subscriptions in step with the server between logins.
        /// </summary>
        public async Task<UIResponse<SubscriptionsResponse>> GetSubscriptionsAsync()
        {
            return await _logManager.LogOperationAsync("Get Subscriptions", async () =>
            {
                var res = new UIResponse<SubscriptionsResponse>();
                var response = await MakeRequest<Response<SubscriptionsResponse, StringErrorResponse>, StringErrorResponse>(() => _driveApi.GetSubscriptionsAsync(_settingsService.Token), nameof(GetSubscriptionsAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                    _storageManager.SaveUserSubscriptions(response.Data.Subscriptions.ToList());
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }

        /// <summary>
        /// Token-only request returning BrandsResponse on 200.
        /// </summary>
        public async Task<UIResponse<BrandsResponse>> GetBrandsAsync()
        {
            return await _logManager.LogOperationAsync("Get Brands", async () =>
            {
                var res = new UIResponse<BrandsResponse>();
                var response = await MakeRequest<Response<BrandsResponse, StringErrorResponse>, StringErrorResponse>(() => _driveApi.GetBrandsAsync(_settingsService.Token), nameof(GetBrandsAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        /// <summary>
        /// The package id travels separately from the body, which carries only the quantity; on 200
        /// the server's StripeCoinsResponse is handed to the caller.
        /// </summary>
        public async Task<UIResponse<StripeCoinsResponse>> PurchaseStipeCoinsAsync(string packageId, int quantity)
        {
            return await _logManager.LogOperationAsync("Purchase Stipe Coins", async () =>
            {
                var time = new Stopwatch();
                time.Start();
                var req = new StripeCoinsRequest()
                {
                    Quantity = quantity
                };
                var res = new UIResponse<StripeCoinsResponse>();
                var response = await MakeRequest<Response<StripeCoinsResponse, StringErrorResponse>, StringErrorResponse>(async () => await _driveApi.PurchaseStipeCoinsAsync(packageId, req, _settingsService.Token), nameof(PurchaseStipeCoinsAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.Data = response.Data;
                    res.IsSuccess = true;
                }
                else
                {
                    res.IsSuccess = false;
                }
                return res;
            }, false);
        }
        /// <summary>
        /// The server answers with a Subscription, but only the status code is used and nothing is
        /// stored; GetSubscriptionsAsync can be called afterwards to refresh the stored list.
        /// </summary>
        public async Task<UIResponse<bool>> PurchaseStipeSubscriptionAsync(string packageId, string planId)
        {
            return await _logManager.LogOperationAsync("Purchase Stipe Subscription", async () =>
            {
                var time = new Stopwatch();
                time.Start();
                var req = new StripeRequest()
                {
                    PlanId = planId
                };
                var res = new UIResponse<bool>();
                var response = await MakeRequest<Response<Subscription, StringErrorResponse>, StringErrorResponse>(async () => await _driveApi.PurchaseStipeSubscriptionAsync(packageId, req, _settingsService.Token), nameof(PurchaseStipeSubscriptionAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                }
                else
                {
                    res.IsSuccess = false;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Takes the user id explicitly and sends no token, so it works for an account that cannot
        /// log in yet.
        /// </summary>
        public async Task<UIResponse<bool>> SendCodeForNonActiveUserAsync(string userId)
        {
            return await _logManager.LogOperationAsync("Send CodeForNonActiveUser", async () =>
            {
                var res = new UIResponse<bool>();
                var response = await MakeRequest<Response<string, StringErrorResponse>, StringErrorResponse>(async () => await _driveApi.ResendCodeForNonActiveUserAsync(userId), nameof(SendCodeForNonActiveUserAsync));
                if (response != null)
                {
                    res.IsSuccess = response.StatusCode == 200;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Token-only request returning PartModelsResponse on 200.
        /// </summary>
        public async Task<UIResponse<PartModelsResponse>> GetPartModelsAsync()
        {
            return await _logManager.LogOperationAsync("Get PartModels ", async () =>
            {
                var res = new UIResponse<PartModelsResponse>();
                var response = await MakeRequest<Response<PartModelsResponse,StringErrorResponse>, StringErrorResponse>(()=> _driveApi.GetPartModelsAsync(_settingsService.Token), nameof(GetPartModelsAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Token-only request returning PartNumbersResponse on 200.
        /// </summary>
        public async Task<UIResponse<PartNumbersResponse>> GetPartNumbersAsync()
        {
            return await _logManager.LogOperationAsync("Get PartNumbers ", async () =>
            {
                var res = new UIResponse<PartNumbersResponse>();
                var response = await MakeRequest<Response<PartNumbersResponse,StringErrorResponse>, StringErrorResponse>(()=> _driveApi.GetPartNumbersAsync(_settingsService.Token), nameof(GetPartNumbersAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Unwraps the Routines list from RoutinesResponse, so the caller receives the list itself
        /// rather than the response envelope.
        /// </summary>
        public async Task<UIResponse<IList<RoutineModel>>> GetAllRoutinesAsync()
        {
            return await _logManager.LogOperationAsync("Get All Routines ", async () =>
            {
                var res = new UIResponse<IList<RoutineModel>>();
                var response = await MakeRequest<Response<RoutinesResponse, StringErrorResponse>, StringErrorResponse>(()=> _driveApi.GetAllRoutinesAsync(_settingsService.Token), nameof(GetAllRoutinesAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data.Routines;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Replaces _settingsService.UserAllowedRoutines, the same setting LoginAsync fills from
        /// the login profile, and returns only a success flag.
        /// </summary>
        public async Task<UIResponse<bool>> GetUserAllowedRoutinesAsync()
        {
            return await _logManager.LogOperationAsync("Get User Allowed Routines", async () =>
            {
                var res = new UIResponse<bool>();
                var response = await MakeRequest<Response<AllowedRoutinesResponse, StringErrorResponse>, StringErrorResponse>(()=> _driveApi.GetUserAllowedRoutinesAsync(_settingsService.Token), nameof(GetUserAllowedRoutinesAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    _settingsService.UserAllowedRoutines = response.Data.Routines.ToList(); 
                }
                else
                {
                    res.IsSuccess = false;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// country selects the destination; on 200 the ShippingPriceResponse is returned.
        /// </summary>
        public async Task<UIResponse<ShippingPriceResponse>> GetShippingPriceAsync(string country)
        {
            return await _logManager.LogOperationAsync(nameof(GetShippingPriceAsync), async () =>
            {
                var res = new UIResponse<ShippingPriceResponse>();
                var response = await MakeRequest<Response<ShippingPriceResponse, StringErrorResponse>, StringErrorResponse>(async () => await _driveApi.GetShippingPriceAsync(country, _settingsService.Token), nameof(GetShippingPriceAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// There is no else branch: on failure neither IsSuccess nor Data is assigned, so both keep
        /// their initial values.
        /// </summary>
        public async Task<UIResponse<PromocodeResponse>> CheckPromocodeAsync(string code)
        {
            return await _logManager.LogOperationAsync(nameof(CheckPromocodeAsync), async () =>
            {
                var res = new UIResponse<PromocodeResponse>();
                var response = await MakeRequest<Response<PromocodeResponse, StringErrorResponse>, StringErrorResponse>(async () => await _driveApi.CheckPromocodeAsync(code, _settingsService.Token), nameof(CheckPromocodeAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                return res;
            }, false);
        }
    
        /// <summary>
        /// Token-only request returning QuantsPackageResponse on 200.
        /// </summary>
        public async Task<UIResponse<QuantsPackageResponse>> GetQuantsPackageAsync()
        {
            return await _logManager.LogOperationAsync(nameof(GetQuantsPackageAsync), async () =>
            {
                var res = new UIResponse<QuantsPackageResponse>();
                var response = await MakeRequest<Response<QuantsPackageResponse,StringErrorResponse>, StringErrorResponse>(()=> _driveApi.GetQuantsPackageAsync(_settingsService.Token), nameof(GetQuantsPackageAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        /// <summary>
        /// Token-only request returning QuantsStripePricesResponse on 200.
        /// </summary>
        public async Task<UIResponse<QuantsStripePricesResponse>> GetQuantsStripePricesAsync()
        {
            return await _logManager.LogOperationAsync(nameof(GetQuantsStripePricesAsync), async () =>
            {
                var res = new UIResponse<QuantsStripePricesResponse>();
                var response = await MakeRequest<Response<QuantsStripePricesResponse,StringErrorResponse>, StringErrorResponse>(()=> _driveApi.GetQuantsStripePricesAsync(_settingsService.Token), nameof(GetQuantsStripePricesAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Token-only request returning the current UserBalanceResponse on 200.
        /// </summary>
        public async Task<UIResponse<UserBalanceResponse>> GetUserBalanceAsync()
        {
            return await _logManager.LogOperationAsync(nameof(GetUserBalanceAsync), async () =>
            {
                var res = new UIResponse<UserBalanceResponse>();
                var response = await MakeRequest<Response<UserBalanceResponse,StringErrorResponse>, StringErrorResponse>(()=> _driveApi.GetUserBalanceAsync(_settingsService.Token), nameof(GetUserBalanceAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        /// <summary>
        /// Sends the device id with the token and returns the server's UnassignDeviceResponse on
        /// 200.
        /// </summary>
        public async Task<UIResponse<UnassignDeviceResponse>> UnassignDeviceAsync(string deviceId)
        {
            return await _logManager.LogOperationAsync(nameof(UnassignDeviceAsync), async () =>
            {
                var res = new UIResponse<UnassignDeviceResponse>();
                var response = await MakeRequest<Response<UnassignDeviceResponse,StringErrorResponse>, StringErrorResponse>(() => _driveApi.UnassignDeviceAsync(deviceId, _settingsService.Token), nameof(UnassignDeviceAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }
        
        /// <summary>
        /// Reads the unassign status for the given device id; the operation is logged under the
        /// name UnassignDeviceAsync.
        /// </summary>
        public async Task<UIResponse<UnassignDeviceStatusResponse>> GetUnassignDeviceStatusAsync(string deviceId)
        {
            return await _logManager.LogOperationAsync(nameof(UnassignDeviceAsync), async () =>
            {
                var res = new UIResponse<UnassignDeviceStatusResponse>();
                var response = await MakeRequest<Response<UnassignDeviceStatusResponse,StringErrorResponse>, StringErrorResponse>(() => _driveApi.GetUnassignDeviceStatusAsync(deviceId, _settingsService.Token), nameof(GetUnassignDeviceStatusAsync));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }

        /// <summary>
        /// Fetches one ServerOrder by id with the stored token and returns it on 200.
        /// </summary>
        public async Task<UIResponse<ServerOrder>> GetServerOrderByID(string id)
        {
            return await _logManager.LogOperationAsync("GetPackageByID ", async () =>
            {
                var res = new UIResponse<ServerOrder>();
                var response = await MakeRequest<Response<ServerOrder,StringErrorResponse>,StringErrorResponse>(async () => await _driveApi.GetServerOrderByID(id, _settingsService.Token), nameof(GetServerOrderByID));
                if (response != null && response.StatusCode == 200)
                {
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    res.Data = null;
                }
                return res;
            }, false);
        }

        /// <summary>
        /// Forwards the id and the firmware version string with the token; each outcome is also
        /// written to the summary log as good or null before returning.
        /// </summary>
        public async Task<UIResponse<Bin>> GetNewFirmwareBinAsync(string id, string dataNewerFirmware)
        {
            return await _logManager.LogOperationAsync("Get NewFirmwareBin", async () =>
            {
                var res = new UIResponse<Bin>();
                var response = await MakeRequest<Response<Bin,StringErrorResponse>,StringErrorResponse>(async () => await _driveApi.GetNewFirmwareBinAsync(id, dataNewerFirmware, _settingsService.Token), nameof(GetNewFirmwareBinAsync));
                if (response != null && response.StatusCode == 200)
                {
                    _logManager.LogSummary($"{nameof(GetNewFirmwareBinAsync)} = good");
                    res.IsSuccess = true;
                    res.Data = response.Data;
                }
                else
                {
                    _logManager.LogSummary($"{nameof(GetNewFirmwareBinAsync)}(res.Data) = null");
                    res.Data = null;
                }
                return res;
            }, false);
        }
        #endregion
        
        
        /// <summary>
        /// True only for NetworkAccess.Internet; ConstrainedInternet, Local, None and Unknown all
        /// count as no internet.
        /// </summary>
        private bool IsInternetAvailable()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
        /// <summary>
        /// Runs the Refit call and converts exceptions into results so callers only check for null
        /// and StatusCode. Outcomes: success returns the real response; WebException, a connection
        /// failure while offline, two parse messages, or an HttpRequestException while offline give
        /// null; an HttpRequestException or connection failure while online gives a synthetic 400;
        /// anything else gives a synthetic StatusCode 1.
        /// </summary>
        private async Task<T> MakeRequest<T, K>(Func<Task<T>> loadingFunction, string methodName)
        {
            try
            {
                // Awaiting inside the try is what brings exceptions from the asynchronous Refit
                // call into the catch blocks below.
                return await loadingFunction();
            }
             catch (WebException webEx)
                {
                    // A WebException maps to null without any connectivity check.
                    _logManager.LogSummary($"MakeRequest(catch webException) : " + webEx.Message);
                    return default;
                }
                catch (HttpRequestException httpEx)
                {
                        _logManager.LogSummary($"MakeRequest(catch httpEx) : " + httpEx.Message);
                        // Online, the request exception becomes a 400 response carrying its
                        // message; offline, nothing is returned here and control falls to the
                        // final return default, giving null.
                        if (IsInternetAvailable())
                        {
                            // For LoginAsync, T is Response<LoginResponse, StringErrorResponse>
                            // and K is StringErrorResponse, so message m becomes StatusCode 400,
                            // Data null, Error holding ErrorMessage m. Serializing and
                            // deserializing is how this Response<object, object> becomes the
                            // concrete T without knowing T's type arguments; LoginAsync then sees
                            // 400 and fails.
                            var errorResponse = new Response<object, object>() { StatusCode = 400, Data = default, Error = ErrorOf<K>(httpEx.Message) };
                            var jsonHTTPError = JsonSerializer.Serialize(errorResponse);
                            return JsonSerializer.Deserialize<T>(jsonHTTPError);
                        }
                }
                catch (Exception ex)
                {
                    // Exceptions are told apart by exact message text, so a reworded or localized
                    // message skips its special case and lands in the generic StatusCode 1
                    // response.
                    if (ex.Message == "Connection failure")
                    {
                        if (IsInternetAvailable())
                        {
                            // A connection failure while the device still reports internet gives a
                            // 400 whose error text is NoInternetConnection; with no internet the
                            // result is null instead.
                            var errorResponse = new Response<object, object>() { StatusCode = 400, Data = default, Error = ErrorOf<K>("NoInternetConnection") };
                            var jsonConnectionError = JsonSerializer.Serialize(errorResponse);
                            return JsonSerializer.Deserialize<T>(jsonConnectionError);
                        }
                        else
                        {
                            return default;
                        }
                    }
                    else if (ex.Message == "Refit: Unexpected character encountered")
                    {
                        // This parse failure maps to null, the same result the caller gets from an
                        // unreachable network.
                        return default;
                    }
                    else if (ex.Message == "Read an unsupported data type. SystemText.Json supports only primitive data types such as byte, int, string.")
                    {
                        // This serializer message also maps to null.
                        return default;
                    }
                    else if(ex.Message == "Response status code does not indicate success: TooManyRequests (429).")
                    {
                        // A 429 is logged and recorded through LogTooManyRequests, then falls
                        // through to the generic response below with StatusCode 1.
                        _logManager.LogSummary($"MakeRequest(catch ex): " + ex.Message);
                        _logManager.LogTooManyRequests();
                    }
                    // StatusCode 1 marks a caught exception rather than an HTTP status, so it
                    // cannot match a real reply or the synthetic 400, and every caller checking
                    // for 200 treats it as failure.
                    var exceptionResponse = new Response<object, object>() { StatusCode = 1, Data = default, Error = ErrorOf<K>(ex.Message) };
                    var jsonException = JsonSerializer.Serialize(exceptionResponse);
                    return JsonSerializer.Deserialize<T>(jsonException);
                }
            // Reached only when an HttpRequestException is caught while Connectivity reports no
            // internet.
            return default;
        }
        
        // The error of a failed call, in the form of the response's error type K.
        private static object ErrorOf<K>(string message) =>
            typeof(K) == typeof(string) ? message : new StringErrorResponse { ErrorMessage = message };

        private void LogError(Exception ex)
        {
        }
    }
