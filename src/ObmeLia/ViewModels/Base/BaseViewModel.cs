/*
 * Shared base for the app's view models: it resolves services from the container, sets screen
 * orientation by device type, and keeps one saved route per tab in settings so that returning to a
 * tab reopens the page last seen there. Internet-state events from the data manager set a flag and
 * then call an overridable hook. Lost Bluetooth LE connections raise a popup flag through an
 * overridable method. SwitchTab uses a lock held in settings to ignore calls while a switch is
 * running, stores the current Shell location under the tab being left, then navigates to the
 * target tab's saved or default route and records that tab as current.
 */
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Mvvm.Nucleus.Maui;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using ObmeLia.ApplicationResources;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;

namespace ObmeLia.ViewModels.Base;

public partial class BaseViewModel : ObservableObject
{
    private readonly IDeviceOrientationService _deviceOrientationService;
    public ISettingsService SettingsService;
    public INavigationService NavigationService;
    public IFakeDataService FakeDataService;
    public IDataManager DataManager;
    public IDeviceManager DeviceManager;
    public ILogManager LogManager;

    [ObservableProperty]
    bool _isIndividualSelected;

    [ObservableProperty]
    bool _isDevelopmentVisible;

    [ObservableProperty]
    bool _isInternetConnectionOff;

    [ObservableProperty]
    bool _isLoading = false;

    [ObservableProperty]
    bool _isDeviceReconnectedPopupShowed = false;

    readonly IAdapter _adapter;

    /// <summary>
    /// Only the navigation service is injected; the other services come from IoCProvider. Each
    /// constructed instance attaches its own handlers to the data manager and the shared Bluetooth
    /// adapter.
    /// </summary>
    public BaseViewModel(INavigationService navigationService)
    {
        IsDevelopmentVisible = false;
        NavigationService = navigationService;
        SettingsService = IoCProvider.Resolve<ISettingsService>();
        _deviceOrientationService = IoCProvider.Resolve<IDeviceOrientationService>();
        FakeDataService = IoCProvider.Resolve<IFakeDataService>();
        LogManager = IoCProvider.Resolve<ILogManager>();
        DataManager = IoCProvider.Resolve<IDataManager>();
        DeviceManager = IoCProvider.Resolve<IDeviceManager>();
        DataManager.InternetStateChanged += OnInternetStateChanged;

        _adapter = CrossBluetoothLE.Current.Adapter;
        _adapter.DeviceConnectionLost += Adapter_DeviceConnectionLost;
        // SettingsService is resolved above, before InitializeTabPaths reads it, and the attribute
        // lookup works on the derived type.
        SetOrientation();
        InitializeTabItem();

        // Initialize tab paths
        InitializeTabPaths();
    }

    /// <summary>
    /// Fills each empty tab route with that tab's root and keeps any route already saved, so an
    /// empty AccountTabPath becomes "//Tabs/Account".
    /// </summary>
    void InitializeTabPaths()
    {
        // Initialize tab paths if not set
        if (string.IsNullOrEmpty(SettingsService.AccountTabPath))
            SettingsService.AccountTabPath = "//Tabs/Account";
        
        if (string.IsNullOrEmpty(SettingsService.DrivesTabPath))
            SettingsService.DrivesTabPath = "//Tabs/Drives";
        
        if (string.IsNullOrEmpty(SettingsService.ShopTabPath))
            SettingsService.ShopTabPath = "//Tabs/Shop";
        
        if (string.IsNullOrEmpty(SettingsService.HelpTabPath))
            SettingsService.HelpTabPath = "//Tabs/Help";
    }

    private void Adapter_DeviceConnectionLost(object sender, DeviceErrorEventArgs e)
    {
        ShowDeviceDisconnectedPopup();
    }

    /// <summary>
    /// The default only sets the bound flag, and derived view models can override this to react in
    /// another way.
    /// </summary>
    public virtual void ShowDeviceDisconnectedPopup()
    {
        IsDeviceReconnectedPopupShowed = true;
    }

    /// <summary>
    /// Phones are locked to portrait, tablets may rotate to landscape, and other idioms are left
    /// unchanged.
    /// </summary>
    void SetOrientation()
    {
        if (DeviceInfo.Idiom == DeviceIdiom.Phone)
        {
            _deviceOrientationService.LockOrientation(DeviceOrientations.Portrait);
        }
        else if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
        {
            _deviceOrientationService.AllowLandscapeOrientations();
        }
    }

    /// <summary>
    /// The flag is set before the hook is awaited, so bindings show the offline state while derived
    /// logic runs.
    /// </summary>
    async void OnInternetStateChanged(bool isConnected)
    {
        IsInternetConnectionOff = !isConnected;
        await DoLogicWhenInternetConnectionChanges(isConnected);

    }

    /// <summary>
    /// The default returns a completed task, so view models that do not override this do nothing
    /// extra.
    /// </summary>
    public virtual Task DoLogicWhenInternetConnectionChanges(bool isConnected)
    {
        return Task.FromResult(0);
    }

    /// <summary>
    /// Returns without navigating when a switch is already locked or when the target is already
    /// current. The lock is cleared in finally even if navigation or error handling throws.
    /// </summary>
    public async Task SwitchTab(TabItemEnum tabItem, Dictionary<string, object> data = null)
    {
        if (SettingsService.IsNavigationLocked) return;
        // The check compares enum names, so CurrentTab must hold names such as "Drives" for it to
        // match.
        if (tabItem.ToString().Equals(SettingsService.CurrentTab)) return;

        SettingsService.IsNavigationLocked = true;

        try
        {
            // Save current tab state
            SaveCurrentTabState();
            
            // Restore or initialize new tab state
            await RestoreTabState(tabItem, data);
        }
        catch (Exception e)
        {
            await DataManager.HandleGeneralErrorsAsync(e);
        }
        finally
        {
            SettingsService.IsNavigationLocked = false;
        }
    }

    /// <summary>
    /// Maps the tab being left to its route setting. A null or unknown CurrentTab saves nothing.
    /// </summary>
    private async Task SaveCurrentTabState()
    {
        string currentTab = SettingsService.CurrentTab;
        // This holds the full Shell location, such as a nested page under the tab, so the switch
        // back can return to that page.
        string currentRoute = Shell.Current.CurrentState.Location.ToString();
        
        switch (currentTab)
        {
            case "Account":
                SettingsService.AccountTabPath = currentRoute;
                break;
            case "Drives":
                SettingsService.DrivesTabPath = currentRoute;
                break;
            case "Shop":
                SettingsService.ShopTabPath = currentRoute;
                break;
            case "Help":
                SettingsService.HelpTabPath = currentRoute;
                break;
        }
    }

    /// <summary>
    /// A saved route that does not contain the tab's name is replaced by the tab root and saved
    /// back. For example, "//Tabs/Shop/Cart" saved for Drives becomes "//Tabs/Drives". An empty
    /// route goes to the root without being saved.
    /// </summary>
    private async Task RestoreTabState(TabItemEnum tabItem, Dictionary<string, object> data = null)
    {
        // Get the target path for the requested tab
        string targetPath = tabItem switch
        {
            TabItemEnum.Account => SettingsService.AccountTabPath,
            TabItemEnum.Drives => SettingsService.DrivesTabPath,
            TabItemEnum.Shop => SettingsService.ShopTabPath,
            TabItemEnum.Help => SettingsService.HelpTabPath,
            _ => null
        };

        // If no saved path, navigate to the tab root
        string defaultPath = $"//Tabs/{tabItem}";
        
        // Ensure path matches current tab
        if (!string.IsNullOrEmpty(targetPath) && !targetPath.Contains(tabItem.ToString()))
        {
            // Path doesn't match the requested tab, use default
            targetPath = defaultPath;
            
            // Update saved path
            switch (tabItem)
            {
                case TabItemEnum.Account:
                    SettingsService.AccountTabPath = defaultPath;
                    break;
                case TabItemEnum.Drives:
                    SettingsService.DrivesTabPath = defaultPath;
                    break;
                case TabItemEnum.Shop:
                    SettingsService.ShopTabPath = defaultPath;
                    break;
                case TabItemEnum.Help:
                    SettingsService.HelpTabPath = defaultPath;
                    break;
            }
        }

        // Navigate with data if available
        try
        {
            if (!string.IsNullOrEmpty(targetPath))
            {
                if (data != null)
                {
                    await NavigationService.NavigateToRouteAsync(targetPath, data);
                }
                else
                {
                    await NavigationService.NavigateToRouteAsync(targetPath);
                }
            }
            else
            {
                // Use default path as fallback
                if (data != null)
                {
                    await NavigationService.NavigateToRouteAsync(defaultPath, data);
                }
                else
                {
                    await NavigationService.NavigateToRouteAsync(defaultPath);
                }
            }

            // Update current tab
            SettingsService.CurrentTab = tabItem.ToString();
        }
        catch (Exception)
        {
            // Fallback to basic tab navigation
            await NavigationService.NavigateToRouteAsync(defaultPath);
            // The retry drops the data and goes to the tab root. If this also throws, SwitchTab's
            // catch receives the exception and CurrentTab keeps its old value.
            SettingsService.CurrentTab = tabItem.ToString();
        }
    }

    [RelayCommand]
    async Task ChangeLegalType(RadioOption option)
    {
        // Compares the option text with the localized resource, so the match depends on the
        // current culture's string.
        IsIndividualSelected = option.Text.Equals(AppResources.Individual);
    }

    [RelayCommand]
    async Task OpenSettings() => await SettingsHelper.OpenDeviceSettingsAsync();

    [RelayCommand]
    async Task Back() => await NavigationService.NavigateBackAsync();
    /// <summary>
    /// Keeps its default enum value when the derived class has no TabParent attribute.
    /// </summary>
    public TabItemEnum TabItemEnum { get; private set; }

    protected void InitializeTabItem()
    {
        // GetType returns the runtime subclass, so the attribute placed on the derived view model
        // is the one found here.
        var attribute = GetType().GetCustomAttribute<TabParentAttribute>();
        if (attribute != null)
        {
            TabItemEnum = attribute.ParentTab;
        }
    }
}
