/*
 * Drives a two-phase password reset screen. In the forgot phase, SendCode validates the email and
 * asks the API for a verification code, then navigates to VerifyEmailPage carrying that email.
 * When Refresh receives a token under NavParams.CreateNewPass, DataState switches to the
 * change-password phase. ChangePassword then validates the new password and its confirmation and
 * sends token, email and password to the API. On success a popup is shown, and its button events
 * navigate back with a login flag.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels;

public partial class ResetPasswordViewModel : BaseViewModel, IInitializable, INavigatedAware, IPageLifecycleAware
{
    private readonly IApiService _apiService;
    private readonly ISettingsService _settingsService;

    public PopupHelper PopupHelper { get; }

    [ObservableProperty] private bool _isBusy;
    /// <summary>
    /// Starts in Forgot, and only Refresh moves it to ChangePassword, which the view presumably
    /// uses to pick which phase to display.
    /// </summary>
    [ObservableProperty] private ForgotState _dataState = ForgotState.Forgot;

    #region ForgotPhase

    [ObservableProperty] private bool _isSoftCheck;
    [ObservableProperty] private bool _hasEmailWarnings;
    [ObservableProperty] private bool _isEmailEmpty;
    [ObservableProperty] private bool _isEmailValid;
    [ObservableProperty] private string _email;
    [ObservableProperty] private string _checkYourEmailMessage;

    [RelayCommand]
    private async Task SendCode()
    {
        // Warning flags are cleared first so only this attempt's result shows. The empty check
        // runs before the format check, so whitespace-only input reports empty rather than
        // invalid.
        HasEmailWarnings = false;
        IsSoftCheck = true;
        IsEmailEmpty = false;
        IsEmailValid = true;

        if (string.IsNullOrWhiteSpace(Email))
        {
            HasEmailWarnings = true;
            IsEmailEmpty = true;
            return;
        }

        if (!StringHelper.IsValidEmail(Email))
        {
            HasEmailWarnings = true;
            IsEmailValid = false;
            return;
        }

        // Validation ran on the untrimmed text, but the request uses the trimmed address.
        await GetVerificationCodeAsync(Email.Trim());
    }

    #endregion
    
    #region ChangePasswordPhase

    [ObservableProperty] private bool _isPassSoftCheck;
    [ObservableProperty] private bool _isTooShortPasswordWarnings;
    [ObservableProperty] private bool _hasPasswordWarnings;
    [ObservableProperty] private string _password;

    [ObservableProperty] private bool _isConfirmPassSoftCheck;
    [ObservableProperty] private bool _hasConfirmPasswordWarnings;
    [ObservableProperty] private string _confirmPassword;

    [ObservableProperty] private bool _isServerWarningMessageVisible;

    /// <summary>
    /// Set by Refresh from the navigation parameter, and null if that value is not a string. It is
    /// passed unchanged to ChangePasswordAsync.
    /// </summary>
    private string _token;

    [RelayCommand]
    private async Task ChangePassword()
    {
        IsPassSoftCheck = true;
        IsConfirmPassSoftCheck = true;
        IsServerWarningMessageVisible = false;
        HasPasswordWarnings = false;
        HasConfirmPasswordWarnings = false;
        
        if (string.IsNullOrWhiteSpace(Password))
        {
            HasPasswordWarnings = true;
            return;
        }

        if (!StringHelper.IsValidPass(Password))
        {
            HasPasswordWarnings = true;
            IsTooShortPasswordWarnings = true;
            return;
        }
        
        // string.Equals is ordinal, so the confirmation must match exactly, case included. A null
        // ConfirmPassword fails the match and raises the confirm warning.
        if (!Password.Equals(ConfirmPassword))
        {
            HasConfirmPasswordWarnings = true;
            return;
        }

        HasConfirmPasswordWarnings = false;
        
        try
        {
            // Email here is whatever the property currently holds, and both it and the password
            // are trimmed before sending.
            var result = await _apiService.ChangePasswordAsync(_token, Email.Trim(), Password.Trim());
            // A non-success result only reveals the server warning message. The user stays on the
            // page to retry.
            if (result.IsSuccess)
            {
                IsPassSoftCheck = true;
                IsConfirmPassSoftCheck = true;
                IsServerWarningMessageVisible = false;
                HasPasswordWarnings = false;
                HasConfirmPasswordWarnings = false;

                PopupHelper.ShowPopup();
            }
            else IsServerWarningMessageVisible = true;
        }
        catch (CommonWrongServerDataException)
        {
        }
        catch (Exception ex)
        {
            // CommonWrongServerDataException is caught above with no effect. Every other exception
            // is passed to the shared error handler.
            await DataManager.HandleGeneralErrorsAsync(ex);
        }
    }
    #endregion

    public ResetPasswordViewModel(INavigationService navigationService) : base(navigationService)
    {
        // Services are resolved from the container here rather than injected. One PopupHelper is
        // created per view model instance.
        _settingsService = IoCProvider.Resolve<ISettingsService>();
        _apiService = IoCProvider.Resolve<IApiService>();
        PopupHelper = new PopupHelper();
    }

    public async void Init(IDictionary<string, object> navigationParameters)
    {
    }
    public void Refresh(IDictionary<string, object> navigationParameters)
    {
        // If the key is missing, the view model stays in its current phase and only a console
        // message is written.
        if (navigationParameters != null &&
            navigationParameters.TryGetValue(NavParams.CreateNewPass, out object token))
        {
            _token = token as string;
            DataState = ForgotState.ChangePassword;
        }
        else
        {
            Console.WriteLine("Ключ NavParams.CreateNewPass не найден в параметрах.");
        }
    }

    public void OnAppearing()
    {
        // Both popup events share one handler. OnDisappearing removes them, so repeated
        // appearances do not attach duplicate handlers.
        PopupHelper.HidePopupRequested += OnLoginButtonClicked;
        PopupHelper.PrimaryButtonClicked += OnLoginButtonClicked;
    }

    public void OnDisappearing()
    {
        PopupHelper.HidePopupRequested -= OnLoginButtonClicked;
        PopupHelper.PrimaryButtonClicked -= OnLoginButtonClicked;
    }

    public void OnFirstAppearing()
    {
    }

    private async Task GetVerificationCodeAsync(string email)
    {
        try
        {
            var result = await _apiService.GetVerificationCodeAsync(email);

            if (result.IsSuccess)
            {
                // Only a successful result navigates. A failed result leaves the page unchanged
                // with no message.
                await NavigationService.NavigateAsync<VerifyEmailPage>(
                    new Dictionary<string, object>() { { NavParams.ResetPass, email } }, true);
            }
        }
        catch (Exception ex)
        {
            await DataManager.HandleGeneralErrorsAsync(ex);
        }
    }

    /// <summary>
    /// async void because it is an event handler. It resets the same flags as the success path,
    /// then navigates back with LoginBack set to true.
    /// </summary>
    private async void OnLoginButtonClicked(object sender, EventArgs e)
    {
        IsPassSoftCheck = true;
        IsConfirmPassSoftCheck = true;
        IsServerWarningMessageVisible = false;
        HasPasswordWarnings = false;
        HasConfirmPasswordWarnings = false;
        await NavigationService.NavigateBackAsync(new Dictionary<string, object>() { { NavParams.LoginBack, true } }, true);
    }

    public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
    {
        // Records this page as the navigation target before LogManager.LogUserActions runs.
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.ResetPasswordPage;
        LogManager.LogUserActions();
    }

    public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
    {
        // Only records the departure name. No log call is made here.
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.ResetPasswordPage;
    }

    public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
    {
    }
}
