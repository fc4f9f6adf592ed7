/*
 * View model for a page showing one drive. Init receives a DriveModel through navigation
 * parameters, shows its version text, hands its configuration to the data manager and builds a
 * sorted brand list. OnAppearing attaches popup, device-error and shell-navigation handlers, and
 * OnDisappearing detaches them, so they fire only while the page is visible. Back navigation is
 * intercepted: unless IsDeviceReconnectedPopupShowed is set, a pop is cancelled and a confirmation
 * popup appears, whose button leaves with a disconnect parameter. After a firmware update, the new
 * version is registered and the device configuration is fetched again to refresh CurrentDevice.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.API;
using ObmeLia.API.Responses;
using ObmeLia.ApplicationResources;
using ObmeLia.Constants;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views;
using ObmeLia.Views.Drives;
using System.Collections.ObjectModel;
using System.Text.Json;

using static Microsoft.Maui.ApplicationModel.Permissions;

namespace ObmeLia.ViewModels.Drives
{
    [TabParent(TabItemEnum.Drives)]
    public partial class DriveInformationViewModel : BaseViewModel, IInitializable, INavigatedAware, IPageLifecycleAware
    {
        private readonly IShopManager _shopManager;
        private readonly IApiService _apiService;
        private readonly IDataManager _dataManager;
        private readonly IDeviceManager _deviceManager;
        private readonly ILogManager _logManager;

        /// <summary>
        /// Popup shown when a back navigation is intercepted; its primary button confirms leaving
        /// and disconnecting.
        /// </summary>
        public PopupHelper NegativePopupHelper { get; }
        /// <summary>
        /// Popup shown on device disconnection outside an update; its primary button and its hide
        /// request both send the user to the Drives tab.
        /// </summary>
        public PopupHelper ConnectionLostNegPopupHelper { get; set; }

        [ObservableProperty]
        private bool _isDebugDowngradeVisible;

        [ObservableProperty]
        private string _versionString;

        [ObservableProperty]
        private DriveModel _currentDevice;

        [ObservableProperty]
        private ObservableCollection<Brand> _carBrands;

        [ObservableProperty]
        private string _pageState;

        [ObservableProperty]
        private bool _isDEBUGFlexUpdated;

        [ObservableProperty]
        private string _negativePopupDescription;

        [ObservableProperty]
        private string _negativePopupButton;

        [ObservableProperty]
        private string _negativePopupTitle;

        [ObservableProperty]
        private string _negativePopupImage;
        public DriveInformationViewModel(INavigationService navigationService, IFakeDataService fakeDataService) : base(navigationService)
        {
            // PageState is a plain string, switched to "Loading" once the user confirms leaving.
            PageState = "Idle";
            _shopManager = IoCProvider.Resolve<IShopManager>();
            _apiService = IoCProvider.Resolve<IApiService>();
            _dataManager = IoCProvider.Resolve<IDataManager>();
            _deviceManager = IoCProvider.Resolve<IDeviceManager>();
            _logManager = IoCProvider.Resolve<ILogManager>();
            NegativePopupHelper = new PopupHelper();
            ConnectionLostNegPopupHelper = new PopupHelper();
            // Read once at construction, so later changes to the setting are not reflected here.
            IsDEBUGFlexUpdated = SettingsService.IsFlexTestUpdate;
        }
        private void Shell_Navigating(object sender, ShellNavigatingEventArgs e)
        {
            // Only pop and pop-to-root are guarded; pushes and other navigation sources pass
            // through untouched.
            if (e.Source == ShellNavigationSource.Pop || e.Source == ShellNavigationSource.PopToRoot)
            {
                // The flag is set just before this view model's own NavigateBackAsync calls, so
                // those pops are not cancelled here; any other pop is blocked and replaced by the
                // confirmation popup.
                if (!IsDeviceReconnectedPopupShowed)
                {
                    e.Cancel();
                    NegativePopupHelper.ShowPopup();
                }
            }
        }

        public async void Init(IDictionary<string, object> navigationParameters)
        {
            // A missing key or a value that is not a DriveModel leaves the page state unchanged.
            if (navigationParameters is not null && navigationParameters.TryGetValue(NavParams.DriveInformation, out var data))
            {
                if (data is DriveModel model)
                {
                    IsLoading = false;
                    CurrentDevice = model;
                    // For example, version "1.2" with an update available is formatted into the
                    // AppResources.UpdateAvailable text; otherwise "1.2" is shown as is.
                    VersionString = CurrentDevice.IsUpdateAvailable
                    ? string.Format(AppResources.UpdateAvailable, CurrentDevice.Version)
                    : CurrentDevice.Version;
                    await LoadDriveDetailsAsync(model.ConfigurationModel);
                }
            }
        }

        public async Task LoadDriveDetailsAsync(ConfigurationModel configuration)
        {
            // The configuration must be set first, because the brand list below is read from the
            // data manager afterwards.
            _dataManager.SetConfiguration(configuration);
            // Ordinal case-insensitive sorting puts "audi" before "BMW", whereas an ordinal
            // case-sensitive comparison would place uppercase names first.
            CarBrands = _dataManager.Brands.Brands.OrderBy(brand => brand.Name, StringComparer.OrdinalIgnoreCase).ToObservableCollection();
        }

        public void Refresh(IDictionary<string, object> navigationParameters)
        {
            
        }
        public async void OnNavigatedTo(IDictionary<string, object> navigationParameters)
        {
            SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.DriveInformationPage;
            LogManager.LogUserActions();
            // Reset on every arrival so the back-navigation guard is active again after a previous
            // exit attempt.
            IsDeviceReconnectedPopupShowed = false;
            // Routines are refreshed only with internet access; without it the step is skipped
            // silently.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await _dataManager.GetFreshAllRoutinesAsync();
            }
            if (navigationParameters is not null && navigationParameters.TryGetValue(NavParams.FirmwareUpdateBack, out var data))
            {
                // This branch relies on CurrentDevice having been set by Init earlier; a
                // non-string value yields a null version.
                var version = data as string;
                CurrentDevice.IsUpdateAvailable = false;
                CurrentDevice.Version = version;
                VersionString = version;
                // Registration runs before the configuration fetch, and both use the device Id
                // from the current configuration, which GetConfiguration then replaces.
                await RegisterAsync(CurrentDevice.ConfigurationModel.Device.Id, version);
                // Passing the work-firmware type makes GetConfiguration set IsWorkFWState to true.
                await GetConfiguration(CurrentDevice.ConfigurationModel.Device.Id, version, RootAppNamespace.FWType_e.FwtWorkFw);
            }
            if (navigationParameters is not null && navigationParameters.TryGetValue(NavParams.FirmwareUpdateErrorBack, out var errordata))
            {
                if (errordata is string version)
                {

                }
            }
            if (navigationParameters is not null && navigationParameters.TryGetValue(NavParams.PDFViewerBack, out _))
            {
            }
        }

        public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
        {
            SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.DriveInformationPage;
        }

        public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
        {
            
        }

        public async void OnAppearing()
        {
            // Every subscription here has a matching removal in OnDisappearing; appearing twice
            // without disappearing would attach each handler twice.
            NegativePopupHelper.PrimaryButtonClicked += OnNegativePrimaryButtonClicked;
            ConnectionLostNegPopupHelper.PrimaryButtonClicked += ConnectionLostNegPopupHelper_PrimaryButtonClicked;
            // The same handler serves both events, so merely dismissing the connection-lost popup
            // also navigates to the Drives tab.
            ConnectionLostNegPopupHelper.HidePopupRequested += ConnectionLostNegPopupHelper_PrimaryButtonClicked;
            _deviceManager.OnDeviceErrorOccurred += HandleDeviceError;
            Shell.Current.Navigating += Shell_Navigating;
        }
        public async void OnDisappearing()
        {
            NegativePopupHelper.PrimaryButtonClicked -= OnNegativePrimaryButtonClicked;
            ConnectionLostNegPopupHelper.PrimaryButtonClicked -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;
            ConnectionLostNegPopupHelper.HidePopupRequested -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;
            _deviceManager.OnDeviceErrorOccurred -= HandleDeviceError;
            Shell.Current.Navigating -= Shell_Navigating;
        }

        public void OnFirstAppearing()
        {
            
        }
        private async void ConnectionLostNegPopupHelper_PrimaryButtonClicked(object? sender, EventArgs e)
        {
            var data = new Dictionary<string, object>
            {
                { NavParams.RoutineDetailsErrorBack, string.Empty }
            };
            // The stored tab path matches the route navigated to next.
            SettingsService.DrivesTabPath = "//Tabs/Drives";
            await NavigationService.NavigateToRouteAsync("//Tabs/Drives", data, true);
        }

        public override void ShowDeviceDisconnectedPopup()
        {
            base.ShowDeviceDisconnectedPopup();
            // The base behaviour always runs; only the connection-lost popup is suppressed while a
            // firmware update is in progress.
            if (!SettingsService.IsUpdating)
            {
                ConnectionLostNegPopupHelper.ShowPopup();
            }
        }
        private async Task RegisterAsync(string deviceId, string fwVersion)
        {
            try
            {
                // The device id is trimmed and the version passed as received; failures go to the
                // general error handler and are not rethrown, so the configuration fetch still
                // follows.
                await _apiService.RegisterDeviceAsync(deviceId.Trim(), fwVersion);
            }
            catch (Exception ex)
            {
                await DataManager.HandleGeneralErrorsAsync(ex);
            }
        }
        private async Task GetConfiguration(string id, string fwVersion, RootAppNamespace.FWType_e type)
        {
            try
            {
                var data = await _apiService.GetDeviceConfigurationAsync(id);
                // A failed response or null data changes nothing and shows no error.
                if (data.IsSuccess)
                {
                    if (data.Data is not null)
                    {
                        _logManager.LogMinimal($"Configuration for device {id} received successfully.");
                        var response = data.Data;
                        _logManager.LogMinimal($"Device {id} configuration received successfully.");
                        // The configuration is stored on the device and in the data manager before
                        // the compatibility check, so even an incompatible configuration replaces
                        // the old one.
                        CurrentDevice.ConfigurationModel = response.Configuration;
                        _dataManager.SetConfiguration(response.Configuration);
                        // A null or empty version keeps the version already on CurrentDevice.
                        if (!string.IsNullOrEmpty(fwVersion))
                        {
                            CurrentDevice.Version = fwVersion;
                        }
                        var appVersion = AppInfo.VersionString;
                        var deviceVersion = response.Configuration.Device.FirmwareMinAppVersion;
                        // Compares the firmware's minimum required app version with the running
                        // app's version.
                        var isCompatible = VersionHelper.IsAppVersionCompatible(deviceVersion, appVersion);
                        if (!isCompatible)
                        {
                            // Setting the flag first keeps Shell_Navigating from cancelling the
                            // back navigation that follows.
                            IsDeviceReconnectedPopupShowed = true;
                            var backdata = new Dictionary<string, object>
                            {
                                { NavParams.DisconnectOldApp, null }
                            };
                            await NavigationService.NavigateBackAsync(backdata, true);
                            return;
                        }
                        // The remaining device fields are updated only when the firmware accepts
                        // this app version.
                        CurrentDevice.Model = response.Configuration.Device.ModelName;
                        CurrentDevice.ModelId = response.Configuration.Device.ModelId;
                        CurrentDevice.IconAsBase64 = response.Configuration.Device.ModelIcon;
                        CurrentDevice.LastKnownVersion = response.Configuration.Device.FirmwareVersion;
                        CurrentDevice.NewerFirmware = response.NewerFirmware;
                        CurrentDevice.NewerFirmwareDescription = response.NewerFirmwareDescription;
                        CurrentDevice.IsWorkFWState = type == RootAppNamespace.FWType_e.FwtWorkFw;
                        CurrentDevice.IsConnected = true;
                        // Taken from the server, so this may set IsUpdateAvailable back to true
                        // after OnNavigatedTo cleared it.
                        CurrentDevice.IsUpdateAvailable = response.UpdateAvailable;
                        SettingsService.HasUserDevices = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged with the device id and then passed to the shared handler;
                // nothing is rethrown.
                _logManager.LogError($"Error in GetConfiguration for device {id}: {ex.Message}", ex);
                await DataManager.HandleGeneralErrorsAsync(ex);
            }
        }
        /// <summary>
        /// The RelayCommand attribute generates a bindable command for each such method.
        /// </summary>
        [RelayCommand]
        private async Task SendLog()
        {
            await LogManager.ShareLogAsync();
        }

        private async void HandleDeviceError(Exception ex)
        {
        }
        private async void OnNegativePrimaryButtonClicked(object sender, EventArgs e)
        {
            // The loading state is shown and the guard flag is set before navigating back, so
            // Shell_Navigating lets this pop through.
            IsLoading = true;
            PageState = "Loading";
            IsDeviceReconnectedPopupShowed = true;
            var data = new Dictionary<string, object>
            {
                { NavParams.Disconnect, null }
            };
            await NavigationService.NavigateBackAsync(data, true);
        }

        private async void OnNegUpdatePopupButtonClicked(object sender, EventArgs e)
        {
            // Sends the same Disconnect parameter as the confirmation handler, without changing
            // the loading state or the guard flag.
            var data = new Dictionary<string, object>
            {
                { NavParams.Disconnect, null }
            };
            await NavigationService.NavigateBackAsync(data, true);
        }

        [RelayCommand]
        private async Task OpenDrivesPage()
        {
            // This pop still passes through Shell_Navigating, so while the guard flag is false it
            // shows the confirmation popup instead of leaving.
            await NavigationService.NavigateBackAsync();
        }

        [RelayCommand]
        private async Task OpenSearchPage()
        {
            await NavigationService.NavigateAsync<SearchPartNumberPage>();
        }

        [RelayCommand]
        private async Task OpenBrandDetails(Brand brand)
        {
            // The tapped brand is passed on unchanged for the model details page.
            var data = new Dictionary<string, object>
            {
                { NavParams.CarModelDetails, brand }
            };
            await NavigationService.NavigateAsync<CarModelDetailsPage>(data, true);
        }

        [RelayCommand]
        private async Task UpdateFirmware()
        {
            // The CurrentDevice instance itself is passed; the firmware page returns through the
            // FirmwareUpdateBack parameter handled in OnNavigatedTo.
            var data = new Dictionary<string, object>
            {
                { NavParams.FirmwareUpdate, CurrentDevice }
            };
            await NavigationService.NavigateAsync<FirmwareUpdatePage>(data, true);
        }

        [RelayCommand]
        private async Task ShowManual(object model)
        {
            // For any argument that is neither part type, id stays empty and navigation still
            // happens.
            string id = string.Empty;
            if (model is PartServerModel partModel)
            {
                id = partModel.Id;
            }
            else if (model is PartServerNumber partNumber)
            {
                id = partNumber.PartModelId;
            }
            // The part id is inserted into the PartModelPDFURL format string, and the PDF page
            // receives the resulting URL.
            var url = string.Format(Constants.Constants.PartModelPDFURL, id);
            var data = new Dictionary<string, object>
            {
                { NavParams.PdfView, url }
            };
            await NavigationService.NavigateAsync<PDFViewPage>(data, true);
        }

        [RelayCommand]
        private async Task OpenDriveInfo()
        {
            // The current device object is passed to the details page.
            var data = new Dictionary<string, object>
            {
                { NavParams.DriveDetails, CurrentDevice }
            };
            await NavigationService.NavigateAsync<DriveDetailsPage>(data, true);
        }
    }
}
