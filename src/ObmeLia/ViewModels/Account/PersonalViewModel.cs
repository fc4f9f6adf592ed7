/*
 * Edits the signed-in user's personal details: country, address, whether they are an individual or
 * a company, and the registration and VAT numbers. Init copies the stored profile into bindable
 * properties. The Save command validates those properties, sends an update request and, for a
 * company with a VAT number, waits and re-reads the profile to learn the VAT result. A
 * confirmation popup whose primary button navigates back ends a successful save. While the page is
 * visible, Shell_Navigating cancels back navigation when the address or VAT state is invalid or a
 * VAT recheck is running.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.API.Requests;
using ObmeLia.API.Responses;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using System.Collections.ObjectModel;

namespace ObmeLia.ViewModels.Account;

[TabParent(TabItemEnum.Account)]
public partial class PersonalViewModel : BaseViewModel, IInitializable, IPageLifecycleAware, INavigatedAware
{
    #region Constructor
    /// <summary>
    /// Seeds exactly two radio options, Individual first and Company second, with Individual
    /// selected. Save and Shell_Navigating map index 0 to individual and index 1 to company, so the
    /// order of this list matters.
    /// </summary>
    public PersonalViewModel(INavigationService navigationService) : base(navigationService)
    {
        _navigationService = navigationService;
        _dataManager = IoCProvider.Resolve<IDataManager>();
        _apiService = IoCProvider.Resolve<IApiService>();
        PopupHelper = new();
        Options = new()
        {
            new(){Text = ApplicationResources.AppResources.Individual,IsSelected = true},
            new(){Text = ApplicationResources.AppResources.Company}
        };
        SelectedOption = Options.First();
        IsIndividualSelected = true;
    }
    #endregion

    #region Properties
    private readonly IDataManager _dataManager;
    private readonly INavigationService _navigationService;
    private readonly IApiService _apiService;
    [ObservableProperty] private bool _isVatNumberValid;
    [ObservableProperty] private bool _isVatNumberImageVisible;
    /// <summary>
    /// True only while HandleVatValidationAsync runs; Save returns early and Shell_Navigating
    /// cancels back navigation while it is set.
    /// </summary>
    [ObservableProperty] private bool _isSaving;
    [ObservableProperty] private bool _hasNameWarnings;
    [ObservableProperty] private bool _isNameWarningMessageVisible;
    [ObservableProperty] private bool _hasCountryWarnings;
    [ObservableProperty] private bool _hasVatWarnings;
    [ObservableProperty] private string _vatWarningsMessage;
    [ObservableProperty] private bool _isVatWarningMessageVisible;
    [ObservableProperty] private bool _hasRegistrationNumberWarnings;
    [ObservableProperty] private string _registrationNumber;
    [ObservableProperty] private List<Country> _countries;
    [ObservableProperty] private Country _selectedCountry;
    [ObservableProperty] private OrderAddress _address;
    [ObservableProperty] private UserProfile _userProfile;
    [ObservableProperty] private ObservableCollection<RadioOption> _options;
    [ObservableProperty] private RadioOption _selectedOption;
    public bool IsSoftCheck { get; set; }
    public PopupHelper PopupHelper { get; }

    private INavigatedAware _navigatedAwareImplementation;
    #endregion

    #region Methods
    /// <summary>
    /// Being async void, the profile fields are filled only after the countries load, and the
    /// caller does not wait for that. The selected country is found by matching Country.Code to the
    /// profile's country code, so an unknown code leaves SelectedCountry null, which Save then
    /// reports as a country warning.
    /// </summary>
    public async void Init(IDictionary<string, object> navigationParameters)
    {
        Countries = await _dataManager.GetCountriesAsync();
        UserProfile = SettingsService.UserProfile;
        IsVatNumberImageVisible = !string.IsNullOrWhiteSpace(UserProfile.VatNumber);
        SetLegalTypeFromServer(UserProfile.LegalType);
        RegistrationNumber = UserProfile.RegistrationNumber;
        IsVatNumberValid = UserProfile.IsVatNumberValid;
        SelectedCountry = Countries.FirstOrDefault(i => i.Code == UserProfile.Country);
        Address = new()
        {
            City = UserProfile.City,
            AddressLine1 = UserProfile.Address,
            AddressLine2 = UserProfile.Address2,
            ZipCode = UserProfile.Zip
        };
    }

    public void Refresh(IDictionary<string, object> navigationParameters)
    {
    }

    /// <summary>
    /// Only the exact value "I" selects Individual; any other value, including null or "C", selects
    /// Company.
    /// </summary>
    public void SetLegalTypeFromServer(string legalType)
    {
        if (legalType == "I")
        {
            SelectedOption = Options.FirstOrDefault(i => i.Text.Equals(ApplicationResources.AppResources.Individual));
            IsIndividualSelected = true;
        }
        else
        {
            SelectedOption = Options.FirstOrDefault(i => i.Text.Equals(ApplicationResources.AppResources.Company));
            IsIndividualSelected = false;
        }
    }

    /// <summary>
    /// Wired to the popup only between OnAppearing and OnDisappearing, so confirming the success
    /// popup pops this page.
    /// </summary>
    private async void PopupHelperOnPrimaryButtonClicked(object sender, EventArgs e)
    {
        await NavigationService.NavigateBackAsync();
    }
    #endregion

    /// <summary>
    /// Each subscription here has a matching unsubscription in OnDisappearing, which keeps a
    /// handler from being attached twice across repeated appearances.
    /// </summary>
    public void OnAppearing()
    {
        Shell.Current.Navigating += Shell_Navigating;
        PopupHelper.PrimaryButtonClicked += PopupHelperOnPrimaryButtonClicked;
    }
    public void OnDisappearing()
    {
        Shell.Current.Navigating -= Shell_Navigating;
        PopupHelper.PrimaryButtonClicked -= PopupHelperOnPrimaryButtonClicked;
    }

    /// <summary>
    /// Reacts only to Pop and PopToRoot, so tab switches and pushes pass through. The VAT check
    /// reads the stored profile in SettingsService, not the local UserProfile copy. For example, a
    /// company with VatNumber "" gets no warning because its length is 0, while "ABC" with
    /// IsVatNumberValid false does.
    /// </summary>
    private async void Shell_Navigating(object? sender, ShellNavigatingEventArgs e)
    {
        if (e.Source == ShellNavigationSource.Pop || e.Source == ShellNavigationSource.PopToRoot)
        {
            if (IsSaving)
                e.Cancel();
            // Vat warning validation
            int selectedIndex = Options.IndexOf(SelectedOption);
            if (selectedIndex == 0)//Individual
            {
                HasVatWarnings = false;
            }
            else if (selectedIndex == 1)//Company
            {
                if (SettingsService.UserProfile.VatNumber is not null)
                    HasVatWarnings = !SettingsService.UserProfile.IsVatNumberValid && SettingsService.UserProfile.VatNumber.Length > 0;
                else
                {
                    HasVatWarnings = false;
                }

            }
            // Cancel navigate back if controls are not valid
            if (!Address.Validate() || HasVatWarnings || HasNameWarnings)
            {
                // An invalid address, a VAT warning or a name warning each keeps the user on the
                // page.
                e.Cancel();
            }
        }
    }

    public void OnFirstAppearing()
    {

    }

    /// <summary>
    /// Records this page as the navigation target before LogManager logs the user's actions.
    /// </summary>
    public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
    {
        this.SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.PersonalPage;
        LogManager.LogUserActions();
    }
    public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
    {
        this.SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.PersonalPage;
    }

    public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
    {

    }

    #region Commands
    [RelayCommand]
    private async Task Save()
    {
        // Blocks a second save while a VAT recheck is running.
        if (IsSaving)
            return;
        //Check(if any) warnings in controls first
        IsSoftCheck = true;
        // Clears a VAT warning left from an earlier attempt so it cannot remain after this save
        // succeeds.
        HasVatWarnings = false;
        // Validate input fields first
        if (SelectedCountry == null)
        {
            HasCountryWarnings = true;
            return;
        }
        if (!Address.Validate())
        {
            return;
        }

        // Determine the legal type based on the selected radio option
        if (Options == null || SelectedOption == null)
            return;
        string legalType = string.Empty;
        // Maps the radio choice to the server's legal type: index 0 gives "I", index 1 gives "C".
        // Any other index leaves the type empty.
        int selectedIndex = Options.IndexOf(SelectedOption);
        if (selectedIndex == 0)//Individual
        {
            legalType = "I";
        }
        else if (selectedIndex == 1)//Company
        {
            legalType = "C";
            // Only companies must provide a registration number; a blank or whitespace-only value
            // stops the save and raises the warning.
            if (string.IsNullOrWhiteSpace(RegistrationNumber))
            {
                HasRegistrationNumberWarnings = true;
                return;
            }
        }
        UpdateUserRequest creds = new()
        {
            Name = UserProfile.Name,
            City = Address.City,
            Country = SelectedCountry is not null ? SelectedCountry.Code : string.Empty,
            Zip = Address.ZipCode,
            LegalType = legalType,
            Address = Address.AddressLine1,
            RegistrationNumber = RegistrationNumber,
            Address2 = Address.AddressLine2
        };

        // A blank or whitespace-only VAT number is sent as null, so "  " reaches the API as no VAT
        // number.
        creds.VatNumber = string.IsNullOrWhiteSpace(UserProfile.VatNumber) ? null: UserProfile.VatNumber ;

        // Call the API service to update the user's profile
        try
        {
            UIResponse<bool> data = await _apiService.UpdateUserAsync(creds);
            if (data.IsSuccess)
            {
                // A company with a VAT number gets the delayed recheck instead of an immediate
                // popup; an individual, or a company without one, sees the popup at once. A failed
                // response without an exception shows nothing.
                if (selectedIndex == 1 && !string.IsNullOrWhiteSpace(UserProfile.VatNumber))
                {
                    await HandleVatValidationAsync();
                }
                else
                {
                    PopupHelper.ShowPopup();
                }
            }
        }
        catch (VatNotValidException)
        {
            // A rejected VAT number takes the same recheck path as a successful company save, so
            // the warning is set from the refreshed profile.
            await HandleVatValidationAsync();
        }
        catch (Exception e)
        {
            //Handle general errors
            await DataManager.HandleGeneralErrorsAsync(e);
        }
    }

    /// <summary>
    /// Waits five seconds, fetches the user again and reads IsVatNumberValid from the stored
    /// profile. A valid number shows the success popup; an invalid one sets the VAT warning and its
    /// message. If the fetch fails, no flags change.
    /// </summary>
    private async Task HandleVatValidationAsync()
    {
        try
        {
            IsSaving = true;
            await Task.Delay(5000);
            UIResponse<bool> retryData = await _apiService.GetUserAsync();

            if (retryData.IsSuccess)
            {
                UserProfile updatedProfile = SettingsService.UserProfile;
                if (updatedProfile.IsVatNumberValid)
                {
                    //Vat is valid navigate to back page
                    IsVatNumberValid = true;
                    PopupHelper.ShowPopup();
                }
                else
                {
                    //Vat is not valid
                    HasVatWarnings = true;
                    IsVatNumberValid = false;
                    VatWarningsMessage = ApplicationResources.AppResources.VatIsNotValid;
                }
            }
        }
        catch (Exception e)
        {
            await DataManager.HandleGeneralErrorsAsync(e);
        }
        finally
        {
            // Always clears IsSaving, even after an error, so Save and back navigation are not
            // left blocked.
            IsSaving = false;
        }
    }

    #endregion
}
