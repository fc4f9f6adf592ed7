/*
 * Runs the PDF viewer page. Init reads a URL from the navigation parameters and passes it to the
 * download service. The returned local path is exposed as PdfPath. IsLoading is raised around the
 * work, and HasError plus a message is set when the URL is missing or anything throws. While the
 * page is on screen, one handler listens to the connection-lost popup and sends the user to the
 * Drives tab; OnAppearing attaches it and OnDisappearing removes it. The navigation callbacks
 * store this page's name for user-action logging.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Mvvm.Nucleus.Maui;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.ViewModels.Base;
using ObmeLia.Core;
using ObmeLia.Interfaces;
using Microsoft.Extensions.Caching.Memory;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels
{
    /// <summary>
    /// ViewModel for the PDF viewer page.
    /// </summary>
    [TabParent(TabItemEnum.Drives)]
    public partial class PDFViewViewModel : BaseViewModel, IInitializable, IPageLifecycleAware, INavigatedAware
    {
        [ObservableProperty]
        private string? _pdfPath;

        [ObservableProperty]
        private bool _isLoading;

        [ObservableProperty]
        private bool _hasError;

        [ObservableProperty]
        private string _errorMessage;

        /// <summary>
        /// The helper class used to manage the negative popup interactions on the PDF viewer page.
        /// </summary>
        public PopupHelper ConnectionLostNegPopupHelper { get; set; }

        /// <summary>
        /// Resolved from the IoC container in the constructor rather than injected, and used only
        /// by Init.
        /// </summary>
        private readonly IPdfDownloadService _pdfDownloadService;

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFViewViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">Navigation service which is typically resolved through dependency injection when the page is being constructed.</param>
        public PDFViewViewModel(INavigationService navigationService) : base(navigationService)
        {
            _pdfDownloadService = IoCProvider.Resolve<IPdfDownloadService>();
            ConnectionLostNegPopupHelper = new PopupHelper();
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, so the page watches IsLoading and
        /// PdfPath instead. PdfPath stays null on every failure path.
        /// </summary>
        public async void Init(IDictionary<string, object>? navigationParameters)
        {
            try
            {
                IsLoading = true;

                // A null dictionary and a missing key both take the missing-parameters branch.
                if (navigationParameters != null && navigationParameters.TryGetValue(NavParams.PdfView, out var urlObj))
                {
                    // If the value is not a string, the as cast yields null and it is treated like
                    // an empty URL.
                    var pdfUrl = urlObj as string;
                    if (!string.IsNullOrEmpty(pdfUrl))
                    {
                        // Any exception thrown while downloading or saving is caught below and
                        // reported as a connection problem.
                        PdfPath = await _pdfDownloadService.DownloadAndSavePdfAsync(pdfUrl);
                    }
                    else
                    {
                        HasError = true;
                        ErrorMessage = "URL PDF не предоставлен.";
                    }
                }
                else
                {
                    HasError = true;
                    ErrorMessage = "Параметры навигации отсутствуют.";
                }
            }
            catch (Exception)
            {
                HasError = true;
                ErrorMessage = "Не удалось загрузить PDF. Проверьте подключение к интернету.";
            }
            finally
            {
                // This is in finally so the loading flag clears after success, missing input and
                // exceptions alike.
                IsLoading = false;
            }
        }

        #region Public Methods
        /// <summary>
        /// The method that is used to queue the BLE Disconnection Negative Popup Helper.
        /// Overridden from the generic BaseViewModel.
        /// </summary>
        public override void ShowDeviceDisconnectedPopup()
        {
            // Call the generic logic first.
            base.ShowDeviceDisconnectedPopup();

            // The base logic always runs first. Only the popup itself is held back while
            // SettingsService.IsUpdating is true.
            if (!SettingsService.IsUpdating)
            {
                // Show the popup.
                this.ConnectionLostNegPopupHelper.ShowPopup();
            }

        }
        #endregion


        #region RelayCommand(PDF)
        //Back button, returns back to the previous page.
        [RelayCommand]
        private async Task PDFViewerBack()
        {
            // The PDFViewerBack flag lets the previous page tell that it is returning from the
            // viewer.
            await NavigationService.NavigateBackAsync(new Dictionary<string, object>()
            {
                { NavParams.PDFViewerBack, true }
            });
        }
        #endregion

        public void Refresh(IDictionary<string, object>? navigationParameters)
        {
        }
        #region EventHandlers

        /// <summary>
        /// Handles both the popup's primary button and its hide request, so either one leads to the
        /// Drives tab.
        /// </summary>
        private async void ConnectionLostNegPopupHelper_PrimaryButtonClicked(object? sender, EventArgs e)
        {
            var data = new Dictionary<string, object>
            {
                { NavParams.RoutineDetailsErrorBack, String.Empty }
            };

            //Reset the drives tab path, and navigate to the Drives Page.
            SettingsService.DrivesTabPath = "//Tabs/Drives";
            // The stored tab path and the navigation target are the same value, because the route
            // is assigned to SettingsService just before it is used.
            await NavigationService.NavigateToRouteAsync(SettingsService.DrivesTabPath, data);
        }
        #endregion

        #region IPageLifecycleAware

        /// <summary>
        /// Detaching before attaching keeps the handler count at one, so repeated appearances do
        /// not stack navigations.
        /// </summary>
        void IPageLifecycleAware.OnAppearing()
        {
            // Remove first (if existing)
            ConnectionLostNegPopupHelper.PrimaryButtonClicked -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;
            ConnectionLostNegPopupHelper.HidePopupRequested -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;

            // Then add
            ConnectionLostNegPopupHelper.PrimaryButtonClicked += ConnectionLostNegPopupHelper_PrimaryButtonClicked;
            // This is wired to the same handler as the primary button, so dismissing the popup
            // also navigates to Drives.
            ConnectionLostNegPopupHelper.HidePopupRequested += ConnectionLostNegPopupHelper_PrimaryButtonClicked;
        }

        void IPageLifecycleAware.OnDisappearing()
        {
            // With these removed, popup events raised while the page is off screen no longer reach
            // this page's navigation.
            ConnectionLostNegPopupHelper.PrimaryButtonClicked -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;
            ConnectionLostNegPopupHelper.HidePopupRequested -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;
        }

        void IPageLifecycleAware.OnFirstAppearing()
        {
        }

        #endregion


        #region INavigatedAware
        public void OnNavigatedTo(IDictionary<string, object>? navigationParameters)
        {
            // Only arrival triggers LogUserActions. OnNavigatedFrom stores the page name without
            // logging.
            SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.PDFPage;
            LogManager.LogUserActions();
        }

        public void OnNavigatedFrom(IDictionary<string, object>? navigationParameters)
        {
            SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.PDFPage;
        }

        public void OnNavigatingFrom(IDictionary<string, object>? navigationParameters)
        {
        }
        #endregion

    }
}
