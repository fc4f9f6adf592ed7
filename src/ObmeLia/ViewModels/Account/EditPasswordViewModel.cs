/*
 * View model for a signed-in user changing their password in two stages. On Init it asks the
 * server for a verification code for the profile email held by the settings service, then runs a
 * resend countdown. RequestChangePassword sends the trimmed code and, on success, keeps the
 * returned token and switches DataState to ChangePassword. ChangePassword validates the new
 * password fields and sends the token, email and trimmed password, then shows a popup on success.
 * Both popup events navigate back, and they are subscribed only between OnAppearing and
 * OnDisappearing.
 */
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.ApplicationResources;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.ViewModels.Base;

namespace ObmeLia.ViewModels.Account;

[TabParent(TabItemEnum.Account)]
public partial class EditPasswordViewModel : BaseViewModel, IInitializable, IPageLifecycleAware, INavigatedAware
{
    private readonly IApiService _apiService;
    private readonly ISettingsService _settingsService;

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private bool _isSoftCheck;

    public PopupHelper PopupHelper { get; }

    [ObservableProperty]
    private bool _hasEmailWarnings;

    [ObservableProperty]
    private string _email;

    [ObservableProperty]
    private string _checkYourEmailMessage;

    [ObservableProperty]
    private EditPassState _dataState = EditPassState.SentCode;

    [ObservableProperty]
    private bool _hasActivationCodeWarnings;

    [ObservableProperty]
    private bool _isActivationCodeWarningMessageVisible;
    
    [ObservableProperty]
    private string _activationCode;

    [ObservableProperty]
    private string _remainSecondsMessage;

    [ObservableProperty]
    private bool _isPassSoftCheck;

    [ObservableProperty]
    private bool _isConfirmPassEquals;

    [ObservableProperty]
    private bool _hasPasswordWarnings;

    [ObservableProperty]
    private bool _isPasswordWarningMessageVisible;

    /// <summary>
    /// Set only by a successful RequestChangePassword and sent by ChangePassword; until then it
    /// holds the field default.
    /// </summary>
    private string _token;

    [ObservableProperty]
    private string _password;

    [ObservableProperty]
    private bool _isConfirmPassSoftCheck;

    [ObservableProperty]
    private bool _hasConfirmPasswordWarnings;

    [ObservableProperty]
    private bool _isConfirmPasswordWarningMessageVisible;

    [ObservableProperty]
    private string _confirmPassword;

    [ObservableProperty]
    private string _passwordWarningMessage;

    [ObservableProperty]
    private bool _isServerWarningMessageVisible;

    /// <summary>
    /// Replaced on each StartCountdownAsync call, and the loop reads its token.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;

    public EditPasswordViewModel(INavigationService navigationService)
        : base(navigationService)
    {
        _settingsService = IoCProvider.Resolve<ISettingsService>();
        _apiService = IoCProvider.Resolve<IApiService>();
        PopupHelper = new PopupHelper();
        
    }

    /// <summary>
    /// The code request is awaited before the countdown starts. GetVerificationCodeAsync handles
    /// its own exceptions, so a failed request still leads into the countdown.
    /// </summary>
    public async void Init(IDictionary<string, object> navigationParameters)
    {
        CheckYourEmailMessage = string.Format(AppResources.CheckYourEmail_D, _settingsService.UserProfile.Email);
        await GetVerificationCodeAsync(_settingsService.UserProfile.Email);
        await StartCountdownAsync(Constants.Constants.ResendNewCodeTime);
    }

    public void Refresh(IDictionary<string, object> navigationParameters)
    {
    }

    [RelayCommand]
    private async Task Resend()
    {
        // Clears any code typed for the previous request before a new one is issued.
        ActivationCode = string.Empty;
        try
        {
            // The countdown starts before the request so the timer runs while the call is in
            // flight. Awaiting it afterwards keeps the command executing until the countdown ends.
            // If the request throws, the countdown keeps running unawaited.
            var countdownTask = StartCountdownAsync(Constants.Constants.ResendNewCodeTime);
            await _apiService.GetVerificationCodeAsync(_settingsService.UserProfile.Email);
            await countdownTask;
        }
        catch (Exception e)
        {
            await DataManager.HandleGeneralErrorsAsync(e);
        }
    }

    /// <summary>
    /// Counts from startSeconds down to 0 inclusive, with a one-second delay after each message.
    /// For startSeconds 3 it shows 3, 2, 1 and 0 and takes about four seconds. IsBusy stays true
    /// throughout and is reset in finally, even when the delay ends early through cancellation.
    /// </summary>
    public async Task StartCountdownAsync(int startSeconds )
    {
        IsBusy = true;
        // Each call creates a new source, so an earlier countdown keeps checking its own token.
        _cancellationTokenSource = new CancellationTokenSource();
        var cancellationToken = _cancellationTokenSource.Token;

        try
        {
            for (var i = startSeconds; i >= 0; i--)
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
    
    public void OnAppearing()
    {
        // The handlers are removed in OnDisappearing, which keeps exactly one subscription per
        // event each time the page reappears.
        PopupHelper.HidePopupRequested += OnBackToAccountClicked;
        PopupHelper.PrimaryButtonClicked += OnBackToAccountClicked;
    }

    public void OnDisappearing()
    {
        PopupHelper.HidePopupRequested -= OnBackToAccountClicked;
        PopupHelper.PrimaryButtonClicked -= OnBackToAccountClicked;
    }

    public void OnFirstAppearing()
    {
        
    }

    private async Task GetVerificationCodeAsync(string email)
    {
        try
        {
            var data = await _apiService.GetVerificationCodeAsync(email);
            if (data.IsSuccess)
            {
            }
            else
            {
            }
        }
        catch (Exception e)
        {
            await DataManager.HandleGeneralErrorsAsync(e);
        }
    }

    [RelayCommand]
    private async Task RequestChangePassword()
    {
        try
        {
            // A null code is passed through as null because of the conditional access.
            var data = await _apiService.RequestChangePasswordAsync(_settingsService.UserProfile.Email, ActivationCode?.Trim());
            if (data.IsSuccess)
            {
                // The token is required later by ChangePasswordAsync.
                _token = data.Data.Token;
                DataState = EditPassState.ChangePassword;
            }
            else
            {
                IsActivationCodeWarningMessageVisible = true;
            }
        }
        catch (CommonWrongServerDataException e)
        {
            // The code warning is shown only when the server message equals ForgotCodeMessage, and
            // any other message hides it.
            IsActivationCodeWarningMessageVisible = e.Message.Equals(Constants.Constants.ForgotCodeMessage);
        }
        catch (Exception e)
        {
            await DataManager.HandleGeneralErrorsAsync(e);
        }
    }

    [RelayCommand]
    private async Task ChangePassword()
    {
        // Turns the soft-check flags on and clears every warning first, so only the failures from
        // this attempt are shown.
        IsPassSoftCheck = true;
        IsConfirmPassSoftCheck = true;
        IsServerWarningMessageVisible = false;
        HasPasswordWarnings = false;
        HasConfirmPasswordWarnings = false;
        IsConfirmPasswordWarningMessageVisible = false;
        IsPasswordWarningMessageVisible = false;
        if (!ValidateNewPassword())
        {
            return;
        }
        
        try
        {
            // Validation has already rejected null or whitespace, so Trim cannot meet a null
            // Password here.
            var data = await _apiService.ChangePasswordAsync(_token, _settingsService.UserProfile.Email, Password.Trim());
            if (data.IsSuccess)
            {
                PopupHelper.ShowPopup();
            }
        }
        catch (CommonWrongServerDataException)
        {
        }
        catch (Exception e)
        {
            await DataManager.HandleGeneralErrorsAsync(e);
        }
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure, so only one warning is raised:
    /// empty password, empty confirmation, mismatch, then the rule in StringHelper.IsValidPass. For
    /// example, "abc" with "abd" flags the confirmation field, and IsValidPass is never reached.
    /// The comparison uses the untrimmed strings, while the server receives the trimmed password.
    /// </summary>
    private bool ValidateNewPassword()
    {
        if (string.IsNullOrWhiteSpace(Password))
        {
            HasPasswordWarnings = true;
            PasswordWarningMessage = AppResources.FieldCantBeEmptyIncorrect;
            return false;
        }

        if (string.IsNullOrWhiteSpace(ConfirmPassword))
        {
            HasConfirmPasswordWarnings = true;
            return false;
        }
        
        if (!Password.Equals(ConfirmPassword))
        {
            HasConfirmPasswordWarnings = true;
            return false;
        }
        
        if (!StringHelper.IsValidPass(Password))
        {
            HasPasswordWarnings = true;
            PasswordWarningMessage = AppResources.PasswordTooShort;
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// An async void event handler, so it can be attached to the popup events directly.
    /// </summary>
    private async void OnBackToAccountClicked(object sender, EventArgs e)
    {
         await NavigationService.NavigateBackAsync();
    }

    public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
    {
        // Records this page as the navigation target before writing the user-action log.
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.EditPasswordPage;
        LogManager.LogUserActions();
    }

    public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
    {
        // Only records the page being left; no log is written here.
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.EditPasswordPage;
    }

    public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
    {
    }
}
