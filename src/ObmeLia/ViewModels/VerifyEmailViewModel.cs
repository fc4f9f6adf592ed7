/*
 * View model for a page where the user types an emailed code, in one of three flows picked by the
 * navigation key that arrives: sign-up, password reset, or activation of an inactive user. Init
 * sets the flow flag and title, asks the server for a code in the activation flow, and starts a
 * countdown that refreshes the resend message. ActivateAccount and CreateNewPass send the typed
 * code, and a successful activation shows a popup. The popup's events are subscribed only while
 * the page is visible, and they send the user back to login. Resend clears the code, restarts the
 * countdown and requests a new code at the same time.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.ApplicationResources;
using ObmeLia.Constants;
using ObmeLia.Core;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.ViewModels.Base;
using System.Diagnostics.CodeAnalysis;

namespace ObmeLia.ViewModels
{
    public partial class VerifyEmailViewModel : BaseViewModel, IInitializable, IPageLifecycleAware, INavigatedAware
    {
        #region Fields

        private readonly IApiService _apiService;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Init sets at most one of the three flow flags, because its branches are an else-if
        /// chain.
        /// </summary>
        [ObservableProperty]
        private bool _fromSignUp;

        [ObservableProperty]
        private bool _fromActivateUser;

        [ObservableProperty]
        private bool _fromResetPass;

        /// <summary>
        /// True while StartCountdownAsync runs; its finally block resets it even when the loop ends
        /// with an exception.
        /// </summary>
        [ObservableProperty]
        private bool _isBusy;

        /// <summary>
        /// ActivateAccount sets this true at its start and back to false only when the code is
        /// blank.
        /// </summary>
        [ObservableProperty]
        private bool _isSoftCheck;

        /// <summary>
        /// Flags blank input; IsActivationCodeWarningMessageVisible below is set instead when the
        /// server rejects or fails on a code.
        /// </summary>
        [ObservableProperty]
        private bool _hasActivationCodeWarnings;

        [ObservableProperty]
        private bool _isActivationCodeWarningMessageVisible;

        [ObservableProperty]
        private string _activationCode;

        [ObservableProperty]
        private string _remainSecondsMessage;

        [ObservableProperty]
        private string _checkYourEmailMessage;

        [ObservableProperty]
        private string _title;

        [ObservableProperty]
        private string _buttonText;

        [ObservableProperty]
        private string _buttonDescription;

        /// <summary>
        /// Each StartCountdownAsync call replaces this source, and that countdown stops early only
        /// if this source's token is cancelled.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Comes from the SignUp or ResetPass parameter and stays null in the activation flow;
        /// CreateNewPass and Resend read it.
        /// </summary>
        private string _emailValue;
        private string _userPassword;
        #endregion

        public PopupHelper PopupHelper { get; }
        #region Constructors
        public VerifyEmailViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Both services come from the container, not from constructor parameters.
            _settingsService = IoCProvider.Resolve<ISettingsService>();
            _apiService = IoCProvider.Resolve<IApiService>();
            PopupHelper = new PopupHelper();
            FromActivateUser = false;
            ButtonText = AppResources.LogIn;
            ButtonDescription = AppResources.YourAccountNowVerified;
        }
        #endregion
        #region IInitializable
        /// <summary>
        /// Keys are checked in the order SignUp, ResetPass, ActivateUser, and the first match wins.
        /// Because the method is async void, the caller cannot await it, and it finishes only after
        /// the countdown ends. A value that is not a string becomes null through the cast, so that
        /// branch sets only the flag and title.
        /// </summary>
        public async void Init(IDictionary<string, object> navigationParameters)
        {
            if (navigationParameters != null &&
               navigationParameters.TryGetValue(NavParams.SignUp, out var email))
            {
                FromSignUp = true;
                Title = AppResources.Verification;
                _emailValue = email as string;
                if (!string.IsNullOrEmpty(_emailValue))
                {
                    CheckYourEmailMessage = string.Format(AppResources.CheckYourEmail_D, _emailValue);
                    await StartCountdownAsync(Constants.Constants.ResendNewCodeTime);
                }
            }
            else if (navigationParameters != null &&
               navigationParameters.TryGetValue(NavParams.ResetPass, out var resetEmail))
            {
                FromResetPass = true;
                Title = AppResources.ResetPassword;
                _emailValue = resetEmail as string;
                if (!string.IsNullOrEmpty(_emailValue))
                {
                    CheckYourEmailMessage = string.Format(AppResources.CheckYourEmail_D, _emailValue);
                    await StartCountdownAsync(Constants.Constants.ResendNewCodeTime);
                }
            }
            else if (navigationParameters != null &&
               navigationParameters.TryGetValue(NavParams.ActivateUser, out var pass))
            {
                FromActivateUser = true;
                Title = AppResources.Verification;
                _userPassword = pass as string;
                // With no stored profile id, no code is requested and no countdown starts.
                if (!string.IsNullOrEmpty(SettingsService.UserProfile.Id))
                {
                    // The code request finishes before the message and countdown start;
                    // SendCodeForNonActiveUserAsync reports its own errors and does not rethrow
                    // them.
                    await SendCodeForNonActiveUserAsync(SettingsService.UserProfile.Id);
                    CheckYourEmailMessage = string.Format(AppResources.CheckYourVerifyEmail_D, SettingsService.UserProfile.Email);
                    await StartCountdownAsync(Constants.Constants.ResendNewCodeTime);
                }
            }
        }

        public void Refresh(IDictionary<string, object> navigationParameters)
        {
        }
        #endregion
        #region IPageLifecycleAware
        public void OnAppearing()
        {
            // Dismissing the popup is handled the same way as pressing its primary button.
            // OnDisappearing removes both handlers, so repeated appearances do not stack up
            // subscriptions.
            PopupHelper.PrimaryButtonClicked += OnButtonClicked;
            PopupHelper.HidePopupRequested += OnButtonClicked;
        }

        public void OnDisappearing()
        {
            PopupHelper.PrimaryButtonClicked -= OnButtonClicked;
            PopupHelper.HidePopupRequested -= OnButtonClicked;
        }

        public void OnFirstAppearing()
        {
        }
        #endregion
        #region Commands
        [RelayCommand]
        private async Task CreateNewPass()
        {
            try
            {
                // Needs _emailValue to be set by the reset-password flow; a null value makes Trim
                // throw, and the general catch then handles it. A null code is passed as null.
                var data = await _apiService.RequestChangePasswordAsync(_emailValue.Trim(), ActivationCode?.Trim());
                if (data.IsSuccess)
                {
                    // The server's token goes back to the previous page under the CreateNewPass
                    // key.
                    await NavigationService.NavigateBackAsync(new Dictionary<string, object>() { { NavParams.CreateNewPass, data.Data.Token } }, true);
                }
                else
                {
                    IsActivationCodeWarningMessageVisible = true;
                }
            }
            catch (CommonWrongServerDataException e)
            {
                // The warning shows only when the server message equals ForgotCodeMessage; any
                // other wrong-data message hides it.
                IsActivationCodeWarningMessageVisible = e.Message.Equals(Constants.Constants.ForgotCodeMessage);
            }
            catch (Exception e)
            {
                await DataManager.HandleGeneralErrorsAsync(e);
            }
        }

        async Task SendCodeForNonActiveUserAsync(string userId)
        {
            try
            {
                await _apiService.SendCodeForNonActiveUserAsync(userId);
            }
            catch (Exception e)
            {
                await DataManager.HandleGeneralErrorsAsync(e);
            }
        }
        
        [RelayCommand]
        private async Task ActivateAccount()
        {
            // Warnings from an earlier attempt are cleared before each new check.
            IsSoftCheck = true;
            HasActivationCodeWarnings = false;
            IsActivationCodeWarningMessageVisible = false;
            if (string.IsNullOrWhiteSpace(ActivationCode))
            {
                IsSoftCheck = false;
                HasActivationCodeWarnings = true;
                return;
            }

            try
            {
                var data = await _apiService.ActivateAccountAsync(ActivationCode.Trim());
                if (data.IsSuccess)
                {
                    PopupHelper.ShowPopup();
                }
                else
                {
                    IsActivationCodeWarningMessageVisible = true;
                }
            }
            catch (Exception e)
            {
                IsActivationCodeWarningMessageVisible = true;
                await DataManager.HandleGeneralErrorsAsync(e);
            }
        }
       
        /// <summary>
        /// Counts from startSeconds down to 0 inclusive, with a one-second wait after each message.
        /// For example, 3 shows 3, 2, 1 and 0 and takes about four seconds. If the token is
        /// cancelled, Task.Delay throws, and IsBusy is still reset.
        /// </summary>
        public async Task StartCountdownAsync(int startSeconds)
        {
            IsBusy = true;
            _cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _cancellationTokenSource.Token;
            try
            {
                for (int i = startSeconds; i >= 0; i--)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    RemainSecondsMessage = string.Format(AppResources.ResendNewData, i);
                    await Task.Delay(1000, cancellationToken);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        [RelayCommand]
        private async Task Resend()
        {
            try
            {
                ActivationCode = string.Empty;
                // The countdown is started without being awaited, so the timer runs while the new
                // code is requested. Awaiting it afterwards keeps the command running until the
                // countdown ends; if the request throws, the catch is reached without awaiting the
                // countdown.
                var countdownTask = StartCountdownAsync(Constants.Constants.ResendNewCodeTime);
                if (FromActivateUser)
                {
                    await SendCodeForNonActiveUserAsync(SettingsService.UserProfile.Id);
                }
                else
                {
                    // Outside the activation flow, the code goes to the stored email address.
                    await _apiService.GetVerificationCodeAsync(_emailValue);
                }
                await countdownTask;
            }
            catch (Exception e)
            {
                await DataManager.HandleGeneralErrorsAsync(e);
            }
        }

        [RelayCommand]
        private async Task GoBack()
        {
            await NavigationService.NavigateBackAsync(new Dictionary<string, object>() { { NavParams.LoginBack, true } }, true);
        }
        
        /// <summary>
        /// This handler is async void because it handles events. Both flows return to login with
        /// the LoginBack flag: activation first calls DeletePaths, and the other flows turn off
        /// IsRememberMe.
        /// </summary>
        private async void OnButtonClicked(object sender, EventArgs e)
        {
            if (FromActivateUser)
            {
                _settingsService.DeletePaths();
                await NavigationService.NavigateBackAsync(new Dictionary<string, object>() { { NavParams.LoginBack, true } }, true);
            }
            else
            {
                _settingsService.IsRememberMe = false;
                await NavigationService.NavigateBackAsync(new Dictionary<string, object>() { { NavParams.LoginBack, true } }, true);
            }
        }

        #endregion
        #region Navigators
        public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
        {
            // Records this page as the navigation target and then logs the user's actions.
            SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.VerifyEmailPage;
            LogManager.LogUserActions();
        }

        public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
        {
            // Records only the page being left; nothing is logged here.
            SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.VerifyEmailPage;
        }

        public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
        {
        }
        #endregion
    }
}
