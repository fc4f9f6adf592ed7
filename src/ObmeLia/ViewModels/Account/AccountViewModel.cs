/*
 * Drives the account tab. It shows the profile, app version, shop balance, order and active
 * subscription counts, and whether this device can be unassigned, and it exposes commands that
 * navigate, open web pages or show confirmation popups. Profile values come from settings in the
 * constructor and are read again in OnAppearing. Server data is loaded on appearing when online,
 * and again whenever DataManager reports the connection coming back; when offline only
 * IsInternetConnectionOff is set. The Logout and UnassignDevice commands only show popups. The
 * handlers that actually log out or unassign run on the popups' PrimaryButtonClicked events, which
 * OnAppearing attaches and OnDisappearing detaches.
 */
using System.Xml;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.API.Responses;
using ObmeLia.ApplicationResources;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Views.Account;
using ObmeLia.Constants;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Sentry;

namespace ObmeLia.ViewModels.Account
{
    [TabParent(TabItemEnum.Account)]
    public partial class AccountViewModel : BaseViewModel, IInitializable, IPageLifecycleAware, INavigatedAware
    {
        /// <summary>
        /// Services are resolved from IoCProvider here rather than passed to the constructor, which
        /// only receives the navigation service.
        /// </summary>
        private readonly IApiService _apiService;
        private readonly IShopManager _shopManager;
        private readonly IStorageManager _manager;
        private readonly ISubscriptionManager _subscriptionManager;

        /// <summary>
        /// UnassignedString is the cooldown sentence built from AppResources.UnassignDevice_Desc,
        /// and UnassignedShortString is the formatted time left before unassigning is allowed.
        /// </summary>
        [ObservableProperty] public partial string UnassignedString { get; set; }
        [ObservableProperty] public partial string UnassignedShortString { get; set; }
        [ObservableProperty] public partial string UserName { get; set; }
        [ObservableProperty] public partial string Email { get; set; }
        [ObservableProperty] public partial string SubscriptionName { get; set; }
        [ObservableProperty] public partial string SubscriptionExpiredDate { get; set; }
        [ObservableProperty] public partial string OrderName { get; set; }
        [ObservableProperty] public partial int OrderStatus { get; set; }
        [ObservableProperty] public partial string OrdersCount { get; set; }
        [ObservableProperty] public partial string SubscriptionsCount { get; set; }
        [ObservableProperty] public partial string Version { get; set; }
        [ObservableProperty] public partial int Balance { get; set; }
        [ObservableProperty] public partial bool AnyDevices { get; set; }
        /// <summary>
        /// True while the server's AvailableIn duration is above zero seconds; UnassignDevice uses
        /// it to choose between the "unavailable" popup and the confirmation popup.
        /// </summary>
        [ObservableProperty] public partial bool IsUnassignDeviceDisabled { get; set; }
        public PopupHelper LogOutNegPopupHelper { get; set; }
        public PopupHelper UnassignNegPopupHelper { get; set; }
        public PopupHelper UnassignUnavailableNegPopupHelper { get; set; }

        public AccountViewModel(INavigationService navigationService) : base(navigationService)
        {
            _apiService = IoCProvider.Resolve<IApiService>();
            _subscriptionManager = IoCProvider.Resolve<ISubscriptionManager>();
            _shopManager = IoCProvider.Resolve<IShopManager>();
            _manager = IoCProvider.Resolve<IStorageManager>();
            UserName = SettingsService.UserProfile.Name;
            Email = SettingsService.UserProfile.Email;
            AnyDevices = SettingsService.HasUserDevices;

            // Uses only the major, minor and build parts of the version, so version 2.5.13 shows
            // as the Version label followed by "2.5.13".
            Version = $"{AppResources.Version} {AppInfo.Current.Version.Major}.{AppInfo.Current.Version.Minor}.{AppInfo.Current.Version.Build}";
            LogOutNegPopupHelper = new PopupHelper();
            
            // No PrimaryButtonClicked handler is attached to this popup in this class, so it only
            // informs the user.
            UnassignUnavailableNegPopupHelper = new PopupHelper();
            UnassignNegPopupHelper = new PopupHelper();
        }

        /// <summary>
        /// Runs when the user confirms the unassign popup. The server call comes first, so local
        /// settings change only if it completes. Only TokenExpiredException is caught here.
        /// </summary>
        private async void OnUnassignButtonClicked(object sender, EventArgs e)
        {
            try
            {
                await _apiService.UnassignDeviceAsync(SettingsService.DeviceID);
                SettingsService.HasUserDevices = false;
                SettingsService.UnassignButtonClicked = true;
                AnyDevices = SettingsService.HasUserDevices;
                SettingsService.DrivesTabPath = "//Tabs/Drives";

                // The device is disconnected after the settings already record that it is no
                // longer assigned.
                await DeviceManager.DisconnectAsync();
            }
            catch (TokenExpiredException e1)
            {
                await DataManager!.HandleGeneralErrorsAsync(e1);
            }
        }

        /// <summary>
        /// Runs when the user confirms the logout popup. The device is disconnected before the
        /// profile, remember-me flag and stored data are cleared, then the absolute "//Login" route
        /// replaces the current shell navigation.
        /// </summary>
        private async void OnLogoutButtonClicked(object sender, EventArgs e)
        {
            await DeviceManager.DisconnectAsync();

            SettingsService.UserProfile = new UserProfile();
            SettingsService.IsRememberMe = false;
            await DataManager!.ClearAllDataAsync();

            await Shell.Current.GoToAsync("//Login");
        }

        public void Init(IDictionary<string, object> navigationParameters)
        {
        }

        public void Refresh(IDictionary<string, object> navigationParameters)
        {
        }

        /// <summary>
        /// Each handler is removed before it is added, so appearing several times never attaches
        /// the same popup handler twice; removing a handler that is not attached does nothing.
        /// </summary>
        public async void OnAppearing()
        {
            DataManager.InternetStateChanged += OnInternetStateChanged;
            LogOutNegPopupHelper.PrimaryButtonClicked -= OnLogoutButtonClicked;
            UnassignNegPopupHelper.PrimaryButtonClicked -= OnUnassignButtonClicked;
            LogOutNegPopupHelper.PrimaryButtonClicked += OnLogoutButtonClicked;
            UnassignNegPopupHelper.PrimaryButtonClicked += OnUnassignButtonClicked;
            // Profile fields are read again on every appearance, so settings written while the
            // page was hidden are shown.
            AnyDevices = SettingsService.HasUserDevices;
            UserName = SettingsService.UserProfile.Name;
            Email = SettingsService.UserProfile.Email;
            // Online loading runs in order: balance, then orders, then device status.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                IsInternetConnectionOff = false;
                Balance = await _shopManager.GetMyBalanceAsync();
                await GetMyOrders();
                await CheckDeviceStatusAsync();
            }
            else
                IsInternetConnectionOff = true;
        }

        /// <summary>
        /// Repeats the online branch of OnAppearing when the connection returns; a lost connection
        /// only sets the offline flag.
        /// </summary>
        private async void OnInternetStateChanged(bool isConnected)
        {
            if (!isConnected)
            {
                IsInternetConnectionOff = true;
                return; 
            }

            IsInternetConnectionOff = false;
            
            Balance = await _shopManager.GetMyBalanceAsync();
            await GetMyOrders();
            await CheckDeviceStatusAsync();
        }

        /// <summary>
        /// Without a device ID there is nothing to query, and the existing unassign values are
        /// kept.
        /// </summary>
        private async Task CheckDeviceStatusAsync()
        {
            if (string.IsNullOrWhiteSpace(SettingsService.DeviceID))
            {
                return;
            }

            try
            {
                var response = await _apiService.GetUnassignDeviceStatusAsync(SettingsService.DeviceID);

                // A null response or null Data leaves the previous strings and flag unchanged.
                if (response != null && response.Data != null)
                {
                    UnassignedString = string.Format(AppResources.UnassignDevice_Desc,
                        IsoDurationHelper.FormatIsoDuration(response.Data.Cooldown));

                    UnassignedShortString = IsoDurationHelper.FormatIsoDuration(response.Data.AvailableIn);

                    // AvailableIn is an ISO 8601 duration. For example, "PT1H30M" parses to 5400
                    // seconds and disables unassigning, while "PT0S" parses to 0 and enables it. A
                    // malformed value throws and falls into the general catch below.
                    var time = XmlConvert.ToTimeSpan(response.Data.AvailableIn);
                    IsUnassignDeviceDisabled = time.TotalSeconds > 0;
                }
            }
            catch (TokenExpiredException e1)
            {
                await DataManager!.HandleGeneralErrorsAsync(e1);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Any failure other than token expiry is written to the console and sets
                // AnyDevices to false.
                AnyDevices = false;
            }
        }

        /// <summary>
        /// Mirrors OnAppearing, so connection changes and popup confirmations are ignored while the
        /// page is not visible.
        /// </summary>
        public void OnDisappearing()
        {
            DataManager.InternetStateChanged -= OnInternetStateChanged;
            LogOutNegPopupHelper.PrimaryButtonClicked -= OnLogoutButtonClicked;
            UnassignNegPopupHelper.PrimaryButtonClicked -= OnUnassignButtonClicked;
        }

        public void OnFirstAppearing()
        {
        }

        /// <summary>
        /// The subscription count comes from local storage and leaves out expired ones. For
        /// example, 3 stored subscriptions with 1 expired give "2". When HasAny reports none, the
        /// count is null rather than "0". It is set before the orders request, so it updates even
        /// if that request fails.
        /// </summary>
        private async Task GetMyOrders()
        {
            SubscriptionsCount = _manager.GetUserSubscriptions().HasAny()
                ? _manager.GetUserSubscriptions().Where(i => i.Status != (int)SubscriptionStatus.Expired).Count()
                    .ToString()
                : null;
            try
            {
                var orders = await _shopManager.GetMyOrders();

                // The orders count follows the same rule: a string count, or null when HasAny
                // reports none.
                OrdersCount = orders.HasAny() ? orders.Count().ToString() : null;
            }
            catch (Exception e)
            {
                await DataManager!.HandleGeneralErrorsAsync(e);
            }
        }


        /// <summary>
        /// When unassigning is blocked, the status is fetched again so the unavailable popup shows
        /// the current remaining time. Otherwise it shows the confirmation popup, whose confirm
        /// button runs OnUnassignButtonClicked.
        /// </summary>
        [RelayCommand]
        private async Task UnassignDevice()
        {
            if (string.IsNullOrWhiteSpace(SettingsService.DeviceID)) return;

            if (IsUnassignDeviceDisabled)
            {
                try
                {
                    var response = await _apiService.GetUnassignDeviceStatusAsync(SettingsService.DeviceID);
                    UnassignedShortString = IsoDurationHelper.FormatIsoDuration(response.Data.AvailableIn);
                    UnassignUnavailableNegPopupHelper.ShowPopup();
                }
                catch (TokenExpiredException e1)
                {
                    await DataManager!.HandleGeneralErrorsAsync(e1);
                }
            }
            else
            {
                UnassignNegPopupHelper.ShowPopup();
            }
        }

        [RelayCommand]
        private async Task BuyQuants()
        {
            // The parameter is passed as the NavParams.BuyQuants key with a null value, together
            // with the switch to the Shop tab.
            Dictionary<string, object>? data = new Dictionary<string, object>
            {
                { NavParams.BuyQuants, null }
            };
            await SwitchTab(TabItemEnum.Shop, data);
        }

        [RelayCommand]
        private async Task ChangePass()
        {
            await NavigationService.NavigateAsync<EditPasswordPage>();
        }

        [RelayCommand]
        private async Task OpenPersonal()
        {
            await NavigationService.NavigateAsync<PersonalPage>();
        }

        [RelayCommand]
        private async Task OpenLanguage()
        {
            await NavigationService.NavigateAsync<LanguagePage>();
        }

        [RelayCommand]
        private async Task OpenMySubs()
        {
            await NavigationService.NavigateAsync<MySubscriptionsPage>();
        }

        [RelayCommand]
        private async Task OpenMyOrders()
        {
            await NavigationService.NavigateAsync<MyOrdersPage>();
        }

        [RelayCommand]
        private async Task OpenContactUs()
        {
            await BrowserHelper.OpenUrlAsync(Constants.Constants.ContactUsURL);
        }

        [RelayCommand]
        private async Task OpenPrivacyPolicy()
        {
            await BrowserHelper.OpenUrlAsync(Constants.Constants.TermsAndConditionsURL);
        }

        /// <summary>
        /// Only shows the confirmation popup; OnLogoutButtonClicked does the actual logout.
        /// </summary>
        [RelayCommand]
        private async Task Logout()
        {
            LogOutNegPopupHelper.ShowPopup();
        }

        [RelayCommand]
        private async Task DeleteAccount()
        {
            await BrowserHelper.OpenUrlAsync(Constants.Constants.DeleteAccountURL);
        }

        /// <summary>
        /// Records this page as the navigation target before LogUserActions runs.
        /// </summary>
        public void OnNavigatedTo(IDictionary<string, object?> navigationParameters)
        {
            SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.AccountPage;

            LogManager.LogUserActions();
        }

        /// <summary>
        /// Records only the page being left; no log call is made here.
        /// </summary>
        public void OnNavigatedFrom(IDictionary<string, object?> navigationParameters)
        {
            SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.AccountPage;
        }

        public void OnNavigatingFrom(IDictionary<string, object?> navigationParameters)
        {
        }
    }
}
