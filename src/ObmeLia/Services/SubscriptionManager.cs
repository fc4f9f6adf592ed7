using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Storage;
using Plugin.InAppBilling;
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.API.Responses;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;

namespace ObmeLia.Services
{
    public class SubscriptionManager: ISubscriptionManager
    {
        private readonly IInAppBilling _billing;
        private readonly IDataManager _dataManager;
        private readonly IShopManager _shopManager;
        private readonly IStorageManager _manager;
        private readonly IApiService _apiService;
        private readonly ISettingsService _settingsService;


        public SubscriptionManager(
            IStorageManager manager, 
            IApiService apiService,
            ISettingsService settingsService, 
            IShopManager shopManager, 
            IDataManager dataManager)
        {
            _manager = manager;
            _apiService = apiService;
            _settingsService = settingsService;
            _shopManager = shopManager;
            _dataManager = dataManager;
            _billing = CrossInAppBilling.Current;
        }


        public async Task<List<BalanceTopUpOptionModel>> GetQuantsOptionsAsync(List<QuantsPackage> options)
        {
            var logBuilder = new StringBuilder();
            List<BalanceTopUpOptionModel> quantsOptions = new();

            try
            {
                logBuilder.AppendLine("Starting GetQuantsOptionsAsync...");


                quantsOptions = options
                    .Select(q => new BalanceTopUpOptionModel
                    {
                        Amount = q.Amount,
                        Discount = q.Discount,
                        Price = q.Price,
                        Currency = q.Currency,
                        ProductId = q.Id,
                    })
                    .ToList();
            }
            catch (Exception ex)
            {
                logBuilder.AppendLine($"Error in GetQuantsOptionsAsync: {ex.Message}");
            }
            finally
            {
                logBuilder.AppendLine("Disconnected from billing service.");
            }

            return quantsOptions;
        }


        public async Task<List<SubscriptionModel>> GetUserSubscriptionsAsync(bool isMatchPlanId)
        {
            var userPackages = await GetUserPackagesAsync();
            var packs = await BuildSubscriptionListAsync(userPackages.Where(i => !i.IsFree).ToList(), isMatchPlanId);

            return packs;
        }


        public async Task<List<SubscriptionModel>> GetSubscriptionsAsync()
        {
            var allPackages = _manager.GetAllPackages();

            var pks = await BuildSubscriptionListAsync(allPackages.Where(i => !i.IsFree).ToList());

            return pks;
        }



        public async Task<List<SubscriptionModel>> GetShopSubscriptionsAsync(bool isMatchPlanId)
        {
            var logBuilder = new StringBuilder();
            List<SubscriptionModel> allPackages = new();

            try
            {
                logBuilder.AppendLine("Starting GetShopSubscriptionsAsync...");
                allPackages = await GetSubscriptionsAsync();

                var userPackages = await GetUserSubscriptionsAsync(isMatchPlanId);

                foreach (var package in allPackages)
                {
                    logBuilder.AppendLine($"Processing package: {package.PackageId}, Title: {package.Title}");
                    var userSubscription = userPackages.FirstOrDefault(us => us.PackageId == package.PackageId);

                    if (userSubscription != null)
                    {
                        package.SubState = userSubscription.SubState;

                        if(userSubscription.Plans != null)
                            package.Plans = userSubscription.Plans.OrderBy(t => t.PriceAmountMicros).ToList();

                        package.SubscriptionId = userSubscription.SubscriptionId;
                        package.Platform = userSubscription.Platform;
                        package.IsSamePlatform = userSubscription.IsSamePlatform;
                    }
                }
            }
            catch (Exception ex)
            {
                logBuilder.AppendLine($"Error in GetShopSubscriptionsAsync: {ex.Message}");
            }
            finally
            {

            }

            return allPackages;
        }


        public async Task<bool> PurchaseStipeSubscriptionAsync(string packageId, string planId)
        {
            var answer = await _apiService.PurchaseStipeSubscriptionAsync(packageId, planId);

            return answer.IsSuccess;
        }

        private async Task<List<Package>> GetUserPackagesAsync()
        {
            try
            {
                UIResponse<SubscriptionsResponse> items = await _apiService.GetSubscriptionsAsync();

                var subs = items.Data.Subscriptions.Where(i => i.Status != (int)SubStateEnum.Canceled);
                var allPackages = _manager.GetAllPackages();

                var userPackages = allPackages.Where(pkg => 
                    subs.Any(order => order.PackageId == pkg.Id)
                ).ToList();

                foreach (var pkg in userPackages)
                {
                    var matchingSub = subs.FirstOrDefault(s => s.PackageId == pkg.Id);

                    pkg.Subscription = matchingSub;
                }

                return userPackages;
            }
            catch (TokenExpiredException e)
            {
                await _dataManager.HandleGeneralErrorsAsync(e);
                return new List<Package>();
            }
        }


        public static PlatformEnum GetCurrentPlatform()
        {
#if WINDOWS
            return PlatformEnum.WinUI;
#elif IOS
return PlatformEnum.Apple;
#elif ANDROID
            return PlatformEnum.Google;
#else
            throw new PlatformNotSupportedException("Unsupported platform");
#endif
        }


        private async Task<List<SubscriptionModel>> BuildSubscriptionListAsync(List<Package> packages, bool matchPlanId = false)
        {
            var subscriptionList = new List<SubscriptionModel>();
            var logBuilder = new StringBuilder();

            try
            {
                logBuilder.AppendLine("Starting BuildSubscriptionListAsync...");

                foreach (var package in packages)
                {
                    try
                    {

                        if(package.IsFree)
                        {
                            subscriptionList.Add(new SubscriptionModel()
                            {
                                PackageId = package.Id,
                                FullDescriptionLink = package.FullDescriptionLink,
                                Title = package.Name,
                                Descriptions = await AddDescriptions(package),
                                Routines = GetRoutineNames(package.Routines).ToList(),
                                Icon = package.Image,
                                SubState = SubStateEnum.Active,
                                Platform = PlatformEnum.Internal
                            });

                            continue;
                        }


                        if (package.Subscription != null)
                        {

                                PlatformEnum platform = package.Subscription.Platform.ToPlatformEnum();

                                if (platform != GetCurrentPlatform())
                                {
                                    subscriptionList.Add(new SubscriptionModel()
                                    {
                                        PackageId = package.Id,
                                        Title = package.Name,
                                        FullDescriptionLink = package.FullDescriptionLink,
                                        Descriptions = await AddDescriptions(package),
                                        Routines = GetRoutineNames(package.Routines).ToList(),
                                        Icon = package.Image,
                                        IsSamePlatform = false,
                                        SubState = (SubStateEnum)package.Subscription.Status,
                                        Platform = platform,
                                        Plans = AddCustomPlans(package, platform)
                                    });

                                    continue;
                                }

                                await AddStripeSubscriptionAsync(package, subscriptionList, logBuilder);
                        }
                        else
                        {
                            await AddStripeSubscriptionAsync(package, subscriptionList, logBuilder);
                        }
                    }
                    catch (Exception ex)
                    {
                        logBuilder.AppendLine($"Error processing package {package.Id}: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                logBuilder.AppendLine($"Unexpected error: {ex.Message}");
            }
            finally
            {
                logBuilder.AppendLine("Disconnected from billing service.");
            }

            return subscriptionList;
        }

        private List<SubscriptionPlan> AddCustomPlans(Package package, PlatformEnum platform)
        {
            var plans = new List<SubscriptionPlan>();

            if (platform == PlatformEnum.Google)
            {
                var googlePlan = package.GooglePlans.FirstOrDefault(i => i.Id == package.Subscription.PlanId);
                if (googlePlan != null)
                {
                    var subPlan = new SubscriptionPlan()
                    {
                         AdTag = googlePlan.AdTag,
                         IsParentActive = true,
                         NameOfPlan = googlePlan.Name
                    };

                    plans.Add(subPlan);
                }
            }
            else if (platform == PlatformEnum.WinUI)
            {
                foreach (var plan in package.StripePlans)
                {
                    SubscriptionPlan subPlan = new SubscriptionPlan()
                    {
                        AdTag = plan.AdTag,
                        NameOfPlan = plan.Name,
                    };

                    if(plan.Id == package.Subscription.PlanId)
                    {
                        subPlan.IsParentActive = true;
                    }
                    
                    plans.Add(subPlan);
                }
            }

            return plans;
        }

        private async Task<List<string>> AddDescriptions(Package package)
        {
            if (package?.Descriptions == null || !package.Descriptions.Any())
                return new List<string>();

            var englishDescriptions = package.Descriptions
                .Where(desc => !string.IsNullOrWhiteSpace(desc))
                .ToList();

            if (!englishDescriptions.Any())
                return new List<string>();

            return englishDescriptions;
        }


        private async Task AddStripeSubscriptionAsync(Package package, List<SubscriptionModel> subscriptionList, StringBuilder logBuilder)
        {
            logBuilder.AppendLine($"Processing Stripe subscription for package {package.Id}");

            var plans = package.StripePlans;

            if (package.Subscription != null && (package.Subscription.Status == (int)SubStateEnum.Active || package.Subscription.Status == (int)SubStateEnum.Trialing || package.Subscription.Status == (int)SubStateEnum.Pending))
            {
                var matchingPlan = package.StripePlans.FirstOrDefault(plan => plan.Id == package.Subscription.PlanId);

                plans = matchingPlan == null ? new List<StripePlan>() : new List<StripePlan> { matchingPlan };
            }

            var subscriptionPlans = plans.Select(plan => new SubscriptionPlan
            {
                Period = $"{plan.RecurringIntervalCount}-{plan.RecurringInterval}",
                Price = plan.Price.ToString() + plan.Currency,
                IsSelected = false,
                ProductId = plan.Id,
                PriceAmountMicros = (long)plan.Price,
                OfferToken = null,
                AdTag = plan.AdTag,
                NameOfPlan = plan.Name,
                IsParentActive = package.Subscription != null && (package.Subscription.Status == (int)SubStateEnum.Active || package.Subscription.Status == (int)SubStateEnum.Trialing),
            }).ToList();

            if (subscriptionPlans.Any())
            {
                subscriptionPlans.First().IsSelected = true;
            }

            foreach(var plan in subscriptionPlans)
            {
                if (plan.IsParentActive || package.Subscription?.Status == (int)SubStateEnum.Pending)
                {
                    var stripeDetails = await _apiService.GetSubscriptionStripeDetailsAsync(package.Subscription.Id);
                    
                    if(stripeDetails != null)
                    {
                        plan.StripeSubDetails = stripeDetails.Data;
                    }
                    
                }
            }

            var sub = new SubscriptionModel
            {
                PackageId = package.Id,
                Title = package.Name,
                Descriptions = await AddDescriptions(package),
                FullDescriptionLink = package.FullDescriptionLink,
                Routines = GetRoutineNames(package.Routines).ToList(),
                Plans = subscriptionPlans.OrderBy(i => i.PriceAmountMicros).ToList(),
                Icon = package.Image,
                IsSamePlatform = true,
                Platform = PlatformEnum.WinUI
            };

            if (package.Subscription != null)
            {
                sub.SubState = (SubStateEnum)package.Subscription?.Status;
                sub.SubscriptionId = package.Subscription.Id;
            }
            else
            {
                sub.SubState = SubStateEnum.Inactive;
            }

            subscriptionList.Add(sub);
        }

        private async Task AddPaidSubscriptionAsync(
            Package package,
            IEnumerable<InAppBillingPurchase> purchases,
            List<SubscriptionModel> subscriptionList,
            StringBuilder logBuilder,
            bool matchPlanId = false
        )
        {
        }
        private SubStateEnum GetStatus(int? subscriptionStatus, int subscriptionCreatedAt)
        {
            if (subscriptionStatus == null)
                return SubStateEnum.Inactive;


            var status = (SubStateEnum)subscriptionStatus;

            if (status == SubStateEnum.Inactive)
            {
                var serverSecond = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

                if (subscriptionCreatedAt > serverSecond)
                    return SubStateEnum.Active;
                else if (subscriptionCreatedAt < serverSecond)
                    return SubStateEnum.Inactive;
            }

            return (SubStateEnum)subscriptionStatus;
        }

        private string GetAdTagOfPlan(Package package, string offerBasePlanId)
        {
            foreach (var plan in package.GooglePlans)
            {
                if (plan.Id == offerBasePlanId)
                {
                    return plan.AdTag;
                }
            }

            return null;
        }

        private string GetNameOfPlan(Package package, string offerBasePlanId)
        {
            foreach (var plan in package.GooglePlans)
            {
                if (plan.Id == offerBasePlanId)
                {
                    return plan.Name;
                }
            }

            return offerBasePlanId;
        }

        private async Task ShareLogAsync(string logContent)
        {
            try
            {
                string logFilePath = Path.Combine(FileSystem.AppDataDirectory, "log.txt");
                File.WriteAllText(logFilePath, logContent);

                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = "App Log",
                    File = new ShareFile(logFilePath)
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error sharing log file: " + ex.Message);
            }
        }

        private string FormatSubscriptionPeriod(SubscriptionPeriod subscriptionPeriod)
        {
            if (subscriptionPeriod == null || subscriptionPeriod.Unit == SubscriptionPeriodUnit.Unknown)
                return "Unknown";

            string unit = subscriptionPeriod.Unit switch
            {
                SubscriptionPeriodUnit.Day => "day",
                SubscriptionPeriodUnit.Week => "week",
                SubscriptionPeriodUnit.Month => "month",
                SubscriptionPeriodUnit.Year => "year",
                _ => "unknown"
            };

            return $"{subscriptionPeriod.NumberOfUnits} {unit}{(subscriptionPeriod.NumberOfUnits > 1 ? "s" : "")}";
        }
        private IList<string> GetRoutineNames(IList<string> routineIds)
        {
            if (routineIds == null || !routineIds.Any())
                return new List<string>();

            var names = routineIds.Select(id => _manager.GetAllRoutines()
                                              .FirstOrDefault(r => r.RoutineId == id)?.Name)
                                .Where(name => !string.IsNullOrEmpty(name))
                                .ToList();
            return names;
        }

        public async Task<bool> PurchaseSubscriptionAsync(string productId, string planOfferToken)
        {
            try
            {
                var connected = await _billing.ConnectAsync();
                if (!connected)
                {
                    return false;
                }

                var obfuscatedProfileId = Convert.ToBase64String(
                    System.Security.Cryptography.SHA256.HashData(
                        System.Text.Encoding.UTF8.GetBytes(_settingsService.UserProfile.Email)
                    )
                );

                var purchase = await _billing.PurchaseAsync(
                    productId,
                    ItemType.Subscription,
                    _settingsService.UserProfile.Id,
                    obfuscatedProfileId,
                    planOfferToken
                );

                if (purchase == null || purchase.State != PurchaseState.Purchased)
                {
                    return false;
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                string message = string.Empty;

                switch (purchaseEx.PurchaseError)
                {
                    case PurchaseError.AppStoreUnavailable:
                        message = "Currently the app store seems to be unavailable. Try again later.";
                        break;

                    case PurchaseError.BillingUnavailable:
                        message = "Billing seems to be unavailable, please try again later.";
                        break;

                    case PurchaseError.PaymentInvalid:
                        message = "Payment seems to be invalid, please try again.";
                        break;

                    case PurchaseError.PaymentNotAllowed:
                        message = "Payment does not seem to be enabled/allowed, please try again.";
                        break;
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                await _billing.DisconnectAsync();
            }

            return true;
        }

        public async Task<bool> RestoreSubscriptionsAsync()
        {
            try
            {
                var connected = await _billing.ConnectAsync();
                if (!connected)
                {
                    return false;
                }

                var qweqwe = await _billing.GetPurchasesHistoryAsync(ItemType.Subscription);

                var purchases = await _billing.GetPurchasesAsync(ItemType.Subscription);

                return purchases != null && purchases.Any();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error restoring subscriptions: " + ex.Message);
                return false;
            }
            finally
            {
                await _billing.DisconnectAsync();
            }
        }


        public async Task<bool> CheckSubscriptionStatusAsync(string productId)
        {
            try
            {
                var connected = await _billing.ConnectAsync();
                if (!connected)
                {
                    return false;
                }

                var purchases = await _billing.GetPurchasesAsync(ItemType.Subscription);
                var subscription = purchases?.FirstOrDefault(p => p.ProductId == productId);
                return subscription != null && subscription.State == PurchaseState.Purchased;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error checking subscription status: " + ex.Message);
                return false;
            }
            finally
            {
                await _billing.DisconnectAsync();
            }
        }

        public async Task<bool> CancelStripeSubscriptionAsync(string productId)
        {
            try
            {
                var result = await _apiService.CancelStripeSubscriptionAsync(productId);
                return result.IsSuccess;
            }
            catch (TokenExpiredException e)
            {
                await _dataManager.HandleGeneralErrorsAsync(e);
                return false;
            }
        }

        public async Task<bool> RestoreStripeSubscriptionAsync(string productId)
        {
            try
            {
                var result = await _apiService.RestoreStripeSubscriptionAsync(productId);
                return result.IsSuccess;
            }
            catch (TokenExpiredException e)
            {
                await _dataManager.HandleGeneralErrorsAsync(e);
                return false;
            }
        }


        public async void CancelSubscription(string googleProductId)
        {
        }

        public async Task ConsumePurchaseAsync(string productId, string transactionIdentifier)
        {
            // Connect to the billing service
            var connected = await _billing.ConnectAsync(true);

            try
            {
                // Consume the purchase
                var wasConsumed = await CrossInAppBilling.Current.ConsumePurchaseAsync(productId, transactionIdentifier);

                if (wasConsumed)
                {
                    await Task.Delay(500);
                }
            }
            catch (Exception ex)
            {
            }
        }


        public async Task<Tuple<bool, string>> PurchaseQuantsAsync(string productId)
        {
            try
            {
                PlatformEnum platform = SubscriptionManager.GetCurrentPlatform();

                if (platform == PlatformEnum.WinUI)
                {
                    var res = await _shopManager.PurchaseStipeCoinsAsync(productId, 1);

                    return new Tuple<bool, string>(!string.IsNullOrWhiteSpace(res.StripeUrl), res.StripeUrl);
                }


                var connected = await _billing.ConnectAsync();
                if (!connected)
                {
                    return new Tuple<bool, string>(false, string.Empty);
                }

                var obfuscatedProfileId = Convert.ToBase64String(
                    System.Security.Cryptography.SHA256.HashData(
                        System.Text.Encoding.UTF8.GetBytes(_settingsService.UserProfile.Email)
                    )
                );

                // Launch the purchase flow
                var purchase = await _billing.PurchaseAsync(
                    productId,
                    ItemType.InAppPurchase,
                    _settingsService.UserProfile.Id,
                    obfuscatedProfileId
                );

                // Handle the result
                if (purchase == null || purchase.State != PurchaseState.Purchased)
                {
                    return new Tuple<bool, string>(false, string.Empty);
                }
                else
                {
                    // The purchase was successful
                    return new Tuple<bool, string>(true, string.Empty);
                }
            }
            catch (CommonWrongServerDataException ext)
            {
                return new Tuple<bool, string>(false, ext.Message);
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                return new Tuple<bool, string>(false, string.Empty);
            }
            catch (Exception ex)
            {
                return new Tuple<bool, string>(false, string.Empty);
            }
            finally
            {
                if(SubscriptionManager.GetCurrentPlatform() != PlatformEnum.WinUI)
                {
                    await _billing.DisconnectAsync();
                }
                
            }
        }
    }
}
