/*
 * Tracks whether Bluetooth and location are switched on and granted to the app, and combines them
 * into one flag that is true only when all four hold. Each setter notifies that combined flag and
 * calls an overridable hook, so subclasses can react to any single change. The refresh method
 * reads current status from the phone action service and can go on to request missing access,
 * asking for Bluetooth before location.
 */
using ObmeLia.Helpers;
using ObmeLia.Services.PhoneAction;
using Microsoft.Maui.Devices;
using Mvvm.Nucleus.Maui;

namespace ObmeLia.ViewModels.Base
{   
    public abstract class BasePermissionsViewModel : BaseViewModel
    {
        private bool _isBluetoothEnabled;
        private bool _isBluetoothAccess;
        private bool _isLocationAvailable;
        private bool _isLocationAccess;

        public bool IsBluetoothEnabled
        {
            get => _isBluetoothEnabled;
            set
            {
                SetProperty(ref _isBluetoothEnabled, value);
                // The combined flag is computed from this value, so bindings must be told to
                // re-read it.
                OnPropertyChanged(nameof(IsBleProperAccess));
                IsBluetoothEnabledChange(value);
            }
        }

        public bool IsBluetoothAccess
        {
            get => _isBluetoothAccess;
            set
            {
                SetProperty(ref _isBluetoothAccess, value);
                OnPropertyChanged(nameof(IsBleProperAccess));
                IsBluetoothAccessChange(value);
            }
        }

        public bool IsLocationAvailable
        {
            get => _isLocationAvailable;
            set
            {
                SetProperty(ref _isLocationAvailable, value);
                OnPropertyChanged(nameof(IsBleProperAccess));
                IsLocationAvailableChange(value);
            }
        }

        public bool IsLocationAccess
        {
            get => _isLocationAccess;
            set
            {
                // Only this setter checks the SetProperty result, skipping the notification and
                // hook when the value is unchanged; the other three setters fire both on every
                // assignment.
                if (SetProperty(ref _isLocationAccess, value))
                {
                    OnPropertyChanged(nameof(IsBleProperAccess));
                    IsLocationAccessChange(value);
                }
            }
        }

        public bool IsBleProperAccess => IsLocationAccess && IsLocationAvailable && IsBluetoothAccess && IsBluetoothEnabled;

        protected IPhoneActionService PhoneActionService { get; }

        public BasePermissionsViewModel(IPhoneActionService phoneActionService, INavigationService navigationService) : base(navigationService)
        {
            PhoneActionService = phoneActionService;

            // These setters run the virtual hooks before any subclass constructor body has
            // executed.
            IsBluetoothEnabled = true;
            IsBluetoothAccess = true;
            IsLocationAvailable = true;
            // Writing the field directly means no notification and no IsLocationAccessChange call
            // happen during construction.
            _isLocationAccess = true;
        }

        private Task OpenLocationSettingAsync()
        {
            // The continuation refreshes again once the settings call completes, catching changes
            // made there.
            PhoneActionService.OpenLocationSettingsAsync()
                .ContinueWith(result => RefreshLocationAndBluetoothStatus())
                .Forget();

            // The returned task is an immediate refresh, not the one that follows the settings
            // call.
            return RefreshLocationAndBluetoothStatus();
        }

        private Task RequestLocationPermissionAsync()
        {
            PhoneActionService.RequestLocationAccessAsync()
                .ContinueWith(result => RefreshLocationAndBluetoothStatus())
                .Forget();

            // Callers do not wait for the user's answer; the continuation updates status later.
            return Task.CompletedTask;
        }

        public async Task RequestBluetoothPermissionAsync()
        {
            bool isDone = await PhoneActionService.RequestBluetoothAccessAsync();
            await RefreshLocationAndBluetoothStatus();

            // On Android a refused request falls back to opening the app settings so access can be
            // granted there.
            if (!isDone && DeviceInfo.Platform == DevicePlatform.Android)
            {
                await PhoneActionService.OpenApplicationSettingsAsync();
            }
        }

        protected virtual void IsBluetoothEnabledChange(bool value) { }

        protected virtual void IsBluetoothAccessChange(bool value) { }

        protected virtual void IsLocationAvailableChange(bool value) { }

        protected virtual void IsLocationAccessChange(bool value) { }

        /// <summary>
        /// IsBluetoothEnabled is not read here and keeps its last assigned value.
        /// </summary>
        protected async Task RefreshLocationAndBluetoothStatus(bool requestMissingPermission = false)
        {
            IsLocationAccess = await PhoneActionService.HaveLocationAccessAsync();
            IsLocationAvailable = PhoneActionService.IsLocationAvailable();
            IsBluetoothAccess = await PhoneActionService.HaveBluetoothAccessAsync();

            if (requestMissingPermission)
            {
                await RequestAccessAsync();
            }
        }

        protected async Task RequestAccessAsync()
        {
            if (!IsBluetoothAccess)
            {
                IsBluetoothAccess = await PhoneActionService.RequestBluetoothAccessAsync(true);

                if (!IsBluetoothAccess)
                {
                    // With Bluetooth still refused, location access is never requested.
                    return;
                }
            }

            if (!IsLocationAccess)
            {
                IsLocationAccess = await PhoneActionService.RequestLocationAccessAsync(true);
            }
        }
    }
}
