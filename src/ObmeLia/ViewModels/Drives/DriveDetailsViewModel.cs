/*
 * View model for a single drive's detail page in the Drives tab. Init stores the DriveModel passed
 * under DriveDetails in ProductModel, which both commands then read. BuyDrive forwards the whole
 * model to the cart page, and ConnectDrive sends its Id back to the previous page. Connection-lost
 * popup handling works as on the brand model page: handlers are attached in OnAppearing and
 * removed in OnDisappearing, and either popup event leads to the Drives tab root. Navigation
 * events record this page's name for user action logging.
 */
using System.Collections.ObjectModel;
using System.Net.Http.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.Constants;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views.Shop;

namespace ObmeLia.ViewModels.Drives
{
    [TabParent(TabItemEnum.Drives)]
    public partial class DriveDetailsViewModel : BaseViewModel, IInitializable, IPageLifecycleAware, INavigatedAware
    {
        public PopupHelper ConnectionLostNegPopupHelper { get; }
        protected IStorageManager _storageManager;

        [ObservableProperty]
        private DriveModel _productModel = null!;
        [ObservableProperty]
        private ObservableCollection<ShopSubscription> _bundleSubscriptions = null!;
        [ObservableProperty]
        private string _title = null!;

        public DriveDetailsViewModel(INavigationService navigationService) : base(navigationService)
        {
            _storageManager = IoCProvider.Resolve<IStorageManager>();

            ConnectionLostNegPopupHelper = new PopupHelper();
        }

        /// <summary>
        /// Serves as the handler for both PrimaryButtonClicked and HidePopupRequested. It resets
        /// the reconnected flag, stores the Drives root path and navigates there with
        /// RoutineDetailsErrorBack set to an empty string.
        /// </summary>
        private async void ConnectionLostNegPopupHelper_PrimaryButtonClicked(object sender, EventArgs e)
        {
            IsDeviceReconnectedPopupShowed = false;
            Dictionary<string, object> data = new()
            {
                { NavParams.RoutineDetailsErrorBack, string.Empty }
            };
            SettingsService.DrivesTabPath = "//Tabs/Drives";
            await NavigationService.NavigateToRouteAsync("//Tabs/Drives", data, true);
        }

        public override void ShowDeviceDisconnectedPopup()
        {
            base.ShowDeviceDisconnectedPopup();
            // The base popup logic runs before this page's own popup is shown.
            ConnectionLostNegPopupHelper.ShowPopup();
        }

        public async void Init(IDictionary<string, object>? navigationParameters)
        {
            // If the DriveDetails key is missing or its value is not a DriveModel, ProductModel
            // keeps whatever value it already had.
            if (navigationParameters != null && navigationParameters.TryGetValue(NavParams.DriveDetails, out var data))
            {
                if (data is DriveModel productModel)
                {
                    ProductModel = productModel;
                }
            }
        }

        public void Refresh(IDictionary<string, object>? navigationParameters)
        {
        }

        public void OnAppearing()
        {
            ConnectionLostNegPopupHelper.PrimaryButtonClicked += ConnectionLostNegPopupHelper_PrimaryButtonClicked;
            ConnectionLostNegPopupHelper.HidePopupRequested += ConnectionLostNegPopupHelper_PrimaryButtonClicked;
        }

        public void OnDisappearing()
        {
            ConnectionLostNegPopupHelper.PrimaryButtonClicked -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;
            ConnectionLostNegPopupHelper.HidePopupRequested -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;
        }

        public void OnFirstAppearing()
        {
        }

        [RelayCommand]
        private async Task BuyDrive()
        {
            // The cart page receives the full DriveModel under the Cart key, not just its id.
            Dictionary<string, object> data = new()
            {
                { NavParams.Cart, ProductModel }
            };
            await NavigationService.NavigateAsync<CartPage>(data, true);
        }

        [RelayCommand]
        private async Task ConnectDrive()
        {
            Dictionary<string, object> data = new()
            {
                { NavParams.Connect, ProductModel.Id }
            };
            // This goes back rather than forward, handing the drive's Id to the previous page
            // under the Connect key.
            await NavigationService.NavigateBackAsync(data, true);
        }

        public void OnNavigatedTo(IDictionary<string, object>? navigationParameters)
        {
            // The page name is stored before LogUserActions is called.
            SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.DriveDetailsPage;
            LogManager.LogUserActions();
        }

        public void OnNavigatedFrom(IDictionary<string, object>? navigationParameters)
        {
            // Only the departure name is recorded here; no log call is made.
            SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.DriveDetailsPage;
        }

        public void OnNavigatingFrom(IDictionary<string, object>? navigationParameters)
        {
        }
    }
}
