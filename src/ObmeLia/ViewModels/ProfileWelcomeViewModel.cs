/*
 * Backs a profile completion page. Init loads the country list and the stored profile into the
 * form. SaveContinue validates the form and sends an update request. If the user chose Company and
 * the profile holds a VAT number, it waits, fetches the user again and checks the VAT flag. A
 * successful save shows a popup whose primary button logs in again and opens the drives page. Both
 * popup handlers are attached in OnAppearing and detached in OnDisappearing, so the buttons only
 * act while the page is visible.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.API.Requests;
using ObmeLia.ApplicationResources;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views.Drives;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels;

public partial class ProfileWelcomeViewModel : BaseViewModel, IInitializable, IPageLifecycleAware, INavigatedAware
{
    [ObservableProperty]
    private bool _isVatNumberValid;

    /// <summary>
    /// Fixed once in Init: true when the stored profile has a non-blank VAT number.
    /// </summary>
    [ObservableProperty]
    private bool _isVatNumberImageVisible;

    /// <summary>
    /// True only while HandleVatValidationAsync runs. SaveContinue returns at once while it is set,
    /// so tapping again during the five-second wait does nothing.
    /// </summary>
    [ObservableProperty]
    private bool _isSaving;

    [ObservableProperty]
    private bool _hasNameWarnings;

    [ObservableProperty]
    private bool _isNameWarningMessageVisible;

    [ObservableProperty]
    private bool _hasCountryWarnings;

    [ObservableProperty]
    private bool _hasRegistrationNumberWarnings;

    [ObservableProperty]
    private string _registrationNumber;

    [ObservableProperty]
    private bool _hasVatWarnings;

    [ObservableProperty]
    private string _vatWarningsMessage;

    [ObservableProperty]
    private bool _isVatWarningMessageVisible;

    [ObservableProperty]
    private List<Country> _countries;

    /// <summary>
    /// Null when no country's Code matches the stored profile. SaveContinue then flags a country
    /// warning instead of saving.
    /// </summary>
    [ObservableProperty]
    private Country _selectedCountry;

    [ObservableProperty]
    private OrderAddress _address;

    [ObservableProperty]
    private UserProfile _userProfile;

    [ObservableProperty]
    private DataState _dataState = DataState.Idle;

    /// <summary>
    /// Order matters: SaveContinue maps index 0 to legal type "I" and index 1 to "C".
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<RadioOption> _options;

    [ObservableProperty]
    private RadioOption _selectedOption;

    /// <summary>
    /// Confirmation popup for logging out. Its primary button runs OnLogoutButtonClicked.
    /// </summary>
    public PopupHelper LogOutNegPopupHelper { get; set; }

    public bool IsSoftCheck { get; set; }

    /// <summary>
    /// Popup shown after a successful save. Its primary button runs
    /// PopupHelperOnPrimaryButtonClicked.
    /// </summary>
    public PopupHelper PopupHelper { get; }

    private readonly IDataManager _dataManager;
    private readonly INavigationService _navigationService;
    private readonly IApiService _apiService;


    /// <summary>
    /// Dependencies other than navigation come from IoCProvider. The form starts with Individual
    /// selected until Init applies the stored legal type.
    /// </summary>
    public ProfileWelcomeViewModel(INavigationService navigationService) : base(navigationService)
    {
        _navigationService = navigationService;
        _dataManager = IoCProvider.Resolve<IDataManager>();
        _apiService = IoCProvider.Resolve<IApiService>();

        PopupHelper = new PopupHelper();

        Options = [
           new RadioOption() {
               Text = AppResources.Individual,
               IsSelected = true
           },
           new RadioOption() {
               Text = AppResources.Company
           }];

        SelectedOption = Options.First();

        IsIndividualSelected = true;

        LogOutNegPopupHelper = new();
    }

    /// <summary>
    /// Runs as async void, so every exception is caught here and passed to
    /// HandleGeneralErrorsAsync. If loading countries fails, none of the later assignments happen
    /// and the profile, country and address stay unset.
    /// </summary>
    public async void Init(IDictionary<string, object> navigationParameters)
    {
        try
        {
            Countries = await _dataManager.GetCountriesAsync();

            UserProfile = SettingsService.UserProfile;

            IsVatNumberImageVisible = !string.IsNullOrWhiteSpace(UserProfile.VatNumber);

            SetLegalTypeFromServer(UserProfile.LegalType);

            IsVatNumberValid = UserProfile.IsVatNumberValid;

            // For example, a profile Country of "DE" selects the country whose Code is "DE", or
            // null if the list has none.
            SelectedCountry = Countries.FirstOrDefault(i => i.Code == UserProfile.Country);

            Address = new()
            {
                City = UserProfile.City,
                AddressLine1 = UserProfile.Address,
                AddressLine2 = UserProfile.Address2,
                ZipCode = UserProfile.Zip
            };
        }
        catch (Exception e)
        {
            await DataManager.HandleGeneralErrorsAsync(e);
        }
    }

    public void Refresh(IDictionary<string, object> navigationParameters)
    {
    }

    /// <summary>
    /// Any value other than "C", including null or "I", selects Individual. Options are found by
    /// comparing their localized text.
    /// </summary>
    public void SetLegalTypeFromServer(string legalType)
    {
        if (legalType != "C")
        {
            SelectedOption = Options.FirstOrDefault(i => i.Text.Equals(AppResources.Individual));
            IsIndividualSelected = true;
        }
        else
        {
            SelectedOption = Options.FirstOrDefault(i => i.Text.Equals(AppResources.Company));
            IsIndividualSelected = false;
        }
    }

    /// <summary>
    /// Logs in again with the stored email and password, reloads data, then opens DrivesPage. On
    /// failure DataState returns to Idle. On success it stays Loading, while IsLoading is cleared
    /// in both cases.
    /// </summary>
    private async void PopupHelperOnPrimaryButtonClicked(object sender, EventArgs e)
    {
        try
        {
            DataState = DataState.Loading;
            IsLoading = true;
            await _apiService.LoginAsync(SettingsService.UserProfile.Email, SettingsService.Password);
            await DataManager.InitializeAsync();
            await NavigationService.NavigateAsync<DrivesPage>();
        }
        catch (Exception ex)
        {
            DataState = DataState.Idle;
            await DataManager.HandleGeneralErrorsAsync(ex);
        }
        finally
        {
            IsLoading = false;
        }
    }

    public void OnAppearing()
    {
        // Each appearance adds one handler per popup. The matching removal in OnDisappearing keeps
        // repeated visits from stacking duplicate handlers.
        LogOutNegPopupHelper.PrimaryButtonClicked += OnLogoutButtonClicked;
        PopupHelper.PrimaryButtonClicked += PopupHelperOnPrimaryButtonClicked;
    }

    public void OnDisappearing()
    {
        LogOutNegPopupHelper.PrimaryButtonClicked -= OnLogoutButtonClicked;
        PopupHelper.PrimaryButtonClicked -= PopupHelperOnPrimaryButtonClicked;
    }

    /// <summary>
    /// Disconnects the device and resets the stored profile before choosing where to go.
    /// </summary>
    private async void OnLogoutButtonClicked(object sender, EventArgs e)
    {
        await DeviceManager.DisconnectAsync();

        SettingsService.UserProfile = new();

        // When the login page was shown and remember-me is on, remember-me is turned off and the
        // page navigates back with the ProfileWelcomeBack parameter. Otherwise it goes to the
        // absolute Login route. Stored data is cleared in both branches.
        if (SettingsService.IsLoginShowed && SettingsService.IsRememberMe)
        {
            SettingsService.IsRememberMe = false;

            await DataManager.ClearAllDataAsync();
            var data = new Dictionary<string, object>
            {
                {NavParams.ProfileWelcomeBack, null}
            };

            await _navigationService.NavigateBackAsync(data, true);
        }
        else
        {
            await DataManager.ClearAllDataAsync();
            await Shell.Current.GoToAsync("//Login");
        }

    }

    [RelayCommand]
    private async Task Logout()
    {
        // Only shows the confirmation popup. The logout itself runs when its primary button is
        // pressed.
        LogOutNegPopupHelper.ShowPopup();

    }

    [RelayCommand]
    private async Task SaveContinue()
    {
        // Checks run in order: busy guard, country, address, then registration number for Company.
        // Each failing check returns before any API call.
        if (IsSaving)
        {
            return;
        }

        // Set on every attempt, even when validation then fails.
        IsSoftCheck = true;


        // Reset VAT warning visibility
        HasVatWarnings = false;

        if (SelectedCountry == null)
        {
            HasCountryWarnings = true;
            return;
        }

        if (!Address.Validate())
        {
            return;
        }

        // If either value is null, nothing is sent and no warning is raised.
        if (Options != null && SelectedOption != null)
        {
            string legalType = string.Empty;

            // For example, choosing Company gives index 1 and legal type "C", which also requires
            // a non-blank RegistrationNumber.
            var selectedIndex = Options.IndexOf(SelectedOption);
            if (selectedIndex == 0)
            {
                // Individual selected
                legalType = "I";
            }
            else if (selectedIndex == 1)
            {
                // Company selected
                legalType = "C";

                if (string.IsNullOrWhiteSpace(RegistrationNumber))
                {
                    HasRegistrationNumberWarnings = true;
                    return;
                }
            }

            // ✅ Create user update request
            var creds = new UpdateUserRequest()
            {
                Name = UserProfile.Name,
                City = Address.City,
                Country = SelectedCountry?.Code ?? string.Empty,
                Zip = Address.ZipCode,
                LegalType = legalType,
                Address = Address.AddressLine1,
                Address2 = Address.AddressLine2,
                RegistrationNumber = RegistrationNumber,
                VatNumber = string.IsNullOrWhiteSpace(UserProfile.VatNumber) ? null : UserProfile.VatNumber
            };

            // A VatNotValidException goes to the same delayed VAT check as a successful company
            // save with a VAT number. Any other exception goes to the general handler. A result
            // with IsSuccess false shows nothing.
            try
            {
                // ✅ Initial API call to update user
                var data = await _apiService.UpdateUserAsync(creds);

                if (data.IsSuccess)
                {
                    // ✅ Handle VAT validation only if VAT number is present and it's a company
                    if (selectedIndex == 1 && !string.IsNullOrWhiteSpace(UserProfile.VatNumber))
                    {
                        await HandleVatValidationAsync();
                    }
                    else
                    {
                        // ✅ Normal flow: show the "information saved" popup
                        PopupHelper.ShowPopup();
                    }
                }
            }
            catch (VatNotValidException)
            {
                await HandleVatValidationAsync();
            }
            catch (Exception e)
            {
                await DataManager.HandleGeneralErrorsAsync(e);
            }
        }
    }

    /// <summary>
    /// Waits a fixed 5000 ms, then fetches the user. It reads the VAT flag from
    /// SettingsService.UserProfile rather than from the response. If the fetch is not successful,
    /// neither the popup nor a warning appears.
    /// </summary>
    private async Task HandleVatValidationAsync()
    {
        try
        {
            // Set the flag for a loading state
            IsSaving = true;

            // Wait for 5 seconds to allow VAT validation to complete on the server
            await Task.Delay(5000);

            var retryData = await _apiService.GetUserAsync();

            if (retryData.IsSuccess)
            {
                var updatedProfile = SettingsService.UserProfile;

                if (updatedProfile.IsVatNumberValid)
                {
                    IsVatNumberValid = true;
                    // Showing this popup lets its primary button start the re-login and navigation
                    // flow.
                    PopupHelper.ShowPopup();
                }
                else
                {
                    HasVatWarnings = true;
                    IsVatNumberValid = false;
                    VatWarningsMessage = AppResources.VatIsNotValid;
                }
            }
        }
        catch (Exception e)
        {
            await DataManager.HandleGeneralErrorsAsync(e);
        }
        finally
        {
            IsSaving = false; // Reset the loading flag
        }
    }

    public void OnFirstAppearing()
    {
    }

    /// <summary>
    /// Records this page as the navigation target and writes the user action log. OnNavigatedFrom
    /// only records the name.
    /// </summary>
    public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
    {
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.ProfileWelcomePage;
        LogManager.LogUserActions();
    }

    public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
    {
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.ProfileWelcomePage;
    }

    public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
    {
    }
}
