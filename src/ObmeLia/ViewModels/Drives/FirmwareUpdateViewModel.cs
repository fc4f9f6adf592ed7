/*
 * Downloads a firmware binary for a drive and uploads it to the connected device, showing progress
 * and the outcome on the page. Init reads a DriveModel from the navigation parameters, picks which
 * modules to flash and fetches the binary; only a successful fetch clears the busy flag that gates
 * the Install command. OnAppearing subscribes to device-manager and popup events and
 * OnDisappearing removes the same handlers, so upload callbacks reach this page only while it is
 * shown. Progress runs across three stages (main, flex1, flex2), and a shared StringBuilder
 * collects the status lines shown in GeneralProgressMessage.
 */
using System.Text;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.ApplicationResources;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.Services;
using ObmeLia.ViewModels.Base;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels.Drives
{
    [TabParent(TabItemEnum.Drives)]
    public partial class FirmwareUpdateViewModel : BaseViewModel, IInitializable, IPageLifecycleAware, INavigatedAware
    {
        #region Fields
        
        private readonly ILogManager _logManager;
        private readonly IApiService _apiService;
        private readonly IDeviceManager _deviceManager;
        
        /// <summary>
        /// Accumulates status lines from the progress and reconnect handlers. Install clears it at
        /// the start of each run, and every append republishes the whole text to
        /// GeneralProgressMessage.
        /// </summary>
        private readonly StringBuilder _progressMessageBuilder = new StringBuilder();

        [ObservableProperty] private bool _isMainModuleInstalled;
        [ObservableProperty] private bool _isFlex1ModuleInstalled;
        [ObservableProperty] private bool _isFlex2ModuleInstalled;
        [ObservableProperty] private int _fWCount = 1;
        [ObservableProperty] private int _updateCount = 1;
        [ObservableProperty] private bool _isManyUpdates = false;

        /// <summary>
        /// Delay and MaxPacketSize are loaded from SettingsService in the constructor and written
        /// back at the start of Install, so values edited on the page are saved before the upload
        /// begins.
        /// </summary>
        [ObservableProperty] private int _delay;
        [ObservableProperty] private int _maxPacketSize;
        
        [ObservableProperty] private RoutineModel _routine;

        /// <summary>
        /// Starts as UpdateNeeded, becomes Processing when Install runs and UpToDate on a
        /// successful upload result; BackButton returns the version only in the UpToDate state.
        /// </summary>
        [ObservableProperty] private FirmwareUpdateState _state = FirmwareUpdateState.UpdateNeeded;

        /// <summary>
        /// Combined progress across the three stages: the main chip reports as is, flex1 is offset
        /// by 100 and flex2 by 200. For example, flex1 at 40 percent shows 140.
        /// </summary>
        [ObservableProperty] private float _progress;

        [ObservableProperty] private string _whatsNews;

        [ObservableProperty] private string _newVersionAvailableMessage;

        [ObservableProperty] private string _generalProgressMessage;

        [ObservableProperty] private string _tempProgressMessage;

        /// <summary>
        /// Copied from the DriveModel. When true and all modules are selected, Install switches the
        /// device to boot firmware before uploading.
        /// </summary>
        private bool _isWorkFWState;

        /// <summary>
        /// Starts true and is cleared only when Init fetches a non-null binary, so Install does
        /// nothing before the fetch completes or after it fails.
        /// </summary>
        private bool _isBusy = true;

        private Bin _firmwareBin; 

        /// <summary>
        /// Set to the model's NewerFirmware and passed back in the navigation parameters on every
        /// exit route.
        /// </summary>
        private string _currentVersion;

        private string _progressMessage;

        private int _testIterations = 50;

        /// <summary>
        /// While true, ShowDeviceDisconnectedPopup is suppressed. It is set before SwitchToBootFW
        /// and when the main chip upload completes, and the flex progress handlers reset it to
        /// false.
        /// </summary>
        private bool _isProperDisconnect;

        private bool _isFWUpdated;

        #region Test imitation

        /// <summary>
        /// Loaded from SettingsService.IsFlexTestUpdate. When set, Init requests a fixed firmware
        /// version instead of the newer one, and Install uploads the selected module without
        /// switching to boot firmware.
        /// </summary>
        [ObservableProperty] private bool _isDEBUGFlexUpdated;
        #endregion

        private Modules _selectedModule;

        #endregion
        
        /// <summary>
        /// NegativePopupHelper reports failures and leads to the Drives tab; PopupHelper reports
        /// success and navigates back with the new version.
        /// </summary>
        public PopupHelper NegativePopupHelper { get; }
        public PopupHelper PopupHelper { get; }
        
        #region Constructor

        public FirmwareUpdateViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsDEBUGFlexUpdated = SettingsService.IsFlexTestUpdate;
            // Reset so the first upload failure can show the negative popup; the dismissal handler
            // resets it again.
            IsDeviceReconnectedPopupShowed = false;
            
            Delay = SettingsService.Delay;
            MaxPacketSize = SettingsService.MaxPacketSize;
            
            _isProperDisconnect = false;
            _logManager = IoCProvider.Resolve<ILogManager>();
            _apiService = IoCProvider.Resolve<IApiService>();
            _deviceManager = IoCProvider.Resolve<IDeviceManager>();

            PopupHelper = new PopupHelper();
            NegativePopupHelper = new PopupHelper();
        }

        /// <summary>
        /// An expected disconnect (boot switch or main chip finished) shows nothing. Otherwise the
        /// base popup is shown along with the negative popup, and dismissing the negative popup
        /// navigates to the Drives tab.
        /// </summary>
        public override void ShowDeviceDisconnectedPopup()
        {
            if (_isProperDisconnect) return;
            base.ShowDeviceDisconnectedPopup();
            NegativePopupHelper.ShowPopup();
        }
        #endregion
        
        /// <summary>
        /// Does nothing unless the parameters carry a DriveModel under NavParams.FirmwareUpdate; in
        /// that case _isBusy stays true and Install remains a no-op.
        /// </summary>
        public async void Init(IDictionary<string, object> navigationParameters)
        {
            if (navigationParameters != null && navigationParameters.TryGetValue(NavParams.FirmwareUpdate, out var data))
            {
                IsManyUpdates = false;
                if (data is DriveModel model)
                {
                    _isWorkFWState = model.IsWorkFWState;
                    _logManager.LogSummary($"model.IsWorkFWState = {model.IsWorkFWState}");
                    _logManager.LogSummary($"model.NewerFirmware = " + model.NewerFirmware);
                    _logManager.LogSummary($"model.ConfigurationModel.Device.Id = " + model.ConfigurationModel.Device.Id);
                    WhatsNews = model.NewerFirmwareDescription;
                    NewVersionAvailableMessage = string.Format(AppResources.NewVersionAvailable, model.NewerFirmware);
                    _currentVersion = model.NewerFirmware;

                    try
                    {
                        // Only the flexes are flashed when the device already reports the target
                        // version but its flexes are marked broken. For example, LastKnownVersion
                        // equal to NewerFirmware with AreFlexesBroken true gives Flexes; any other
                        // combination gives All.
                        if (model.LastKnownVersion == model.NewerFirmware && model.AreFlexesBroken) 
                            _selectedModule = Modules.Flexes;
                        else
                            _selectedModule = Modules.All;

                        var response = await _apiService.GetNewFirmwareBinAsync(model.ConfigurationModel.Device.Id, _isDEBUGFlexUpdated ? "1.5.17" : model.NewerFirmware);
                        // An unsuccessful response or null data shows the failure popup and leaves
                        // _isBusy true.
                        if (response.IsSuccess && response.Data != null)
                        {                        
                            _firmwareBin = response.Data;
                            _isBusy = false;                        
                        }   
                        else
                        {
                            NegativePopupHelper.ShowPopup();
                        }
                    }
                    catch (TokenExpiredException ex)
                    {
                        // An expired token is passed to DataManager's general error handling
                        // instead of the failure popup, and _isBusy stays true.
                        _logManager.LogSummary("Init = TokenExpiredException");
                        await DataManager.HandleGeneralErrorsAsync(ex);
                    }
                    catch (Exception)
                    {
                        _logManager.LogSummary("Init = Exception");
                        NegativePopupHelper.ShowPopup();
                    }
                }
            }
        }

        public void Refresh(IDictionary<string, object> navigationParameters)
        {

        }
        
        /// <summary>
        /// Both NegativePopupHelper events route to the same handler, so dismissing the failure
        /// popup either way navigates to the Drives tab.
        /// </summary>
        public void OnAppearing() 
        {
            PopupHelper.PrimaryButtonClicked += OnPrimaryButtonClicked;

            _deviceManager.FirmwareUploadResult += DeviceManagerOnFirmwareUploadResult;
            _deviceManager.DeviceReconnecting += DeviceManagerOnDeviceReconnecting;
            _deviceManager.DeviceReconnected += DeviceManagerOnDeviceReconnected;
            _deviceManager.FirmwareUploadProgressUpdated += OnFirmwareUploadProgressUpdated;
            _deviceManager.FirmwareFlex1UploadProgressUpdated += DeviceManagerOnFirmwareFlex1UploadProgressUpdated;
            _deviceManager.FirmwareFlex2UploadProgressUpdated += DeviceManagerOnFirmwareFlex2UploadProgressUpdated;

            NegativePopupHelper.PrimaryButtonClicked += NegativePopupHelper_PrimaryButtonClicked;
            NegativePopupHelper.HidePopupRequested += NegativePopupHelper_PrimaryButtonClicked;
        }
        
        /// <summary>
        /// Must remove exactly the handlers added in OnAppearing. Otherwise the next appearance
        /// would subscribe again and each event would run its handler twice.
        /// </summary>
        public void OnDisappearing()
        {
            PopupHelper.PrimaryButtonClicked -= OnPrimaryButtonClicked;
            _deviceManager.DeviceReconnecting -= DeviceManagerOnDeviceReconnecting;
            _deviceManager.DeviceReconnected -= DeviceManagerOnDeviceReconnected;
            _deviceManager.FirmwareUploadResult -= DeviceManagerOnFirmwareUploadResult;
            _deviceManager.FirmwareUploadProgressUpdated -= OnFirmwareUploadProgressUpdated;
            _deviceManager.FirmwareFlex1UploadProgressUpdated -= DeviceManagerOnFirmwareFlex1UploadProgressUpdated;
            _deviceManager.FirmwareFlex2UploadProgressUpdated -= DeviceManagerOnFirmwareFlex2UploadProgressUpdated;
            
            NegativePopupHelper.PrimaryButtonClicked -= NegativePopupHelper_PrimaryButtonClicked;
            NegativePopupHelper.HidePopupRequested -= NegativePopupHelper_PrimaryButtonClicked;
        }
        
        public void OnFirstAppearing()
        {
            
        }
        
        /// <summary>
        /// The reconnect events clear the per-chunk line and append a status line to the
        /// accumulated log.
        /// </summary>
        private void DeviceManagerOnDeviceReconnected(bool obj)
        {
            TempProgressMessage = string.Empty;
            
            _progressMessageBuilder.AppendLine("Reconnected.Ok");
            GeneralProgressMessage = _progressMessageBuilder.ToString();
        }

        private void DeviceManagerOnDeviceReconnecting(bool obj)
        {
            TempProgressMessage = string.Empty;
            
            _progressMessageBuilder.AppendLine("Rebooting... Please wait.");
            GeneralProgressMessage = _progressMessageBuilder.ToString();
        }

        /// <summary>
        /// Success shows the success popup and marks the page UpToDate. Failure shows the negative
        /// popup only once until its dismissal resets IsDeviceReconnectedPopupShowed. Install also
        /// calls this directly when the boot switch fails.
        /// </summary>
        private async void DeviceManagerOnFirmwareUploadResult(bool result)
        {
            if (result)
            {
                PopupHelper.ShowPopup();
                State = FirmwareUpdateState.UpToDate;
            }
            else
            {
                if (!IsDeviceReconnectedPopupShowed)
                {
                    IsDeviceReconnectedPopupShowed = true;
                    NegativePopupHelper.ShowPopup();                
                }
            }
        }

        /// <summary>
        /// Completion is detected only when CurrentChunkIndex equals TotalChunks, for example chunk
        /// 120 of 120. The main module is then marked installed, and a later disconnect no longer
        /// raises the disconnect popup.
        /// </summary>
        private void OnFirmwareUploadProgressUpdated(FirmwareUploadProgressInfo progressInfo)
        {
            Progress = progressInfo.ProgressPercent;
            TempProgressMessage = $"Debug: Uploading chunk {progressInfo.CurrentChunkIndex} of {progressInfo.TotalChunks}";
            
            if (progressInfo.CurrentChunkIndex == progressInfo.TotalChunks)
            {
                IsMainModuleInstalled = true;
                _isProperDisconnect = true;
                _progressMessageBuilder.AppendLine("Debug: Main chip was updated successfully");
                GeneralProgressMessage = _progressMessageBuilder.ToString();
            }
        }

        /// <summary>
        /// Re-enables the disconnect popup, since a disconnect during the flex upload counts as a
        /// failure, and offsets progress by 100 to follow the main stage.
        /// </summary>
        private void DeviceManagerOnFirmwareFlex1UploadProgressUpdated(FirmwareUploadProgressInfo progressInfo)
        {
            _isProperDisconnect = false;
            Progress = 100f + progressInfo.ProgressPercent;
            TempProgressMessage = $"Debug: (flex1) Uploading chunk {progressInfo.CurrentChunkIndex} of {progressInfo.TotalChunks}";
            
            if (progressInfo.CurrentChunkIndex == progressInfo.TotalChunks)
            {
                IsFlex1ModuleInstalled = true;
                _progressMessageBuilder.AppendLine("Debug: Flex1 chip was updated successfully");
                GeneralProgressMessage = _progressMessageBuilder.ToString();
            }
        }
        
        /// <summary>
        /// Offsets progress by 200 as the last stage. On its final chunk it also clears the
        /// per-chunk line, because no further upload messages follow.
        /// </summary>
        private void DeviceManagerOnFirmwareFlex2UploadProgressUpdated(FirmwareUploadProgressInfo progressInfo)
        {
            _isProperDisconnect = false;
            Progress = 200f + progressInfo.ProgressPercent;
            TempProgressMessage = $"Debug: (flex2) Uploading chunk {progressInfo.CurrentChunkIndex} of {progressInfo.TotalChunks}";
            
            if (progressInfo.CurrentChunkIndex == progressInfo.TotalChunks)
            {
                IsFlex2ModuleInstalled = true;
                TempProgressMessage = string.Empty;
                _progressMessageBuilder.AppendLine("Debug: Flex2 chip was updated successfully");
                GeneralProgressMessage = _progressMessageBuilder.ToString();
            }
        }
        
        /// <summary>
        /// Resets the once-only failure flag and navigates to the absolute Drives tab route,
        /// passing the version under the error key.
        /// </summary>
        private async void NegativePopupHelper_PrimaryButtonClicked(object sender, EventArgs e)
        {
            IsDeviceReconnectedPopupShowed = false;
            var data = new Dictionary<string, object>
            {
                {
                    NavParams.FirmwareUpdateErrorBack, _currentVersion
                }
            };

            await NavigationService.NavigateToRouteAsync("//Tabs/Drives", data, true);
        }

        /// <summary>
        /// Closes the success popup by navigating back with the version under FirmwareUpdateBack.
        /// </summary>
        private async void OnPrimaryButtonClicked(object sender, EventArgs e)
        {
            var data = new Dictionary<string, object>
            {
                {
                    NavParams.FirmwareUpdateBack, _currentVersion
                }
            };
            await NavigationService.NavigateBackAsync(data, true);
        }
        #region Commands
        
        /// <summary>
        /// Returns at once while the binary isn't loaded. The updating and navigation-lock flags
        /// are set for the whole run, and the finally block clears them even if an upload call
        /// throws.
        /// </summary>
        [RelayCommand]
        private async Task Install()
        {
            _logManager.LogSummary($"Install = start _isBusy {_isBusy}");
            if (_isBusy) return; 
            try
            {
                SettingsService.IsUpdating = true;
                SettingsService.IsNavigationLocked = true;
                SettingsService.Delay = Delay;
                SettingsService.MaxPacketSize = MaxPacketSize;
            
                State = FirmwareUpdateState.Processing;
                // Clears the previous run's status lines so the log shows only this attempt.
                _progressMessageBuilder.Clear();
                GeneralProgressMessage = string.Empty;
                TempProgressMessage = string.Empty;

                // The flex test path uploads the selected module directly, without the
                // work-firmware checks.
                if (_isDEBUGFlexUpdated)
                {
                    _logManager.LogSummary($"Install = _isDEBUGFlexUpdated true");
                    await _deviceManager.UploadFirmwareAsync(_firmwareBin,  _selectedModule);
                }
                else
                {
                    _logManager.LogSummary($"Install = _isDEBUGFlexUpdated false");
                
                    // In work-firmware state, a full update first switches to boot firmware, while
                    // a flexes-only update uploads directly. Outside that state the code always
                    // uploads All, whatever was selected.
                    if (_isWorkFWState)
                    {
                        if (_selectedModule == Modules.All)
                        {
                            // Set before the switch so the disconnect it causes does not show the
                            // disconnect popup.
                            _isProperDisconnect = true;
                            if (await _deviceManager.SwitchToBootFW())
                            {
                                _logManager.LogSummary($"Install = SwitchToBootFW success");
                                await _deviceManager.UploadFirmwareAsync(_firmwareBin, _selectedModule);
                            }
                            else
                            {
                                _logManager.LogSummary($"Install = SwitchToBootFW fail");
                                // Reuses the upload failure path so a failed boot switch shows the
                                // same once-only failure popup.
                                DeviceManagerOnFirmwareUploadResult(false);
                            }
                        }
                        else if (_selectedModule == Modules.Flexes)
                        {
                            _logManager.LogSummary($"Install only Modules.Flexes");
                            await _deviceManager.UploadFirmwareAsync(_firmwareBin, _selectedModule);
                        }   
                    }
                    else
                        await _deviceManager.UploadFirmwareAsync(_firmwareBin, Modules.All);
                }
            }
            finally
            {
                SettingsService.IsUpdating = false;
                SettingsService.IsNavigationLocked = false;
            }
        }

        [RelayCommand]
        private async Task SendLog()
        {
            // Hands the collected log to LogManager's sharing flow.
            await LogManager.ShareLogAsync();
        }
        
        /// <summary>
        /// Returns the new version to the previous page only after a successful update; otherwise
        /// it navigates back without parameters.
        /// </summary>
        [RelayCommand]
        private async Task BackButton()
        {
            if (State == FirmwareUpdateState.UpToDate)
            {
                var data = new Dictionary<string, object>
                {
                    {
                        NavParams.FirmwareUpdateBack, _currentVersion
                    }
                };
                await NavigationService.NavigateBackAsync(data, true);
            }
            else
            {
                await NavigationService.NavigateBackAsync();
            }
        }

        /// <summary>
        /// Always returns the version, whatever the current State.
        /// </summary>
        [RelayCommand]
        private async Task BackToDrive()
        {
            var data = new Dictionary<string, object>
            {
                {
                    NavParams.FirmwareUpdateBack, _currentVersion
                }
            };
            await NavigationService.NavigateBackAsync(data, true);
        }
        #endregion

        private INavigatedAware? _navigatedAwareImplementation;

        /// <summary>
        /// Records this page as the navigation target in settings, then logs the user action.
        /// </summary>
        public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
        {
            SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.FirmwareUpdatePage;
            LogManager.LogUserActions();
        }

        /// <summary>
        /// Records this page as the one being left; unlike OnNavigatedTo, it does not call
        /// LogUserActions.
        /// </summary>
        public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
        {
            SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.FirmwareUpdatePage;
        }

        public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
        {
            
        }
    }
}
