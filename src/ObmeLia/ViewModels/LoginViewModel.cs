/*
 * Runs a page that switches between a sign-in form and a sign-up form through the string
 * DataState, which takes the values "Login", "SignUp" or "Loading". Each command first validates
 * the bound CredentialsModel or SignCredentials, sets warning flags and messages, and stops at the
 * first rule that fails. Only input that passes validation reaches IApiService. A successful
 * sign-up leads to email verification. A successful login leads to verification, a welcome page,
 * or the drives page after stored paths are cleared and the data manager is initialised. Failures
 * and exceptions put DataState back on the form, and exceptions also go to
 * DataManager.HandleGeneralErrorsAsync. The navigation callbacks pick the form from the navigation
 * parameters and record page names for user-action logging.
 */
using System.Security.Authentication;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.API.Responses;
using ObmeLia.ApplicationResources;
using ObmeLia.Core;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views;
using ObmeLia.Views.Drives;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels;

public partial class LoginViewModel : BaseViewModel, IInitializable, INavigatedAware
{
    /// <summary>
    /// These services are resolved from IoCProvider in the constructor, while the navigation
    /// service arrives through the base constructor.
    /// </summary>
    private readonly IApiService _apiService;
    private readonly IDataManager _dataManager;
    private readonly ISettingsService _settingsService;

    /// <summary>
    /// Starts on the sign-in form; the code in this class only ever assigns "Login", "SignUp" or
    /// "Loading".
    /// </summary>
    [ObservableProperty] private string _dataState = "Login";
    /// <summary>
    /// Credentials backs sign-in; SignCredentials backs sign-up and is replaced with a fresh
    /// instance whenever the sign-up form is opened, which discards earlier entries.
    /// </summary>
    [ObservableProperty] private CredentialsModel _credentials;
    [ObservableProperty] private CredentialsModel _signCredentials;
    /// <summary>
    /// Copied into _settingsService.IsRememberMe only after a successful login response.
    /// </summary>
    [ObservableProperty] private bool _isRememberMe;

    [ObservableProperty] private bool _hasLoginWarnings;
    /// <summary>
    /// Set true each time Login passes the connectivity check; ResetLoginWarnings clears it.
    /// </summary>
    [ObservableProperty] private bool _isSoftCheck;

    [ObservableProperty] private bool _hasSignUpWarnings;
    [ObservableProperty] private bool _isSignSoftCheck;

    [ObservableProperty] private string _emailWarningMessage;
    [ObservableProperty] private string _passwordWarningMessage;

    [ObservableProperty] private bool _hasNameWarnings;
    [ObservableProperty] private bool _isNameWarningMessageVisible;
    [ObservableProperty] private string _nameWarningMessage;
    /// <summary>
    /// Starts true and is set false by most failed sign-up rules and by server email errors.
    /// </summary>
    [ObservableProperty] private bool _isSignAllValid;
    [ObservableProperty] private bool _hasSignEmailWarnings;
    [ObservableProperty] private bool _hasSignPasswordWarnings;
    [ObservableProperty] private bool _isSignEmailWarningMessageVisible;
    [ObservableProperty] private bool _isSignPasswordWarningMessageVisible;
    [ObservableProperty] private string _emailSignWarningMessage;
    [ObservableProperty] private string _passwordSignWarningMessage;

    [ObservableProperty] private bool _hasSignConfirmPasswordWarnings;
    [ObservableProperty] private bool _isSignConfirmPasswordWarningMessageVisible;
    [ObservableProperty] private string _confirmPasswordSignWarningMessage;
    [ObservableProperty] private string _signCredentialsCorrectMessage;
    
    [ObservableProperty] private string _version;
    [ObservableProperty] private int _speedValue;
    
    public PopupHelper PopupHelper { get; }

    public LoginViewModel(INavigationService navigationService) : base(navigationService)
    {
        _apiService = IoCProvider.Resolve<IApiService>();
        _dataManager = IoCProvider.Resolve<IDataManager>();
        _settingsService = IoCProvider.Resolve<ISettingsService>();
        Credentials = new CredentialsModel();
        SignCredentials = new CredentialsModel();
        IsSignAllValid = true;
        // Joins the localised version label and the running app's version string with a single
        // space.
        Version = AppResources.Version + " " + Microsoft.Maui.ApplicationModel.AppInfo.Current.VersionString;
        PopupHelper = new PopupHelper();
        // Records in settings that the login page has been shown.
        SettingsService.IsLoginShowed = true;
    }

    public async void Init(IDictionary<string, object> navigationParameters)
    {
    }

    public async void Refresh(IDictionary<string, object> navigationParameters)
    {
        // The `is true` pattern matches only a boxed bool true, so a false value or a value of any
        // other type under LoginBack selects the sign-up form.
        if (navigationParameters != null && navigationParameters.TryGetValue(NavParams.LoginBack, out var isFromVerify))
        {
            var fromVerify = isFromVerify is true;

            DataState = fromVerify ? "Login" : "SignUp";
        }
    }

    public async void OnNavigatedTo(IDictionary<string, object> navigationParameters)
    {
        // Both navigation fields must be set before LogUserActions, which runs right after them.
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.FromStart;
        SettingsService.LogUserNavigateTo = "Login Page (Login)";
        LogManager.LogUserActions();

        // Only the presence of ProfileWelcomeBack matters, and its value is ignored; otherwise
        // only a Shell "PopToRoot" source resets to sign-in, and any other source keeps the
        // current form.
        if (navigationParameters != null && navigationParameters.TryGetValue(NavParams.ProfileWelcomeBack, out _))
        {
            DataState = "Login";
        }
        else if (navigationParameters != null && navigationParameters.TryGetValue("ShellNavigationSource", out var navigationSource))
        {
            var source = navigationSource as string;
            if (source == "PopToRoot")
            {
                DataState = "Login";
            }
        }
    }

    public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
    {
        // Stores this page as the source for whichever page logs next.
        SettingsService.LogUserNavigateFrom = "Login Page (Login)";
    }

    public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
    {
    }

    [RelayCommand]
    private async Task ForgotPassword()
    {
        await NavigationService.NavigateAsync<ResetPasswordPage>();
    }

    [RelayCommand]
    private async Task ShowSignUp()
    {
        // Clears the sign-up flags before the credentials are swapped, so no stale warnings show
        // on the empty form.
        ResetSignUpWarnings();
        SignCredentials = new CredentialsModel();
        DataState = "SignUp";
    }

    [RelayCommand]
    private async Task ShowLogin()
    {
        ResetLoginWarnings();
        DataState = "Login";
    }

    [RelayCommand]
    private async Task SignUp()
    {
        // Flags are cleared first so that each attempt shows only the warning from the rule that
        // fails this time.
        ResetSignUpWarnings();
        IsSignSoftCheck = true;
        if (!ValidateSignUpCredentials())
        {
            return;
        }

        try
        {
            // Name, email and password were already checked as non-blank by validation, so
            // trimming them here works on non-empty text.
            var data = await _apiService.CreateUserAsync(SignCredentials.Name.Trim(), SignCredentials.Email.Trim(), SignCredentials.Password.Trim());

            if (data.IsSuccess)
            {
                // DataState is set to the sign-in form before navigating, so a later return lands
                // on sign-in; the verification page receives the trimmed email under
                // NavParams.SignUp.
                DataState = "Login";
                await NavigationService.NavigateAsync<VerifyEmailPage>(new Dictionary<string, object>
                {
                    { NavParams.SignUp, SignCredentials.Email.Trim() }
                }, true);
            }
            else
            {
                // A response without success shows the general sign-up warning with no field
                // message.
                HandleSignUpFailure();
            }
        }
        catch (CommonWrongServerDataException e)
        {
            // The server's message is shown under the email field.
            IsSignAllValid = false;
            HasSignUpWarnings = true;
            HasSignEmailWarnings = true;
            EmailSignWarningMessage = e.Message;
        }
        catch (Exception e)
        {
            // HandleSignUpFailure runs first so the form is restored before the general error
            // handler runs.
            HandleSignUpFailure(e);
            await DataManager.HandleGeneralErrorsAsync(e);
        }
    }

    public bool IsInternetAvailable()
    {
        // Only NetworkAccess.Internet counts as online; constrained, local-only and unknown states
        // all lead to the popup.
        var current = Microsoft.Maui.Networking.Connectivity.NetworkAccess;
        return current == Microsoft.Maui.Networking.NetworkAccess.Internet;
    }

    [RelayCommand]
    private async Task Login()
    {
        // The connectivity check comes before validation, so while offline no warning flags change
        // and only the popup appears.
        if (!IsInternetAvailable())
        {
            PopupHelper.ShowPopup();
            return;
        }

        IsSoftCheck = true;
        if (!ValidateLoginCredentials())
        {
            return;
        }

        try
        {
            // Shows the loading state during the request; the failure and exception paths both set
            // DataState back to "Login".
            DataState = "Loading";

            var data = await _apiService.LoginAsync(Credentials.Email.Trim(), Credentials.Password.Trim());

            if (data.IsSuccess)
            {
                // Remember-me is kept only on success; both failure handlers set it to false.
                _settingsService.IsRememberMe = IsRememberMe;
                if (SettingsService.UserProfile.IsActive)
                {
                    await HandleLoginSuccess();
                }
                else
                {
                    // An inactive profile goes to verification with the trimmed password under
                    // NavParams.ActivateUser.
                    await NavigationService.NavigateAsync<VerifyEmailPage>(new Dictionary<string, object>
                    {
                        { NavParams.ActivateUser, Credentials.Password.Trim()}
                    }, true);
                }
            }
            else
            {
                DataState = "Login";
                HandleLoginFailure();
            }
        }
        catch (Exception e)
        {
            DataState = "Login";
            HandleLoginFailure(e);
            await DataManager.HandleGeneralErrorsAsync(e);
        }
    }

    /// <summary>
    /// Clears the per-field flags and their visibility but leaves the message strings,
    /// IsSignAllValid and HasSignUpWarnings as they were.
    /// </summary>
    private void ResetSignUpWarnings()
    {
        HasNameWarnings = false;
        HasSignEmailWarnings = false;
        HasSignPasswordWarnings = false;
        HasSignConfirmPasswordWarnings = false;
        IsSignConfirmPasswordWarningMessageVisible = false;
        IsSignPasswordWarningMessageVisible = false;
        IsNameWarningMessageVisible = false;
        IsSignSoftCheck = false;
        IsSignEmailWarningMessageVisible = false;
    }

    private void ResetLoginWarnings()
    {
        HasLoginWarnings = false;
        IsSoftCheck = false;
    }

    /// <summary>
    /// The rules run in order (name, email present, email format, password present, confirm
    /// present, match, strength) and stop at the first failure; for example, password "abc1 " and
    /// confirm "abc1" fail the match rule, because the ordinal Equals compares the untrimmed text.
    /// </summary>
    private bool ValidateSignUpCredentials()
    {
        if (string.IsNullOrWhiteSpace(SignCredentials.Name))
        {
            IsSignAllValid = false;
            HasNameWarnings = true;
            IsNameWarningMessageVisible = true;
            return false;
        }

        if (string.IsNullOrWhiteSpace(SignCredentials.Email))
        {
            IsSignAllValid = false;
            HasSignEmailWarnings = true;
            EmailSignWarningMessage = AppResources.EmailRequired;
            return false;
        }

        if (!StringHelper.IsValidEmail(SignCredentials.Email))
        {
            IsSignAllValid = false;
            EmailSignWarningMessage = AppResources.EmailNotValid;
            IsSignEmailWarningMessageVisible = true;
            HasSignEmailWarnings = true;
            return false;
        }

        if (string.IsNullOrWhiteSpace(SignCredentials.Password))
        {
            IsSignAllValid = false;
            HasSignPasswordWarnings = true;
            PasswordSignWarningMessage = AppResources.PasswordRequired;
            IsSignPasswordWarningMessageVisible = true;
            return false;
        }

        if (string.IsNullOrWhiteSpace(SignCredentials.ConfirmPassword))
        {
            IsSignAllValid = false;
            HasSignConfirmPasswordWarnings = true;
            return false;
        }

        if (!SignCredentials.Password.Equals(SignCredentials.ConfirmPassword))
        {
            IsSignAllValid = false;
            HasSignConfirmPasswordWarnings = true;
            return false;
        }

        // Strength is checked only after the two passwords match, and a failure here raises the
        // password flag without setting a message.
        if (!StringHelper.IsValidPass(SignCredentials.Password))
        {
            HasSignPasswordWarnings = true;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Email format is checked before the password; either failure sets the same single
    /// HasLoginWarnings flag.
    /// </summary>
    private bool ValidateLoginCredentials()
    {
        if (!StringHelper.IsValidEmail(Credentials.Email))
        {
            HasLoginWarnings = true;
            return false;
        }

        if (string.IsNullOrWhiteSpace(Credentials.Password))
        {
            HasLoginWarnings = true;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only validation errors keyed "email" are shown, each queued to the main thread, so with
    /// several email entries the last one queued sets the visible message; DataState changes at
    /// once, before those queued updates run.
    /// </summary>
    private void HandleSignUpFailure(Exception ex)
    {
        if (ex is CommonWrongServerDataException e)
        {
            if (e.ValidationErrors != null)
            {
                foreach (var validationError in e.ValidationErrors)
                {
                    if (validationError.Key == "email")
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            HasSignEmailWarnings = validationError.Key == "email";
                            EmailSignWarningMessage = validationError.Value;
                        });
                    }
                }
            }
        }

        DataState = "SignUp";
    }

    /// <summary>
    /// Used for a completed request that returned no success; it shows only the general warning and
    /// clears the login message fields.
    /// </summary>
    private void HandleSignUpFailure()
    {
        DataState = "SignUp";
        PasswordWarningMessage = null;
        EmailWarningMessage = null;
        HasSignUpWarnings = true;
    }

    /// <summary>
    /// A failed login also turns off remember-me in settings.
    /// </summary>
    private void HandleLoginFailure()
    {
        DataState = "Login";
        PasswordWarningMessage = null;
        EmailWarningMessage = null;
        HasLoginWarnings = true;
        _settingsService.IsRememberMe = false;
    }

    /// <summary>
    /// DataState changes at once, while the flags, messages and remember-me reset run later on the
    /// main thread, after this method has returned.
    /// </summary>
    private void HandleLoginFailure(Exception ex)
    {
        DataState = "Login";
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (ex is InvalidCredentialException e)
            {
                HasLoginWarnings = true;
            }

            PasswordWarningMessage = null;
            EmailWarningMessage = null;
            HasLoginWarnings = true;
            _settingsService.IsRememberMe = false;
        });
    }

    private async Task HandleLoginSuccess()
    {
        // For a ready profile, stored paths are deleted and the data manager is initialised before
        // the drives page opens; the finally block restores "Login" even if initialisation or
        // navigation throws, and the exception then reaches Login's catch.
        if (_settingsService.UserProfile.IsReadyToPay)
        {
            try
            {
                _settingsService.DeletePaths();
                await _dataManager.InitializeAsync();

                await NavigationService.NavigateAsync<DrivesPage>();
            }
            finally
            {
                DataState = "Login";
            }
        }
        else
        {
            // A profile that is not ready goes to the welcome page, and the form resets only after
            // that navigation completes.
            await NavigationService.NavigateAsync<ProfileWelcomePage>();
            DataState = "Login";
        }
    }
}
