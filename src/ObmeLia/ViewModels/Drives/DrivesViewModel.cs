/*
 * Runs the drives tab: it scans for Bluetooth drives, merges the scan with the drives stored in
 * Realm into new, ready-to-work and inactive lists, and carries out the connect flow. A connection
 * goes through Connect, then GetInfo, which subscribes to the device manager's info and error
 * events, then DeviceManagerOnGetInfoDataReceived. That handler registers the drive with the API
 * through RegisterAsync and then loads its configuration through GetConfiguration. Each step
 * reports its result through the State property and one of several PopupHelper instances. The
 * button and hide events of those popups lead back into scanning, into navigation to the drive or
 * firmware pages, or into the app store. Bluetooth, internet and popup handlers are attached in
 * OnNavigatedTo and OnAppearing and detached in OnNavigatedFrom and OnDisappearing, so events only
 * arrive between those lifecycle calls.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Timers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using Plugin.BLE;
using ObmeLia.API;
using ObmeLia.API.Responses;
using ObmeLia.API.Responses.Errors;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.Views.Drives;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.ApplicationModel;
using Plugin.BLE.Abstractions.Contracts;
using ObmeLia.API.Exceptions;
using ObmeLia.Models.RealmModels;
using ObmeLia.Services.PhoneAction;
using ObmeLia.ViewModels.Base;
using Realms;
using MyDeviceState = ObmeLia.Enums.MyDeviceState;
using Realm = Realms.Realm;
using ObmeLia.ApplicationResources;
using ObmeLia.Constants;
namespace ObmeLia.ViewModels.Drives;

[TabParent(TabItemEnum.Drives)]
public partial class DrivesViewModel : BasePermissionsViewModel, IInitializable, INavigatedAware, IPageLifecycleAware
{
    // Properties (with using ObservableProperty attribute for binding with UI and update it)
    [ObservableProperty]
    private DriveModel _currentDevice;
    [ObservableProperty] private bool _isFullConnectionDebugFlowEnabled = true;
    [ObservableProperty]
    private string _alreadyAssigned;
    [ObservableProperty]
    private string _alreadyAssignedTitle;
    /// <summary>
    /// Chooses which view the page shows: Searching while scanning, ConnectionView during a
    /// connection attempt, DevicesList or NoDevices after a scan depending on whether any list has
    /// entries, and BluetoothDisabled when Bluetooth is off.
    /// </summary>
    [ObservableProperty]
    private MyDeviceState _state;
    /// <summary>
    /// Drives seen in the latest scan whose Id matches no stored drive; ShowDevices replaces this
    /// collection instance on every scan instead of editing it.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<DriveModel> _newDrives;
    /// <summary>
    /// Stored drives whose Id was also found in the latest scan; reconnect and retry flows look up
    /// their target drive only in this list.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<DriveModel> _readyToWorkDrives;
    /// <summary>
    /// Stored drives missing from the latest scan; Forget removes entries from this list only.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<DriveModel> _inactiveDrives;
    [ObservableProperty]
    private string _positivePopupDescription;
    /// <summary>
    /// Shared body text for every negative popup; whichever flow runs last overwrites it before
    /// calling ShowPopup.
    /// </summary>
    [ObservableProperty]
    private string _negativePopupDescription;
    /// <summary>
    /// Besides being the button label, this value is compared in OnNegUpdatePopupButtonClicked to
    /// choose between opening the store, doing nothing, or opening the firmware update page, so it
    /// must be set together with the description.
    /// </summary>
    [ObservableProperty]
    private string _negativePopupButton;
    [ObservableProperty]
    private string _negativePopupTitle;
    [ObservableProperty]
    private string _negativePopupImage;
    /// <summary>
    /// Shown after a configuration loads successfully; both its button and its hide request open
    /// the drive information page.
    /// </summary>
    public PopupHelper PositivePopupHelper { get; }
    public PopupHelper PopupHelper { get; }
    /// <summary>
    /// Carries the firmware-update, device-not-found and outdated-app messages; what its button
    /// does depends on NegativePopupButton.
    /// </summary>
    public PopupHelper NegUpdatePopupHelper { get; set; }
    /// <summary>
    /// Connection failure popup; its button rescans and retries the current drive, while hiding it
    /// only rescans.
    /// </summary>
    public PopupHelper NegConnectFailedPopupHelper { get; set; }
    public PopupHelper NegAlreadyConnectedPopupHelper { get; set; }

    /// <summary>
    /// Created fresh for each Connect call and disposed and set to null in its finally block;
    /// CancelConnection cancels it only while it is non-null.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    private readonly IBluetoothLE _ble;
    private readonly IDeviceManager _deviceManager;
    private readonly IApiService _apiService;
    /// <summary>
    /// Device UID reported by the drive's info packet rather than the Bluetooth Id; it is the key
    /// for API registration, configuration and SettingsService.DeviceID.
    /// </summary>
    private string _currentConnectedDeviceId;
    /// <summary>
    /// Set when the API throws DeviceNotFoundException and reset at the start of every
    /// RegisterAsync call, so it reflects only the last registration.
    /// </summary>
    private bool _isDeviceNotFound;
    private readonly ILogManager _logManager;
    /// <summary>
    /// Firmware type from the last info packet; OnNegUpdatePopupButtonClicked uses it to set
    /// IsWorkFWState before opening the update page.
    /// </summary>
    private RootAppNamespace.FWType_e _currentFirmwareType;
    /// <summary>
    /// Firmware details taken from a FirmWareDeviceException; when present they supply the newer
    /// firmware and its description shown on the update page.
    /// </summary>
    private FWErrorResponse _errorUpdateInfo;
    /// <summary>
    /// True when either Flexray ready flag was false in a work-firmware info packet;
    /// GetConfiguration shows the update popup for it and then resets it to false.
    /// </summary>
    private bool _isUpdateBroken;

    protected IStorageManager _storageManager;

    public DrivesViewModel(IPhoneActionService phoneActionService, INavigationService navigationService) : base(phoneActionService, navigationService)
    {
        // Default title and image for negative popups; ShowAppOldVersionAsync replaces them, and
        // they are restored only when the UpdateNow button is pressed.
        NegativePopupTitle = AppResources.OhNo;
        NegativePopupImage = "connect_failed.png";
        // Bluetooth adapter from Plugin.BLE, used to check IsOn and State before any scan.
        _ble = CrossBluetoothLE.Current;
        _deviceManager = IoCProvider.Resolve<IDeviceManager>();
        _apiService = IoCProvider.Resolve<IApiService>();
        _storageManager = IoCProvider.Resolve<IStorageManager>();
        _logManager = IoCProvider.Resolve<ILogManager>();
        PopupHelper = new PopupHelper();
        PositivePopupHelper = new PopupHelper();
        NegConnectFailedPopupHelper = new PopupHelper();
        NegAlreadyConnectedPopupHelper = new PopupHelper();
        NegUpdatePopupHelper = new PopupHelper();
    }

    // Email us button logic
    [RelayCommand]
    private async Task SendLog() => await LogManager.ShareLogAsync();

    /// <summary>
    /// Acts only when connectivity returns, re-initialising data and rescanning; a false value does
    /// nothing here.
    /// </summary>
    public override async Task DoLogicWhenInternetConnectionChanges(bool isConnected)
    {
        if (isConnected)
        {
            State = MyDeviceState.Searching;
            await DataManager.InitializeAsync();
            await ShowDevices();
        }
    }

    /// <summary>
    /// Handler attached in OnAppearing; unlike DoLogicWhenInternetConnectionChanges it also
    /// maintains the offline flag and checks Bluetooth before rescanning.
    /// </summary>
    private async void OnInternetStateChanged(bool isConnected)
    {
        if (!isConnected)
        {
            IsInternetConnectionOff = true;
            return;
        }

        IsInternetConnectionOff = false;
        // With Bluetooth off no scan can run, so the Bluetooth-disabled view is shown instead.
        if (_ble.IsOn)
        {
            State = MyDeviceState.Searching;
            await DataManager.InitializeAsync();
            await ShowDevices();
        }
        else
        {
            State = MyDeviceState.BluetoothDisabled;
        }
    }

    // Logic that is called when the page is opened and which is owned by the IInitializable interface
    [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
    public async void Init(IDictionary<string, object> navigationParameters) 
    {
        // Drops any connection left over from an earlier visit before the page fills its lists.
        await _deviceManager.DisconnectAsync();
        bool hasConnection = DataManager.IsInternetAvailable();
        // When offline, State is left unchanged and only the offline flag is set; scanning starts
        // later from the internet handlers.
        if (!hasConnection)
        {
            IsInternetConnectionOff = true;
            return;
        }
        if (_ble.IsOn)
        {
            await ShowDevices();
        }
        else
        {
            State = MyDeviceState.BluetoothDisabled;
        }
    }
    /// <summary>
    /// Left empty; re-entry is handled in OnNavigatedTo and OnAppearing.
    /// </summary>
    public void Refresh(IDictionary<string, object> navigationParameters)
    {
    }

    // Attached to the IPageLifecycleAware and executed every time the page is opened
    public async void OnAppearing()
    {
        // Subscribed here and removed in OnDisappearing, so connectivity changes reach this view
        // model only while the page is visible.
        DataManager.InternetStateChanged += OnInternetStateChanged;
        if (DataManager.IsInternetAvailable())
        {
            // Refreshes the allowed routines through the API each time the page appears while
            // online.
            await _apiService.GetUserAllowedRoutinesAsync();
        }
        PopupHelper.ShowPopup();
        // Flag set outside this class after a drive is unassigned; it is cleared before
        // rescanning, so one unassign triggers one rescan.
        if (SettingsService.UnassignButtonClicked)
        {
            SettingsService.UnassignButtonClicked = false;
            await ShowDevices();
        }
    }

    // Attached to the IPageLifecycleAware and executed every time the page is closed
    public void OnDisappearing()
    {
        DataManager.InternetStateChanged -= OnInternetStateChanged;
        // Logic is executed when page is closed but also when going off the Devices route (tab) 
        _deviceManager.BluetoothStateChanged -= DeviceManagerOnBluetoothStateChanged;
        // Both events of the positive popup were wired to the same handler, so both subscriptions
        // are removed.
        PositivePopupHelper.PrimaryButtonClicked -= OnPositivePrimaryButtonClicked;
        PositivePopupHelper.HidePopupRequested -= OnPositivePrimaryButtonClicked;
        NegConnectFailedPopupHelper.PrimaryButtonClicked -= OnNegativePrimaryButtonClicked;
        NegConnectFailedPopupHelper.HidePopupRequested -= OnNegativeHidePopupRequested;
        NegUpdatePopupHelper.PrimaryButtonClicked -= OnNegUpdatePopupButtonClicked;
        NegUpdatePopupHelper.HidePopupRequested -= OnNegUpdatePopupHidePopupRequested;
        _deviceManager.OnDeviceErrorOccurred -= HandleDeviceError;
        _deviceManager.GetInfoDataReceived -= DeviceManagerOnGetInfoDataReceived;
    }


    /// <summary>
    /// Closing the connection-failed popup leads back to a fresh scan.
    /// </summary>
    private async void OnNegativeHidePopupRequested(object? sender, EventArgs e)
    {
        await ShowDevices();
    }

    public void OnFirstAppearing()
    {

    }

    // Get the available devices list and sort them into new, ready to work and inactive drives
    private async Task ShowDevices()
    {
        // Refreshes permission and Bluetooth status first; without proper BLE access the page
        // shows NoDevices and no scan runs.
        await RefreshLocationAndBluetoothStatus(true);
        if (!IsBleProperAccess)
        {
            State = MyDeviceState.NoDevices;
            return;
        }

        State = MyDeviceState.Searching;
        
        // Order is important
        List<DriveModel>? knownDevices = new();
        // Stored drives are read from Realm on the main thread and replace the empty list assigned
        // above.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Read from storage (from Realm)
            knownDevices = DeviceHelper.GetKnownDevicesFromManager(_storageManager);
        });

        // Discover
        var scannedDevices = await _deviceManager.GetAvailableDevices();
        // Known drives start as not connected; GetConfiguration sets IsConnected to true only
        // after a successful connect.
        foreach (DriveModel dev in knownDevices)  dev.IsConnected = false;

        // Prepare Lists
        var newDevices = scannedDevices.Where(d => knownDevices.All(k => k.Id != d.Id)).Select(d => { d.State = DeviceStatusState.New; return d; }).ToList();
        // Each drive is sorted by comparing Ids between the scan and storage, and its State is set
        // as a side effect inside Select. Example: stored A and B with scanned B and C gives New =
        // C, ReadyToWork = B, Inactive = A. ReadyToWork holds the stored instances, not the
        // scanned ones.
        var knownActiveDevices = knownDevices.Where(d => scannedDevices.Any(s => s.Id == d.Id)).Select(d => { d.State = DeviceStatusState.ReadyToWork; return d; }).ToList();
        var inactiveDevices = knownDevices.Where(d => scannedDevices.All(s => s.Id != d.Id)).Select(d => { d.State = DeviceStatusState.Inactive; return d; }).ToList();

        // Assign ObservedCollections
        NewDrives = new ObservableCollection<DriveModel>(newDevices);
        // Assigning new collection instances raises property-changed for the bindings; Forget
        // later edits InactiveDrives in place.
        ReadyToWorkDrives = new ObservableCollection<DriveModel>(knownActiveDevices);
        InactiveDrives = new ObservableCollection<DriveModel>(inactiveDevices);

        // Set State
        State = NewDrives.Any() || ReadyToWorkDrives.Any() || InactiveDrives.Any()
            ? MyDeviceState.DevicesList
            : MyDeviceState.NoDevices;
    }

    // Positive popup button event
    private async void OnPositivePrimaryButtonClicked(object? sender, EventArgs e)
    {
        // Confirms the Bluetooth link still holds before opening the drive page; a dropped link
        // shows the connection-failed popup instead.
        if (!await _deviceManager.IsConnected())
        {
            NegativePopupDescription = string.Format(AppResources.ConnectionFailed, CurrentDevice.Name);
            NegConnectFailedPopupHelper.ShowPopup();
            return;
        }

        Dictionary<string, object> data = new() { { NavParams.DriveInformation, CurrentDevice } };
        // Stores the UID from the info packet, not the Bluetooth Id, as the current device id.
        SettingsService.DeviceID = _currentConnectedDeviceId;
        IsLoading = false;
        await NavigationService.NavigateAsync<DriveInformationPage>(data);
    }

    // Negative popup button event
    private async void OnNegativePrimaryButtonClicked(object? sender, EventArgs e)
    {
        // Rescans first, so the retry only targets a drive that is both stored and in range;
        // otherwise the failure popup is shown again after a 1.5 second pause.
        await ShowDevices();
        var dev = ReadyToWorkDrives.FirstOrDefault(i => i.Id == CurrentDevice.Id);
        if (dev != null)
        {
            await Connect(dev);
        }
        else
        {
            await Task.Delay(1500);
            NegativePopupDescription = string.Format(AppResources.ConnectionFailed, CurrentDevice.Name);
            NegConnectFailedPopupHelper.ShowPopup();
        }
    }

    // Connect button event
    [RelayCommand]
    private async Task Connect(DriveModel device)
    {
        // From here on the popups, GetInfo and GetConfiguration all work on CurrentDevice.
        CurrentDevice = device;

        // Falls back to the advertised Bluetooth name when the model has none, so the popups have
        // a name to display.
        if (string.IsNullOrWhiteSpace(CurrentDevice.Name))
        {
            if (!string.IsNullOrWhiteSpace(device.NativeDevice?.Name))
            {
                CurrentDevice.Name = device.NativeDevice.Name;
            }
        }

        State = MyDeviceState.ConnectionView;
        IsLoading = true;

        // A fresh token for each attempt; CancelConnection cancels it while this method awaits
        // ConnectAsync.
        _cancellationTokenSource = new CancellationTokenSource();

        try
        {
            // Any previous link is dropped before connecting.
            await _deviceManager.DisconnectAsync();

            bool isConnected = await _deviceManager.ConnectAsync(device.Id, _cancellationTokenSource.Token);

            if (isConnected)
            {
                _logManager.LogMinimal($"Connected to device: {device.Name} ({device.Id})");
                // Only starts the info request; registration and configuration continue in
                // DeviceManagerOnGetInfoDataReceived when the reply event fires.
                await GetInfo();
            }
            else
            {
                // A false result after the user cancelled is not treated as an error, so no popup
                // is shown.
                if (!_cancellationTokenSource.IsCancellationRequested)
                {
                    NegativePopupDescription = string.Format(AppResources.ConnectionFailed, CurrentDevice.Name);
                    NegConnectFailedPopupHelper.ShowPopup();
                }
            }
        }
        catch (TimeoutException e)
        {
            State = MyDeviceState.DevicesList;
            await DataManager.HandleGeneralErrorsAsync(e);

            await _deviceManager.DisconnectAsync();

            // The message decides the outcome: the timeout text shows its own popup, an empty
            // message triggers a rescan, and any other message only goes through the general error
            // handling.
            if (e.Message.Equals(AppResources.ConnectionTimeoutFailed))
            {
                NegativePopupDescription = AppResources.ConnectionTimeoutFailed;
                NegConnectFailedPopupHelper.ShowPopup();
            }
            else if (string.IsNullOrWhiteSpace(e.Message))
            {
                await ShowDevices();
            }
        }
        catch (Exception e)
        {
            await DataManager.HandleGeneralErrorsAsync(e);

            await _deviceManager.DisconnectAsync();

            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                NegativePopupDescription = string.Format(AppResources.ConnectionFailed, CurrentDevice.Name);
                NegConnectFailedPopupHelper.ShowPopup();
            }
        }
        finally
        {
            // Runs after every outcome: if no link remains, the connection view is replaced by the
            // list; if still connected, the view stays while the info flow continues.
            bool isConnected = await _deviceManager.IsConnected();

            if (!isConnected)
            {
                State = MyDeviceState.DevicesList;
            }

            // Setting the field to null lets CancelConnection see that no attempt is in progress.
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = null;
        }
    }

    // Refresh button event
    [RelayCommand]
    private async Task Refresh()
    {
        await ShowDevices();
    }

    /// <summary>
    /// Bluetooth turning off stops the loading indicator and shows the disabled view; turning on
    /// starts a scan. Other states are ignored.
    /// </summary>
    private async void DeviceManagerOnBluetoothStateChanged(BluetoothState state)
    {
        if (state == BluetoothState.Off)
        {
            IsLoading = false;
            State = MyDeviceState.BluetoothDisabled;
        }
        else if (state == BluetoothState.On)
        {
            await ShowDevices();
        }
    }

    /// <summary>
    /// Subscribes to both device events before sending the request, and
    /// DeviceManagerOnGetInfoDataReceived removes them again. The method awaits nothing, so it
    /// completes as soon as the request is sent.
    /// </summary>
    private async Task GetInfo()
    {
        try
        {
            _deviceManager.OnDeviceErrorOccurred += HandleDeviceError;
            _deviceManager.GetInfoDataReceived += DeviceManagerOnGetInfoDataReceived;

            _logManager.LogMinimal($"Requesting info for device: {CurrentDevice.Name} ({CurrentDevice.Id})");

            _deviceManager.GetInfo();
        }
        catch (Exception ex)
        {
            // A failure while subscribing or sending returns to the list and shows the
            // connection-failed popup.
            State = MyDeviceState.DevicesList;
            NegConnectFailedPopupHelper.ShowPopup();
            _logManager.LogError("Error in GetInfo: " + ex.Message, ex);
            Console.WriteLine("Error in GetInfo: " + ex.Message);
        }
    }

    /// <summary>
    /// Called by the device manager while the info request is pending; it always disconnects first,
    /// then shows the connection-failed popup naming CurrentDevice for any non-null error. A null
    /// error only disconnects.
    /// </summary>
    private async void HandleDeviceError(Exception ex)
    {
        await _deviceManager.DisconnectAsync();

        if (ex is TimeoutException)
        {
            NegativePopupDescription = string.Format(AppResources.ConnectionFailed, CurrentDevice.Name);
            State = MyDeviceState.DevicesList;
            NegConnectFailedPopupHelper.ShowPopup();
        }
        else if (ex != null)
        {
            NegativePopupDescription = string.Format(AppResources.ConnectionFailed, CurrentDevice.Name);
            State = MyDeviceState.DevicesList;
            NegConnectFailedPopupHelper.ShowPopup();
        }
    }

    private async void DeviceManagerOnGetInfoDataReceived(RootAppNamespace.root obj)
    {
        // The DeviceUID from the packet, rather than the Bluetooth Id, becomes the id used for
        // registration and configuration.
        string id = obj.Info.DeviceUID;
        _currentConnectedDeviceId = id;

        // Unsubscribes at once, so one request is handled once and a later device error cannot put
        // the failure popup over this flow.
        _deviceManager.GetInfoDataReceived -= DeviceManagerOnGetInfoDataReceived;
        _deviceManager.OnDeviceErrorOccurred -= HandleDeviceError;

        // Stays null for bootloader or any other firmware type, so registration sends no version
        // for them.
        object fwVersion = null;

        if (obj.FWType == RootAppNamespace.FWType_e.FwtWorkFw)
        {
            fwVersion = VersionConverter.ConvertToVersionString(obj.Info.FWVer);
            _logManager.LogMinimal($"Device {_currentConnectedDeviceId} connected with firmware version: {fwVersion} --- obj.FWType == RootAppNamespace.FWType_e.FwtWorkFw");

            _currentFirmwareType = RootAppNamespace.FWType_e.FwtWorkFw;
            // Either Flexray not being ready marks the last update as failed, and GetConfiguration
            // then shows the update popup instead of the success popup. Example: Flexray1Ready
            // true and Flexray2Ready false gives true.
            _isUpdateBroken = !obj.Info.Flexray1Ready || !obj.Info.Flexray2Ready;
            CurrentDevice.AreFlexesBroken = _isUpdateBroken;
            _logManager.LogMinimal("Flexray1Ready " + obj.Info.Flexray1Ready + " --------Flexray2Ready "+ obj.Info.Flexray2Ready);
        }
        else if (obj.FWType == RootAppNamespace.FWType_e.FwtBootloader)
        {
            // In bootloader mode the update popup is shown at once, and the flow still continues
            // to registration and configuration below.
            _logManager.LogMinimal($"Device {_currentConnectedDeviceId} connected with firmware version: {fwVersion} --- obj.FWType == RootAppNamespace.FWType_e.FwtBootloader");
            NegativePopupDescription = AppResources.RegisterFailed;
            NegativePopupButton = AppResources.UpdateFirmware;
            State = MyDeviceState.DevicesList;
            IsLoading = false;
            NegUpdatePopupHelper.ShowPopup();
            _currentFirmwareType = RootAppNamespace.FWType_e.FwtBootloader;
        }
        
        // Item1 tells whether registration succeeded, Item2 whether it failed because of the
        // firmware.
        Tuple<bool, bool> registerResult = await RegisterAsync(_currentConnectedDeviceId, fwVersion);
        if (!registerResult.Item1)
        {
            // A device unknown to the API ends the flow here with a GotIt popup, whose button then
            // does nothing.
            if (_isDeviceNotFound)
            {
                NegativePopupDescription = AppResources.RegisterFailedNotFound;
                NegativePopupButton = AppResources.GotIt;
                State = MyDeviceState.DevicesList;
                IsLoading = false;
                NegUpdatePopupHelper.ShowPopup();
                _logManager.LogMinimal("Device " + _currentConnectedDeviceId + " registration failed.");
                return;
            }

            // After a firmware rejection, registration is repeated once without a version before
            // configuration is requested.
            if (registerResult.Item2)
            {
                await RegisterAsync(_currentConnectedDeviceId, null);
            }
        }


        // Reached after a successful registration and after every failed one except
        // device-not-found.
        await GetConfiguration(_currentConnectedDeviceId, fwVersion, obj.FWType);
    }

    /// <summary>
    /// Loads the drive's configuration from the API by UID, copies model, icon and firmware data
    /// into CurrentDevice, stores it as a known drive and picks the success or update popup. An
    /// unsuccessful response or null data ends without any popup; any exception disconnects and
    /// shows the connection-failed popup.
    /// </summary>
    private async Task GetConfiguration(string id, object fwVersion, RootAppNamespace.FWType_e type)
    {
        try
        {
            UIResponse<ConfigurationResponse> data = await _apiService.GetDeviceConfigurationAsync(id);
            // API error match
            if (data.IsSuccess)
            {
                if (data.Data != null)
                {
                    _logManager.LogMinimal("Configuration for device " + id + " received successfully.");
                    // Parse API response
                    var response = data.Data;
                    _logManager.LogMinimal($"Device {id} configuration received successfully.");
                    CurrentDevice.ConfigurationModel = response.Configuration;
                    // Only a drive not stored yet gets a generated name, numbered one past the
                    // stored count. Example: with two stored drives the name becomes "Station 1:
                    // Drive 3".
                    if (DeviceHelper.GetKnownDevicesFromManager(_storageManager).All(d => d.Id != CurrentDevice.Id))
                        CurrentDevice.Name = $"Station 1: Drive {DeviceHelper.GetKnownDevicesCount(_storageManager) + 1}";
                    // The version from the info packet, when known, is used for display;
                    // LastKnownVersion below holds the server's version.
                    if (fwVersion != null) CurrentDevice.Version = fwVersion.ToString();

                    // Model update
                    CurrentDevice.Model = response.Configuration.Device.ModelName;
                    CurrentDevice.ModelId = response.Configuration.Device.ModelId;
                    CurrentDevice.IconAsBase64 = response.Configuration.Device.ModelIcon;
                    CurrentDevice.LastKnownVersion = response.Configuration.Device.FirmwareVersion;

                    // Without a newer firmware the current server version is used, so
                    // NewerFirmware is always filled here.
                    if (response.NewerFirmware == null)
                    {
                        CurrentDevice.NewerFirmware = response.Configuration.Device.FirmwareVersion;
                    }
                    else
                    {
                        CurrentDevice.NewerFirmware = response.NewerFirmware;
                        CurrentDevice.NewerFirmwareDescription = response.NewerFirmwareDescription;
                    }

                    // Check app version compatibility
                    var appVersion = AppInfo.VersionString;

                    var deviceVersion = response.Configuration.Device.FirmwareMinAppVersion;
                    // When the helper reports the app as incompatible, the flow stops before the
                    // drive is stored: ShowAppOldVersionAsync disconnects and shows the
                    // outdated-app popup.
                    bool isCompatible = VersionHelper.IsAppVersionCompatible(
                        deviceVersion,
                        appVersion
                    );
                    if (!isCompatible)
                    {
                        await ShowAppOldVersionAsync();
                        return;
                    }

                    // A missing deprecation flag counts as deprecated, which leads to the update
                    // popup.
                    bool isFirmwareDeprecated = response.Configuration.Device.IsFirmwareDeprecated ?? true;

                    CurrentDevice.IsWorkFWState = type == RootAppNamespace.FWType_e.FwtWorkFw;
                    CurrentDevice.IsConnected = true;
                    CurrentDevice.IsUpdateAvailable = response.UpdateAvailable;
                    // The drive is saved with IsConnected set to true, so a later ShowDevices
                    // lists it among the known drives.
                    DeviceHelper.AddDeviceToKnownDevices(_storageManager, CurrentDevice);

                    PositivePopupDescription = string.Format(
                        AppResources.SuccessfullyConnected,
                        CurrentDevice.Name
                    );

                    SettingsService.HasUserDevices = true;

                    // Show "Update Firmware" popup for showed cases (when deprecated or when _isUpdateBroken)
                    if (isFirmwareDeprecated || _isUpdateBroken)
                    {
                        if (_isUpdateBroken)
                        {
                            NegativePopupDescription = AppResources.LastUpdateFailed;
                            NegativePopupButton = AppResources.UpdateFirmware;
                        }

                        // When both conditions hold, the deprecated text is written last and is
                        // the one shown.
                        if (isFirmwareDeprecated)
                        {
                            NegativePopupDescription = AppResources.RegisterFailed;
                            NegativePopupButton = AppResources.UpdateFirmware;
                        }

                        State = MyDeviceState.DevicesList;
                        IsLoading = false;
                        // Cleared so the broken-update flag does not carry over to the next drive.
                        _isUpdateBroken = false;
                        NegUpdatePopupHelper.ShowPopup();
                    }
                    else
                    {
                        PositivePopupHelper.ShowPopup();
                    }
                }
            }
        }
        catch (Exception e)
        {
            _logManager.LogError("Error in GetConfiguration for device " + id + ": " + e.Message, e);

            await DataManager.HandleGeneralErrorsAsync(e);

            await _deviceManager.DisconnectAsync();
            NegativePopupDescription = string.Format(
                AppResources.ConnectionFailed,
                CurrentDevice.Name
            );
            NegConnectFailedPopupHelper.ShowPopup();
        }
    }

    /// <summary>
    /// Disconnects and turns the shared negative popup into the outdated-app variant; its UpdateNow
    /// label routes the button to the app store.
    /// </summary>
    private async Task ShowAppOldVersionAsync()
    {
        await _deviceManager.DisconnectAsync();

        NegativePopupDescription = AppResources.UpdateAppRequired;
        NegativePopupButton = AppResources.UpdateNow;
        NegativePopupTitle = AppResources.AppOutdated;
        NegativePopupImage = "update_app.png";

        NegUpdatePopupHelper.ShowPopup();
    }


    // Register drive on API
    private async Task<Tuple<bool, bool>> RegisterAsync(string deviceId, object? fwVersion)
    {
        // Reset on every call, so a not-found result from an earlier registration does not linger.
        _isDeviceNotFound = false;
        bool isGood = false;
        try
        {
            // The id is trimmed before sending; success is judged only by IsSuccess.
            UIResponse<bool> data = await _apiService.RegisterDeviceAsync(deviceId.Trim(), fwVersion);

            if (data.IsSuccess)
            {
                // Database registration is done
                isGood = true;
            }
        }
        catch (AlreadyAssignedDeviceException)
        {
            // Binding errors disconnect, show the already-connected popup and return to the list.
            await HandleDeviceBindingErrorAsync();
        }
        catch (UnassignDeviceException e)
        {
            // The exception message picks the popup title and text; any other message leaves the
            // previous text in place.
            if (e.Message == AssignDeviceMessage.UserAlreadyHasAnotherDeviceError)
            {
                AlreadyAssignedTitle = AppResources.UserAlreadyHasDevice;
                AlreadyAssigned = AppResources.AccountAlreadyHasDevice;
            }
            else if (e.Message == AssignDeviceMessage.DeviceAssignToAnotherUserError)
            {
                AlreadyAssignedTitle = AppResources.DeviceAlreadyConnected;
                AlreadyAssigned = AppResources.DeviceAlreadyConnected_Desc;
            }

            await HandleDeviceBindingErrorAsync();
        }
        catch (DeviceNotFoundException)
        {
            // Only the flag is set and the link dropped here; the callers show the not-found
            // popup.
            _isDeviceNotFound = true;
            await _deviceManager.DisconnectAsync();
            State = MyDeviceState.DevicesList;
        }
        catch (FirmWareDeviceException e)
        {
            // Keeps the server's firmware details for the update page; this is the only case that
            // returns Item2 as true.
            _errorUpdateInfo = e.DataResponse;
            NegativePopupDescription = AppResources.RegisterFailed;
            NegativePopupButton = AppResources.UpdateFirmware;
            NegUpdatePopupHelper.ShowPopup();
            State = MyDeviceState.DevicesList;
            return new Tuple<bool, bool>(isGood, true);
        }
        catch (Exception e)
        {
            // Every other error goes to the general handling and returns (false, false).
            await DataManager.HandleGeneralErrorsAsync(e);
        }
        // Reached on success and after every caught exception except the firmware one; Item1 is
        // true only when the API reported success.
        return new Tuple<bool, bool>(isGood, false);
    }

    private async Task HandleDeviceBindingErrorAsync()
    {
        await _deviceManager.DisconnectAsync();
        NegAlreadyConnectedPopupHelper.ShowPopup();
        State = MyDeviceState.DevicesList;
    }

    // Go to Shop button event
    [RelayCommand]
    private async Task OpenShop()
    {
        await SwitchTab(TabItemEnum.Shop);
    }

    // Forget button event
    [RelayCommand]
    private async Task Forget(DriveModel device)
    {
        // Without an Id nothing can be matched in Realm, so the call only logs.
        if (device == null || string.IsNullOrEmpty(device.Id))
        {
            Console.WriteLine("Invalid device or ID.");
            return;
        }

        // Deletes the stored record inside a write transaction; a record that is not found is only
        // logged.
        using (var realm = Realm.GetInstance(_storageManager.GetRealmConfiguration()))
        {
            realm.Write(() =>
            {
                var driveToRemove = realm.All<DriveModelRealm>().FirstOrDefault(d => d.Id == device.Id);

                if (driveToRemove != null)
                {
                    realm.Remove(driveToRemove);
                    Console.WriteLine($"Device with ID {device.Id} has been removed from Realm.");
                }
                else
                {
                    Console.WriteLine($"Device with ID {device.Id} not found in Realm.");
                }
            });
        }


        // Only InactiveDrives is edited; a drive shown in another list stays there until the next
        // scan.
        InactiveDrives.Remove(device);
        OnPropertyChanged(nameof(InactiveDrives));
        Console.WriteLine($"Device with ID {device.Id} has been forgotten and removed from the appropriate collection.");
        // State is recomputed from all three lists, as in ShowDevices.
        if (!NewDrives.Any() && !ReadyToWorkDrives.Any() && !InactiveDrives.Any())
        {
            State = MyDeviceState.NoDevices;
        }
        else
        {
            State = MyDeviceState.DevicesList;
        }
    }

    // Turn On Bluetooth button event
    [RelayCommand]
    private async Task TurnBluetooth()
    {
        // Scans only when Bluetooth is already on; otherwise the button does nothing.
        if (_ble.State == BluetoothState.On)
        {
            await ShowDevices();
        }
    }

    // If the connection hangs and the user clicks the cancel button, the state is canceled by this method
    [RelayCommand]
    private async void CancelConnection()
    {
        bool isConnected = await _deviceManager.IsConnected();
        if (!isConnected)
        {
            State = MyDeviceState.NoDevices;
        }

        // Cancels an attempt still in progress; once Connect's finally block has run, the field is
        // null and this step is skipped.
        if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
        }

        // State is recomputed from the three lists, as in ShowDevices.
        bool hasDevices = NewDrives.Any() || ReadyToWorkDrives.Any() ||
                          InactiveDrives.Any();
        State = hasDevices ? MyDeviceState.DevicesList : MyDeviceState.NoDevices;
    }

    // Attached to the INavigatedAware; called after Init or after returning from another page
    public async void OnNavigatedTo(IDictionary<string, object>? navigationParameters)
    {

        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.DrivesPage;
        LogManager.LogUserActions();
        // Handlers attached here are removed in OnNavigatedFrom and OnDisappearing; the
        // NegUpdatePopupHelper handlers and the hide handler of NegConnectFailedPopupHelper are
        // removed only in OnDisappearing.
        _deviceManager.BluetoothStateChanged += DeviceManagerOnBluetoothStateChanged;

        PositivePopupHelper.PrimaryButtonClicked += OnPositivePrimaryButtonClicked;
        NegUpdatePopupHelper.HidePopupRequested += OnNegUpdatePopupHidePopupRequested;
        NegUpdatePopupHelper.PrimaryButtonClicked += OnNegUpdatePopupButtonClicked;
        PositivePopupHelper.HidePopupRequested += OnPositivePrimaryButtonClicked;
        NegConnectFailedPopupHelper.PrimaryButtonClicked += OnNegativePrimaryButtonClicked;
        NegConnectFailedPopupHelper.HidePopupRequested += OnNegativeHidePopupRequested;


        // Only the first matching navigation parameter is handled, checked in the order below.
        if (navigationParameters != null &&
            navigationParameters.TryGetValue(NavParams.Disconnect, out _))
        {
            State = MyDeviceState.Searching;
            await _deviceManager.DisconnectAsync();
            await Task.Delay(500);
            await ShowDevices();
        }
        else if (navigationParameters != null &&
                 navigationParameters.TryGetValue(NavParams.DisconnectOldApp, out _))
        {
            State = MyDeviceState.Searching;
            // Shows the outdated-app popup, then rescans after a short pause.
            await ShowAppOldVersionAsync();
            await Task.Delay(500);
            await ShowDevices();
        }
        else if (navigationParameters != null &&
                 navigationParameters.TryGetValue(NavParams.Connect, out var id))
        {
            // The id is matched against the current ready-to-work list without a rescan, so the
            // drive must already be in it.
            var selectedDevice = ReadyToWorkDrives.FirstOrDefault(i => i.Id == (id as string));
            if (selectedDevice != null) await Connect(selectedDevice);
        }
        else if (navigationParameters != null &&
                 navigationParameters.TryGetValue(
                     NavParams.FirmwareUpdateErrorBack,
                     out _
                 ))
        {
            if (_ble.IsOn)
            {
                await ShowDevices();
            }
            else
            {
                State = MyDeviceState.BluetoothDisabled;
            }
        }
        else if (navigationParameters != null &&
                 navigationParameters.TryGetValue(
                     NavParams.RoutineDetailsErrorBack,
                     out _
                 ))
        {
            if (_ble.IsOn)
            {
                await ShowDevices();
            }
            else
            {
                State = MyDeviceState.BluetoothDisabled;
            }
        }
        else if (navigationParameters != null &&
                 navigationParameters.TryGetValue(NavParams.FirmwareUpdateBack, out var versionValue))
        {
            var version = versionValue as string;
            // Returning from a firmware update: registers again with the new version under the
            // last UID from the info packet, then loads configuration as for work firmware.
            var registerResult = await RegisterAsync(_currentConnectedDeviceId, version);
            if (!registerResult.Item1)
            {
                if (_isDeviceNotFound)
                {
                    NegativePopupDescription = AppResources.RegisterFailedNotFound;
                    NegativePopupButton = AppResources.GotIt;
                    NegUpdatePopupHelper.ShowPopup();
                    _logManager.LogMinimal("Device " + _currentConnectedDeviceId + " registration failed.");
                }
                // Any registration failure ends here; only the not-found case shows a popup.
                return;
            }

            await GetConfiguration(_currentConnectedDeviceId, version, RootAppNamespace.FWType_e.FwtWorkFw);
        }
        else if (navigationParameters != null &&
                 navigationParameters.TryGetValue(NavParams.ReConnect, out var reconnectId))
        {
            // Rescans before the lookup, so the reconnect only targets a drive in range; on a miss
            // the failure popup follows after 1.5 seconds.
            await _deviceManager.DisconnectAsync();
            await ShowDevices();
            var dev = ReadyToWorkDrives.FirstOrDefault(i => i.Id == reconnectId.ToString());
            if (dev != null)
            {
                await Connect(dev);
            }
            else
            {
                await Task.Delay(1500);
                NegativePopupDescription = string.Format(
                    AppResources.ConnectionFailed,
                    CurrentDevice.Name
                );
                NegConnectFailedPopupHelper.ShowPopup();
            }
        }
    }

    // Event that happens when negative popup hides (for example when negative popup hides (after not connecting etc.))
    private async void OnNegUpdatePopupHidePopupRequested(object? sender, EventArgs e)
    {
        // Hiding this popup drops the link and returns to the list.
        await _deviceManager.DisconnectAsync();
        State = MyDeviceState.DevicesList;
    }

    // Event that happens when negative popup primary button is clicked (for example Update FW button)
    private async void OnNegUpdatePopupButtonClicked(object? sender, EventArgs e)
    {
        // The button label chooses the action: UpdateNow opens the store and restores the default
        // title and image, GotIt does nothing, and any other label opens the firmware update page.
        if (NegativePopupButton == AppResources.UpdateNow)
        {
            NegativePopupTitle = AppResources.OhNo;
            NegativePopupImage = "connect_failed.png";
            State = MyDeviceState.DevicesList;
            await PhoneActionService.OpenAppInStoreAsync();
        }
        else if (NegativePopupButton == AppResources.GotIt)
            return;
        else
        {
            Dictionary<string, object> data = new() { { NavParams.FirmwareUpdate, CurrentDevice } };
            CurrentDevice.IsWorkFWState = _currentFirmwareType == RootAppNamespace.FWType_e.FwtWorkFw;
            if (_errorUpdateInfo != null)
            {
                CurrentDevice.NewerFirmware = _errorUpdateInfo.NewerFirmware;
                CurrentDevice.NewerFirmwareDescription = _errorUpdateInfo.NewerFirmwareDescription;
            }

            // The update page receives a configuration holding only the UID, replacing any
            // configuration loaded earlier.
            CurrentDevice.ConfigurationModel = new ConfigurationModel()
            {
                Device = new DeviceModel() { Id = _currentConnectedDeviceId }
            };
            await NavigationService.NavigateAsync<FirmwareUpdatePage>(data);
        }
    }
    
    // Logic that provides info on selected device
    [RelayCommand]
    private async Task OpenDriveInfo(DriveModel device)
    {
        Dictionary<string, object> data = new() { { NavParams.DriveDetails, device } };
        await NavigationService.NavigateAsync<DriveDetailsPage>(data);
    }
    
    // Provides logic on page closing that owned by the INavigatedAware interface
    public void OnNavigatedFrom(IDictionary<string, object>? navigationParameters)
    {
        // Removes the handlers attached in OnNavigatedTo, apart from those removed only in
        // OnDisappearing.
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.DrivesPage;
        _deviceManager.BluetoothStateChanged -= DeviceManagerOnBluetoothStateChanged;
        PositivePopupHelper.PrimaryButtonClicked -= OnPositivePrimaryButtonClicked;
        PositivePopupHelper.HidePopupRequested -= OnPositivePrimaryButtonClicked;
        NegConnectFailedPopupHelper.PrimaryButtonClicked -= OnNegativePrimaryButtonClicked;
        _deviceManager.OnDeviceErrorOccurred -= HandleDeviceError;
        _deviceManager.GetInfoDataReceived -= DeviceManagerOnGetInfoDataReceived;
    }

    public void OnNavigatingFrom(IDictionary<string, object>? navigationParameters)
    {
    }
}
