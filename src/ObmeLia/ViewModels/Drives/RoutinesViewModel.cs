using System.Collections.ObjectModel;
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Mvvm.Nucleus.Maui;
using ObmeLia.API.Requests;
using ObmeLia.ApplicationResources;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.Models.Settings;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views.Drives;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels.Drives;

[TabParent(TabItemEnum.Drives)]
public partial class RoutinesViewModel : BaseViewModel, IInitializable, INavigatedAware, IPageLifecycleAware
{
    public PopupHelper PopupHelper { get; }
    public PopupHelper RoutineIsLockedNegPopupHelper { get; set; }
    public PopupHelper ConnectionLostNegPopupHelper { get; set; }

    [ObservableProperty] private ObservableCollection<RoutineModel> _routines;
    [ObservableProperty] private string _partModelName;
    [ObservableProperty] private int _debugCount;
    [ObservableProperty] private bool _isDebug;
    [ObservableProperty] private string _state = "Items";
    [ObservableProperty] private float _currentBalance;
    [ObservableProperty] private float _currentPrice;
    [ObservableProperty] private string _issueMessage;
    [ObservableProperty] private double _balanceHeightRequest;

    private readonly IDeviceManager _deviceManager;
    private readonly IShopManager _shopManager;
    private readonly ILogManager _logManager;
    private readonly IDataManager _dataManager;
    private readonly IStorageManager _storageManager;

    private string _partModelId;
    private Stopwatch _routineStopwatch = new();
    long _totalTimeMs;

    public RoutinesViewModel(
        INavigationService navigationService
    ) : base(navigationService)
    {
        _partModelId = string.Empty;
        BalanceHeightRequest = GetBalanceHeightRequest();

        _shopManager = IoCProvider.Resolve<IShopManager>();
        _deviceManager = IoCProvider.Resolve<IDeviceManager>();
        _dataManager = IoCProvider.Resolve<IDataManager>();
        _logManager = IoCProvider.Resolve<ILogManager>();
        _storageManager = IoCProvider.Resolve<IStorageManager>();

        RoutineIsLockedNegPopupHelper = new PopupHelper();
        PopupHelper = new PopupHelper();
        IssueMessage = AppResources.UnexpectedErrorOccurred;

        ConnectionLostNegPopupHelper = new PopupHelper();
    }

    private double GetBalanceHeightRequest()
    {
        if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.Idiom == DeviceIdiom.Phone)
            return 30;
        else if (DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Phone)
            return 50;
        else if (DeviceInfo.Platform == DevicePlatform.WinUI || DeviceInfo.Idiom == DeviceIdiom.Tablet)
            return 100;
        return 100;
    }

    private async void ConnectionLostNegPopupHelper_PrimaryButtonClicked(object sender, EventArgs e)
    {
        IsDeviceReconnectedPopupShowed = false;
        var data = new Dictionary<string, object>
        {
            { NavParams.RoutineDetailsErrorBack, string.Empty }
        };
        SettingsService.DrivesTabPath = "//Tabs/Drives";
        await NavigationService.NavigateToRouteAsync("//Tabs/Drives", data!, true);
    }

    private void OnProgressUpdated(RoutineProgressInfo obj)
    {
        if (obj.ProgressPercent == 100)
        {
            _routineStopwatch.Stop();
            _totalTimeMs = _routineStopwatch.ElapsedMilliseconds;
            LogManager.LogMinimal($">>>>>>>Routine ended (100%) Total time = {_totalTimeMs}");
        }

        if (obj.UpdatedRoutines != null && obj.UpdatedRoutines.Any())
        {
            foreach (var updatedRoutine in obj.UpdatedRoutines)
            {
                var existingRoutine = Routines.FirstOrDefault(r => r.RoutineId == updatedRoutine.RoutineId);
                if (existingRoutine != null)
                {
                    var existingConfig = existingRoutine.ConfigurationsToPage.FirstOrDefault(i => i.Id.Equals("on_toggle"));
                    if (existingConfig != null)
                    {
                        if (existingConfig.Settings.IsBusy)
                        {

                        }
                    }

                    existingRoutine.PreviousConfigurationsToPage = existingRoutine.ConfigurationsToPage?.ToList();
                    existingRoutine.ConfigurationsToPage =
                        new ObservableCollection<RoutineConfiguration>(updatedRoutine.RoutineConfigurations);
                    existingRoutine.UIConfigurations =
                        new ObservableCollection<RoutineConfiguration>(updatedRoutine.RoutineConfigurations);
                }
            }
        }
    }

    public override void ShowDeviceDisconnectedPopup()
    {
        base.ShowDeviceDisconnectedPopup();
        ConnectionLostNegPopupHelper.ShowPopup();
    }

    public void Init(IDictionary<string, object> navigationParameters)
    {
        if (navigationParameters != null &&
            navigationParameters.TryGetValue(NavParams.Routines, out var routinesTuple))
        {
            var model = routinesTuple as Tuple<string, string, int>;

            if (model.Item1 != null)
            {
                CurrentBalance = model.Item3;
                PartModelName = model.Item1;
                Routines = new ObservableCollection<RoutineModel>();

                _partModelId = model.Item2;
                SetRoutines();
            }
            else if (model.Item1 == null)
            {
                State = "NoItems";
            }
        }
    }

    private void SetRoutines()
    {
        Routines = new ObservableCollection<RoutineModel>();
        var partModel = _dataManager.GetPartModelByID(_partModelId);

        if (partModel != null)
        {
            var routinesOC = partModel.RoutinesUI.ToObservableCollection();
            foreach (var item in routinesOC)
            {
                item.ConfigurationsToPage = item.UIConfigurations.ToObservableCollection();
                Routines.Add(item);
            }
        }

        ResetAllRoutineProgress();

        State = Routines.HasAny() ? "Items" : "NoItems";
    }

    [RelayCommand]
    private async Task BuyQuants()
    {
        PopupHelper.HidePopup();
        var data = new Dictionary<string, object>
        {
            { NavParams.BuyQuants, null }
        };
        await SwitchTab(TabItemEnum.Shop, data);
    }

    [RelayCommand]
    private async Task ChangeSwitchSelection(RoutineCommandParameter model = null)
    {
        if (model == null) return;

        var selectedRoutine = Routines.FirstOrDefault(x => x.RoutineId == model.RoutineId);
        if (selectedRoutine == null) return;

        foreach (var config in selectedRoutine.ConfigurationsToPage)
        {
            if (config.Type.Equals("toggle"))
            {
                var settings = config.Settings as ToggleSettings;
                var items = settings.Items;
                foreach (var item in items)
                {
                    if (item.Id == model.ControlId)
                    {
                        if (item.Type == "toggle_on" && settings.IsToggled) return;
                        if (item.Type == "toggle_off" && !settings.IsToggled) return;
                        await LaunchRoutine(model);
                    }
                }
            }
        }
    }


    [RelayCommand]
    private async Task ChangeGridSelection(RoutineCommandParameter model = null)
    {
        if (model == null) return;

        var selectedRoutine = Routines.FirstOrDefault(x => x.RoutineId == model.RoutineId);
        if (selectedRoutine == null) return;

        foreach (var config in selectedRoutine.ConfigurationsToPage)
        {
            if (config.Type.Equals("grid"))
            {
                var gridSettings = config.Settings as GridSettings;
                if (gridSettings.State == "disabled") break;
                if (gridSettings.State == "selected") break;
                await LaunchRoutine(model);
            }
        }
    }

    [RelayCommand]
    private async Task LaunchRoutine(RoutineCommandParameter model = null)
    {
        if (SettingsService.IsRoutineRunning) return;
        if (model == null) return;
#if DEBUG
        IsDebug = true;
#endif
        LogManager.LogMinimal($">>>>>>>Routine started (LogLevel = {SettingsService.CurrentLogLevel})");
        _routineStopwatch.Restart();

        var selectedRoutine = Routines.FirstOrDefault(x => x.RoutineId == model.RoutineId);
        if (selectedRoutine == null) return;
        
        if (selectedRoutine.UIConfigurations != null)
        {
            var busyConfiguration = selectedRoutine?.UIConfigurations.FirstOrDefault(i => i.Settings.IsBusy);
            if (busyConfiguration != null)
                return;
            
            CommonSettings commonSettings = new();
            var mainItem = selectedRoutine.UIConfigurations.FirstOrDefault(i => i.Id.Equals(model.ControlId));
            if (mainItem == null)
            {
                var toggleItem = FindToggleItemByControlId(selectedRoutine.UIConfigurations, model.ControlId);
                if (toggleItem != null)
                {
                    commonSettings = toggleItem.Settings;
                }
                else
                {
                    var gridButton = FindGridButtonItemByControlId(selectedRoutine.UIConfigurations, model.ControlId);
                    if (gridButton != null)
                    {
                        commonSettings = gridButton.Settings;
                    }
                }
            }
            else
            {
                commonSettings = mainItem.Settings;
            }

            if (commonSettings.State.Equals("disabled")) return;

            if (commonSettings.Price > CurrentBalance)
            {
                CurrentPrice = commonSettings.Price;
                PopupHelper.ShowPopup();
                return;
            }

            if (commonSettings.ProgressBar)
            {
                var data = new Dictionary<string, object>
                {
                    {
                        NavParams.RoutineDetails,
                        new Tuple<RoutineModel, List<RoutineModel>, string, string>(
                            selectedRoutine, Routines.ToList(), model.ControlId, PartModelName)
                    }
                };
                await NavigationService.NavigateAsync<RoutineDetailsPage>(data, true);
            }
            else
            {
                UpdateRoutineProgress(model.RoutineId, model.ControlId, true);
                await LaunchRoutineAsync(selectedRoutine.RoutineId, model.ControlId);
                ResetAllRoutineProgress();
            }
        }
    }

    private async Task LaunchRoutineAsync(string routineId, string controlId)
    {
        try
        {
            LaunchRoutineRequest request = new LaunchRoutineRequest()
            {
                Routine = routineId,
                ControlId = controlId,
                PartModel = PartModelName,
                Payload = new Payload()
                {
                    Routines = FillRoutines()
                }
            };
            LogManager.LogUserRoutineActions(routineId, controlId, PartModelName);
            var result = await _deviceManager.ExecuteRoutineAsync(SettingsService.DeviceID, request);
        }
        catch (Exception)
        {
        }
    }

    private List<RoutineReqModel> FillRoutines()
    {
        List<RoutineReqModel> routinesReq = new();
        foreach (var item in _routines)
        {
            var req = new RoutineReqModel()
            {
                RoutineId = item.RoutineId,
                RoutineConfigurations = item.UIConfigurations.ToList()
            };
            routinesReq.Add(req);
        }

        return routinesReq;
    }

    public void Refresh(IDictionary<string, object> navigationParameters)
    {
    }

    private void ResetAllRoutineProgress()
    {
        if (Routines == null) return;
        foreach (var routine in Routines)
        {
            if (routine.ConfigurationsToPage == null) continue;

            foreach (var config in routine.ConfigurationsToPage)
            {
                if (config?.Settings != null)
                {
                    config.Settings.IsBusy = false;
                }
            }
        }
    }

    [RelayCommand]
    private async Task LockedRoutine()
    {
        RoutineIsLockedNegPopupHelper.ShowPopup();
    }

    [RelayCommand]
    private async Task SendLog()
    {
        await LogManager.ShareLogAsync();
    }

    private async void OnNegativePrimaryButtonClicked(object sender, EventArgs e)
    {
        if (IsDeviceReconnectedPopupShowed)
        {
            IsDeviceReconnectedPopupShowed = false;
            await NavigationService.NavigateToRouteAsync("//Tabs/Drives", null, true);
        }
        else
        {
            var data = new Dictionary<string, object>
            {
                { NavParams.MySubscriptions, null }
            };
            await SwitchTab(TabItemEnum.Shop, data);
        }
    }

    #region PageLifecycleRegion

    public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
    {
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.RoutinesPage;
        LogManager.LogUserActions();

        if (navigationParameters != null &&
            navigationParameters.TryGetValue(NavParams.RoutineDetailsBack, out var routines))
        {
            if (routines is List<RoutineModel> routinesList)
                Routines = routinesList.ToObservableCollection();
        }
    }

    public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
    {
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.RoutinesPage;
    }

    public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
    {
    }

    public async void OnAppearing()
    {
        RoutineIsLockedNegPopupHelper.PrimaryButtonClicked += OnNegativePrimaryButtonClicked;
        ConnectionLostNegPopupHelper.PrimaryButtonClicked += ConnectionLostNegPopupHelper_PrimaryButtonClicked;
        ConnectionLostNegPopupHelper.HidePopupRequested += ConnectionLostNegPopupHelper_PrimaryButtonClicked;
        SettingsService.IsRoutineRunning = false;
        if (!string.IsNullOrWhiteSpace(_partModelId))
            SetRoutines();

        await Task.Delay(1000);
        _deviceManager.ProgressUpdated -= OnProgressUpdated;
        _deviceManager.ProgressUpdated += OnProgressUpdated;
        _deviceManager.OnDeviceErrorOccurred += HandleDeviceError;
#if DEBUG
        IsDebug = true;
#endif
        if (Microsoft.Maui.Networking.Connectivity.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
        {
            var balance = await _shopManager.GetMyBalanceAsync();
            CurrentBalance = balance;
            SettingsService.Balance = balance;
        }
    }

    public void OnDisappearing()
    {
        _deviceManager.OnDeviceErrorOccurred -= HandleDeviceError;
        _deviceManager.ProgressUpdated -= OnProgressUpdated;
        RoutineIsLockedNegPopupHelper.PrimaryButtonClicked -= OnNegativePrimaryButtonClicked;
        ConnectionLostNegPopupHelper.PrimaryButtonClicked -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;
        ConnectionLostNegPopupHelper.HidePopupRequested -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;
    }

    public void OnFirstAppearing()
    {
    }

    #endregion

    private async void HandleDeviceError(Exception ex)
    {
        ResetAllRoutineProgress();
        SettingsService.IsRoutineRunning = false;
    }

    private void UpdateRoutineProgress(string routineId, string controlId, bool isProgress)
    {
        var selectedRoutine = Routines.FirstOrDefault(r => r.RoutineId == routineId);
        if (selectedRoutine != null)
        {
            foreach (var config in selectedRoutine.ConfigurationsToPage)
            {
                config.Settings.IsBusy = isProgress;
            }
        }
    }

    private GridSettings.GridItem FindGridButtonItemByControlId(IEnumerable<RoutineConfiguration> configurations,
        string controlId)
    {
        if (configurations == null)
            return null;

        foreach (var config in configurations)
        {
            if (config.Id == controlId && config.Settings is GridSettings settings)
            {
                return settings.Items?.FirstOrDefault(item => item.Id == controlId);
            }

            if (config.Type?.Equals("grid", StringComparison.OrdinalIgnoreCase) == true
                && config.Settings is GridSettings gs
                && gs.Items != null)
            {
                foreach (var item in gs.Items)
                {
                    if (item.Id == controlId)
                        return item;
                }
            }
        }

        return null;
    }

    private ToggleItem FindToggleItemByControlId(IEnumerable<RoutineConfiguration> configurations, string controlId)
    {
        if (configurations == null)
            return null;

        foreach (var config in configurations)
        {
            if (config.Id == controlId && config.Settings is ToggleSettings settings) return settings.Items?.FirstOrDefault(item => item.Id == controlId);

            if (config.Type?.Equals("toggle", StringComparison.OrdinalIgnoreCase) == true
                && config.Settings is ToggleSettings ts
                && ts.Items != null)
            {
                foreach (var item in ts.Items)
                {
                    if (item.Id == controlId)
                        return item;
                }
            }
        }

        return null;
    }
}
