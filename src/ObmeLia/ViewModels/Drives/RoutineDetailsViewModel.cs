/*
 * Launches the routine once, on the page's first appearance with a routine, through
 * IDeviceManager, and sends every routine's current UI configurations in the payload. While the
 * page is visible, progress events update the percentage and message list and replace the
 * configurations of the affected routines. The outcome is shown as a positive or negative popup,
 * and both popups' buttons lead the user back. Handlers are attached in OnAppearing and detached
 * in OnDisappearing, so events reach this view model only while its page is shown.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Mvvm.Nucleus.Maui;
using ObmeLia.API.Requests;
using ObmeLia.ApplicationResources;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels.Drives;

// Runs a routine that shows its progress (opened by RoutinesViewModel with "RoutineDetails") and returns the
// updated routines with "RoutineDetailsBack".
[TabParent(TabItemEnum.Drives)]
public partial class RoutineDetailsViewModel : BaseViewModel, IInitializable, INavigatedAware, IPageLifecycleAware
{
    public PopupHelper PositivePopupHelper { get; } = new();
    public PopupHelper NegativePopupHelper { get; } = new();

    [ObservableProperty] private RoutineModel _routine;
    [ObservableProperty] private string _inProgressTitle = AppResources.RoutineInProgress;
    [ObservableProperty] private float _progress;
    [ObservableProperty] private ObservableCollection<PastUpdate> _updates = [];
    [ObservableProperty] private string _issueMessage = AppResources.UnexpectedErrorOccurred;

    private readonly IDeviceManager _deviceManager;
    private List<RoutineModel> _routines = [];
    /// <summary>
    /// Control id and part model name come from the navigation tuple and are passed unchanged into
    /// the launch request and the action log.
    /// </summary>
    private string _controlId, _partModelName;
    /// <summary>
    /// Set before launching, so the routine runs at most once even if the page appears again.
    /// </summary>
    private bool _isStarted;

    public RoutineDetailsViewModel(INavigationService navigationService) : base(navigationService)
    {
        _deviceManager = IoCProvider.Resolve<IDeviceManager>();
    }

    public void Init(IDictionary<string, object> navigationParameters)
    {
        // The tuple is (routine, all routines, control id, part model name); anything else leaves
        // Routine unset, and OnAppearing then launches nothing.
        if (navigationParameters != null && navigationParameters.TryGetValue(NavParams.RoutineDetails, out var value)
            && value is Tuple<RoutineModel, List<RoutineModel>, string, string> details)
        {
            (Routine, _routines, _controlId, _partModelName) = details;
        }
    }

    public void Refresh(IDictionary<string, object> navigationParameters)
    {
    }

    public async void OnAppearing()
    {
        _deviceManager.ProgressUpdated += OnProgressUpdated;
        PositivePopupHelper.PrimaryButtonClicked += OnPositiveButtonClicked;
        PositivePopupHelper.HidePopupRequested += OnPositiveButtonClicked;
        NegativePopupHelper.PrimaryButtonClicked += OnNegativeButtonClicked;
        NegativePopupHelper.HidePopupRequested += OnNegativeButtonClicked;
        // Handlers are attached before this check, so a page that returns after the launch still
        // receives progress and popup clicks.
        if (_isStarted || Routine == null) return;
        _isStarted = true;
        try
        {
            LogManager.LogUserRoutineActions(Routine.RoutineId, _controlId, _partModelName);
            var request = new LaunchRoutineRequest
            {
                Routine = Routine.RoutineId,
                ControlId = _controlId,
                PartModel = _partModelName,
                Payload = new Payload
                {
                    Routines = _routines.Select(r => new RoutineReqModel { RoutineId = r.RoutineId, RoutineConfigurations = r.UIConfigurations?.ToList() }).ToList()
                }
            };
            if (await _deviceManager.ExecuteRoutineAsync(SettingsService.DeviceID, request))
                PositivePopupHelper.ShowPopup();
            else
                NegativePopupHelper.ShowPopup();
        }
        catch (Exception)
        {
            // A negative popup is not stacked on top of the device-reconnected popup.
            if (!IsDeviceReconnectedPopupShowed) NegativePopupHelper.ShowPopup();
        }
    }

    public void OnDisappearing()
    {
        _deviceManager.ProgressUpdated -= OnProgressUpdated;
        PositivePopupHelper.PrimaryButtonClicked -= OnPositiveButtonClicked;
        PositivePopupHelper.HidePopupRequested -= OnPositiveButtonClicked;
        NegativePopupHelper.PrimaryButtonClicked -= OnNegativeButtonClicked;
        NegativePopupHelper.HidePopupRequested -= OnNegativeButtonClicked;
    }

    public void OnFirstAppearing()
    {
    }

    private void OnProgressUpdated(RoutineProgressInfo info)
    {
        Progress = info.ProgressPercent;
        if (!string.IsNullOrWhiteSpace(info.UserMessage))
            Updates.Add(new PastUpdate { Id = Updates.Count + 1, Name = info.UserMessage });

        foreach (var updated in info.UpdatedRoutines ?? [])
        {
            // Updates for routines not in the passed list are ignored.
            var routine = _routines.FirstOrDefault(r => r.RoutineId == updated.RoutineId);
            if (routine == null) continue;
            // The old configurations are kept as a list copy before both collections are replaced.
            routine.PreviousConfigurationsToPage = routine.ConfigurationsToPage?.ToList();
            // ConfigurationsToPage and UIConfigurations each get their own collection built from
            // the same items.
            routine.ConfigurationsToPage = new ObservableCollection<RoutineConfiguration>(updated.RoutineConfigurations);
            routine.UIConfigurations = new ObservableCollection<RoutineConfiguration>(updated.RoutineConfigurations);
        }
    }

    public override void ShowDeviceDisconnectedPopup()
    {
        base.ShowDeviceDisconnectedPopup();
        // A disconnect also shows the negative popup, so its button handles the reconnect case
        // below.
        NegativePopupHelper.ShowPopup();
    }

    private async void OnPositiveButtonClicked(object sender, EventArgs e)
    {
        await NavigationService.NavigateBackAsync(new Dictionary<string, object> { { NavParams.RoutineDetailsBack, _routines } }, true);
    }

    private async void OnNegativeButtonClicked(object sender, EventArgs e)
    {
        // Without the reconnect popup, the negative button acts like the positive one and goes
        // back with the updated routines.
        if (!IsDeviceReconnectedPopupShowed)
        {
            OnPositiveButtonClicked(sender, e);
            return;
        }

        IsDeviceReconnectedPopupShowed = false;
        // The Drives tab path is reset to its root before navigating there, with an error marker
        // parameter instead of the routines.
        SettingsService.DrivesTabPath = "//Tabs/Drives";
        await NavigationService.NavigateToRouteAsync("//Tabs/Drives", new Dictionary<string, object> { { NavParams.RoutineDetailsErrorBack, string.Empty } }, true);
    }

    public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
    {
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.RoutineDetailsPage;
        LogManager.LogUserActions();
    }

    public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
    {
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.RoutineDetailsPage;
    }

    public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
    {
    }
}
