/*
 * View model for a page that lists the models of one brand in the Drives tab. Init takes a Brand
 * from the navigation parameters and copies each of its models into BrandModels, first setting
 * HasManual from the matching part model held by the data manager. It also sets Title and the
 * State string, which the page can use to switch between a list and an empty view. OnAppearing
 * attaches the connection-lost popup handlers and OnDisappearing detaches them, so the popup acts
 * only while the page is shown. Commands open a model's PDF manual or its routines page, and
 * OnNavigatedTo logs the visit and reloads routines when online.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Networking;
using Mvvm.Nucleus.Maui;
using ObmeLia.Constants;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views;
using ObmeLia.Views.Drives;

namespace ObmeLia.ViewModels.Drives
{
    [TabParent(TabItemEnum.Drives)]
    public partial class CarModelDetailsViewModel : BaseViewModel, IInitializable, INavigatedAware, IPageLifecycleAware
    {
        private readonly IShopManager _shopManager;
        private readonly IDataManager _dataManager;

        /// <summary>
        /// Shown on device disconnect; while the page is visible, both its primary button and its
        /// hide request return to the Drives tab root.
        /// </summary>
        public PopupHelper ConnectionLostNegPopupHelper { get; }
        [ObservableProperty]
        private ObservableCollection<BrandModel> _brandModels = null!;
        [ObservableProperty]
        private string _title = null!;
        [ObservableProperty]
        private string _state = "Items";

        public CarModelDetailsViewModel(INavigationService navigationService) : base(navigationService)
        {
            _shopManager = IoCProvider.Resolve<IShopManager>();
            _dataManager = IoCProvider.Resolve<IDataManager>();

            ConnectionLostNegPopupHelper = new PopupHelper();
        }

        /// <summary>
        /// Handles both popup events. It clears the reconnected flag, records the Drives root as
        /// the tab path and then navigates there, passing RoutineDetailsErrorBack with an empty
        /// value.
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
            // The base behaviour runs first, then this page's own popup is shown.
            ConnectionLostNegPopupHelper.ShowPopup();
        }

        public void Init(IDictionary<string, object>? navigationParameters)
        {
            // Nothing changes unless the CarModelDetails key is present. If the key is present but
            // its value is not a Brand, BrandModels becomes empty while Title and State keep their
            // earlier values.
            if (navigationParameters != null && navigationParameters.TryGetValue(NavParams.CarModelDetails, out var value))
            {
                BrandModels = [];
                if (value is Brand brandModelDetails)
                {
                    BrandModels.Clear();
                    foreach (var brandModel in brandModelDetails.Models)
                    {
                        // This is a linear search per model. When no part model has the id,
                        // HasManual keeps its existing value. The flag is written onto the Brand's
                        // own model instances, so the passed Brand sees the change too.
                        var partModel = _dataManager.PartModels.PartModels.FirstOrDefault(pm => pm.Id == brandModel.PartModelId);
                        if (partModel != null)
                            brandModel.HasManual = partModel.HasManual;
                        BrandModels.Add(brandModel);
                    }
                    Title = brandModelDetails.Name;
                    // For example, a brand with zero models yields "NoItems".
                    State = BrandModels.Any() ? "Items" : "NoItems";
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
        private async Task ShowManual(BrandModel model)
        {
            // The PartModelId is substituted into the PartModelPDFURL format string, and the
            // resulting URL reaches PDFViewPage under the PdfView key.
            var url = string.Format(Constants.Constants.PartModelPDFURL, model.PartModelId);
            Dictionary<string, object> data = new()
            {
                { NavParams.PdfView, url }
            };
            await NavigationService.NavigateAsync<PDFViewPage>(data, true);
        }

        [RelayCommand]
        private async Task OpenRoutines(BrandModel model)
        {
            // The balance is awaited before navigating. The routines page receives the tuple
            // (name, part model id, balance), and the name is empty when no part model matches the
            // id.
            var partModel = _dataManager.GetPartModelByID(model.PartModelId);
            var balance = await _shopManager.GetMyBalanceAsync();
            var name = partModel == null ? string.Empty : partModel.Name;
            var partModelId = model.PartModelId;
            Dictionary<string, object> data = new()
            {
                { NavParams.Routines, new Tuple<string, string, int>(name, partModelId, balance) }
            };
            await NavigationService.NavigateAsync<RoutinesPage>(data, true);
        }

        /// <summary>
        /// The visit is logged first. The routine reload runs only when NetworkAccess is Internet;
        /// otherwise it is skipped without notice.
        /// </summary>
        public async void OnNavigatedTo(IDictionary<string, object>? navigationParameters)
        {
            SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.CarModelDetailsPage;
            LogManager.LogUserActions();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await _dataManager.GetFreshAllRoutinesAsync();
            }
        }

        public void OnNavigatedFrom(IDictionary<string, object>? navigationParameters)
        {
            // Only the page name is recorded here; unlike OnNavigatedTo, no log call follows.
            SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.CarModelDetailsPage;
        }

        public void OnNavigatingFrom(IDictionary<string, object>? navigationParameters)
        {
        }
    }
}
