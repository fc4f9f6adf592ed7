/*
 * Backs the shop's customer-information step. Init takes the cart passed under the address-details
 * key, loads the country list and the stored user profile, and prefills both residence and
 * delivery fields from it. ConfirmAddress then checks country, legal type, registration number,
 * VAT format and address fields, sends profile changes to the server, fetches a shipping price for
 * the delivery country and navigates to the order page with OrderModel. Companies whose VAT state
 * needs rechecking go through HandleVatValidationAsync instead, which re-reads the profile after a
 * delay before navigating. SettingsService.UserProfile is the baseline for change detection and
 * VAT visibility.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ObmeLia.API;
using ObmeLia.API.Responses;
using ObmeLia.ApplicationResources;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.Services;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views.Shop;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using ObmeLia.API.Requests;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels.Shop;

[TabParent(TabItemEnum.Shop)]
public partial class CustomerInformationViewModel : BaseViewModel, Mvvm.Nucleus.Maui.IInitializable, Mvvm.Nucleus.Maui.IPageLifecycleAware, Mvvm.Nucleus.Maui.INavigatedAware
{
    /// <summary>
    /// Built by ConfirmAddress from the residence fields, replaced by the delivery fields when the
    /// two addresses differ, then stored in OrderModel.Address.
    /// </summary>
    private OrderAddress _address;

    [ObservableProperty]
    private bool _isVatNumberImageVisible;

    [ObservableProperty]
    private string _vatWarningsMessage;

    [ObservableProperty]
    private bool _isSaving;

    private readonly IDataManager _dataManager;
    private readonly IApiService _apiService;

    [ObservableProperty]
    private string _deliveryCity;
    
    [ObservableProperty]
    private string _residenceCity;

    [ObservableProperty]
    private string _deliveryAddress1;
    
    [ObservableProperty]
    private string _residenceAddress1;

    [ObservableProperty]
    private string _deliveryAddress2;
    
    [ObservableProperty]
    private string _residenceAddress2;

    [ObservableProperty]
    private string _deliveryZipCode;
    
    [ObservableProperty]
    private string _residenceZipCode;

    [ObservableProperty]
    private bool _hasRegistrationNumberWarnings;

    [ObservableProperty]
    private string _registrationNumber;

    [ObservableProperty]
    private CartModel _model;

    [ObservableProperty]
    private OrderModel _orderModel;

    [ObservableProperty]
    private ObservableCollection<RadioOption> _options;

    [ObservableProperty]
    private RadioOption _selectedOption;

    [ObservableProperty]
    private bool _isVatNumberAppear;

    [ObservableProperty]
    private bool _isCountrySelected;

    [ObservableProperty]
    private bool _isVatNumberValid;

    [ObservableProperty]
    private bool _hasNameWarnings;

    [ObservableProperty]
    private bool _isNameWarningMessageVisible;

    [ObservableProperty]
    private bool _isAddressWillBeChanged;

    [ObservableProperty]
    private bool _isDeliveryResidenceAddressTheSame;

    [ObservableProperty]
    private List<Country> _countries;

    [ObservableProperty]
    private Country _selectedCountry;

    [ObservableProperty]
    private Country _deliverySelectedCountry;

    [ObservableProperty]
    private UserProfile _userProfile;
    
    [ObservableProperty]
    private bool _isResidenceCityErrorVisible;

    [ObservableProperty]
    private bool _isResidenceAddressLine1ErrorVisible;
    
    [ObservableProperty]
    private bool _isResidenceZipCodeErrorVisible;

    [ObservableProperty]
    private bool _isDeliveryCityErrorVisible;
    
    [ObservableProperty]
    private bool _isDeliveryAddressLine1ErrorVisible;
    
    [ObservableProperty]
    private bool _isDeliveryZipCodeErrorVisible;
    
    /// <summary>
    /// ConfirmAddress sets this to true at the start of each call.
    /// </summary>
    public bool IsSoftCheck { get; set; }
    
    public PopupHelper NegativePopupHelper { get; }

    public CustomerInformationViewModel(Mvvm.Nucleus.Maui.INavigationService navigationService) : base(navigationService)
    {
        // VAT starts out valid so no warning shows before any check has run.
        IsVatNumberValid = true;
        
        _apiService = IoCProvider.Resolve<IApiService>();
        _dataManager = IoCProvider.Resolve<IDataManager>();

        OrderModel = new OrderModel();

        NegativePopupHelper = new PopupHelper();
        NegativePopupHelper.PrimaryButtonClicked += OnNegativePrimaryButtonClicked;

        // Starts true so the missing-country state appears only after ConfirmAddress finds
        // SelectedCountry null.
        IsCountrySelected = true;
        
        // Order matters: ConfirmAddress maps index 0 to legal type "I" and index 1 to "C", so
        // reordering these options changes the type sent to the server.
        Options = new ObservableCollection<RadioOption>
        {
            new RadioOption() { Text = AppResources.Individual, IsSelected = true },
            new RadioOption() { Text = AppResources.Company }
        };
    }

    /// <summary>
    /// Generated change hook; it also fires for the assignment in Init.
    /// </summary>
    partial void OnSelectedCountryChanged(Country value)
    {
        UpdateVatFieldVisibility();
    }

    /// <summary>
    /// Clears any earlier VAT warning, then shows the VAT field only when the selected country's
    /// code differs case-insensitively from the profile's country, e.g. profile "DE" with "fr"
    /// shows it, with "de" hides it.
    /// </summary>
    private void UpdateVatFieldVisibility()
    {
        UserProfile profile = SettingsService.UserProfile;

        IsVatNumberValid = true;

        IsVatNumberAppear = SelectedCountry != null &&
                            profile is not null &&
                            !string.IsNullOrWhiteSpace(profile.Country) &&
                            !SelectedCountry.Code.Equals(profile.Country, StringComparison.OrdinalIgnoreCase);
    }

    private void OnNegativePrimaryButtonClicked(object sender, EventArgs e)
    {
        
    }

    public async void Init(IDictionary<string, object> navigationParameters)
    {
        // Only a CartModel under AddressDetails triggers loading; any other value leaves the
        // constructed defaults in place.
        if (navigationParameters is not null && navigationParameters.TryGetValue(NavParams.AddressDetails, out var value))
        {
            if (value is CartModel model)
            {
                Countries = await _dataManager.GetCountriesAsync();
                
                UserProfile = SettingsService.UserProfile;
                
                // The image reflects whether any VAT number is stored, not whether it is valid.
                IsVatNumberImageVisible = !string.IsNullOrWhiteSpace(UserProfile.VatNumber);

                // Must run before the VAT visibility line below, which reads IsIndividualSelected
                // set here.
                SetLegalTypeFromServer(SettingsService.UserProfile.LegalType);

                // Exact, case-sensitive code match; with no match SelectedCountry becomes null and
                // the change hook hides the VAT field.
                SelectedCountry = Countries.FirstOrDefault(i => i.Code == UserProfile.Country);


                RegistrationNumber = UserProfile.RegistrationNumber;

                // Delivery starts as a copy of residence, matching
                // IsDeliveryResidenceAddressTheSame being set true.
                DeliverySelectedCountry = SelectedCountry;
                
                ResidenceCity = UserProfile.City;
                ResidenceAddress1 = UserProfile.Address;
                ResidenceAddress2 = UserProfile.Address2;
                ResidenceZipCode = UserProfile.Zip;
                
                DeliveryCity = UserProfile.City;
                DeliveryAddress1 = UserProfile.Address;
                DeliveryAddress2 = UserProfile.Address2;
                DeliveryZipCode = UserProfile.Zip;

                IsDeliveryResidenceAddressTheSame = true;

                // Address fields open in edit mode when the profile is not ready to pay.
                IsAddressWillBeChanged = !UserProfile.IsReadyToPay;

                // Only a profile with a VAT number replaces the default valid state with the
                // stored one.
                if (!string.IsNullOrWhiteSpace(UserProfile.VatNumber))
                {
                    IsVatNumberValid = UserProfile.IsVatNumberValid;
                }

                // Overrides the country-based visibility set by the SelectedCountry hook, so after
                // Init the VAT field follows the legal type alone.
                IsVatNumberAppear = !IsIndividualSelected;

                Model = model;

                OrderModel.CartModel = model;
            }
        }
    }

    /// <summary>
    /// "I" selects the individual option; any other value, including null or empty, selects company
    /// and copies the stored VAT validity. Options are found by their localized text.
    /// </summary>
    public void SetLegalTypeFromServer(string legalType)
    {
        if (legalType == "I")
        {
            SelectedOption = Options.FirstOrDefault(i => i.Text.Equals(AppResources.Individual));
            
            IsIndividualSelected = true;
        }
        else
        {
            SelectedOption = Options.FirstOrDefault(i => i.Text.Equals(AppResources.Company));
            
            IsIndividualSelected = false;

            IsVatNumberValid = SettingsService.UserProfile.IsVatNumberValid;
        }
    }

    public void Refresh(IDictionary<string, object> navigationParameters)
    {
        
    }
    
    [RelayCommand]
    private async Task ChangeAddress()
    {
        IsAddressWillBeChanged = true;
    }

    /// <summary>
    /// Compares the stored profile with the form: country by code, legal type and VAT
    /// case-insensitively with null treated as empty, address fields by plain equality where null
    /// and "" differ, so a stored null Zip against an empty field counts as a change. It reads
    /// profile.City directly, so a stored profile must exist.
    /// </summary>
    private bool HasUserProfileChanges()
    {
        UserProfile profile = SettingsService.UserProfile;
        string selectedType = IsIndividualSelected ? "I" : "C";

        string currentVat = profile?.VatNumber ?? string.Empty;
        string newVat = UserProfile?.VatNumber ?? string.Empty;

        return profile.City != ResidenceCity
               || profile.Address != ResidenceAddress1
               || profile.Address2 != ResidenceAddress2
               || profile.Zip != ResidenceZipCode
               || profile.Country != SelectedCountry?.Code
               || !string.Equals(profile.LegalType ?? string.Empty, selectedType ?? string.Empty, StringComparison.OrdinalIgnoreCase)
               || !string.Equals(currentVat, newVat, StringComparison.OrdinalIgnoreCase);
    }

    [RelayCommand]
    private async Task ConfirmAddress()
    {
        IsVatNumberValid = true;
        IsSoftCheck = true;
        // A null country ends the whole flow with only this flag changed.
        IsCountrySelected = SelectedCountry != null;
       

        // Country is attached later, once it is known which address is used for delivery.
        _address = new OrderAddress
        {
            City = ResidenceCity,
            AddressLine1 = ResidenceAddress1,
            AddressLine2 = ResidenceAddress2,
            ZipCode = ResidenceZipCode,
        };
      
        if (IsCountrySelected)
        {
            string legalType = string.Empty;

            // If SelectedOption is not in Options the index is -1, legalType stays empty and no
            // registration check runs.
            int selectedIndex = Options.IndexOf(SelectedOption);

            if (selectedIndex == 0)
                legalType = "I";
            else if (selectedIndex == 1)
            {
                legalType = "C";

                // Company customers need a registration number; whitespace alone counts as
                // missing.
                if (string.IsNullOrWhiteSpace(RegistrationNumber))
                {
                    HasRegistrationNumberWarnings = true;
                    return;
                }
            }

            // The request always carries the residence fields, whatever delivery address is
            // chosen.
            UpdateUserRequest creds = new()
            {
                VatNumber = UserProfile.VatNumber,
                Name = UserProfile.Name,
                City = ResidenceCity,
                Country = SelectedCountry.Code,
                Zip = ResidenceZipCode,
                LegalType = legalType,
                Address =  ResidenceAddress1,
                RegistrationNumber = RegistrationNumber,
                Address2 = ResidenceAddress2
            };
            
            // An empty VAT skips the format check; a malformed one stops here with a message
            // before any server call.
            if (!string.IsNullOrWhiteSpace(UserProfile.VatNumber))
            {
                IsVatNumberValid = StringHelper.IsVATValid(UserProfile.VatNumber);

                if (!StringHelper.IsVATValid(UserProfile.VatNumber))
                {
                    VatWarningsMessage = AppResources.VatIsNotValid;
                    return;
                }
            }

            // Residence fields are checked here only when they double as the delivery address;
            // otherwise the delivery fields are checked further down.
            if (IsDeliveryResidenceAddressTheSame && !IsResidenceAddressValidate())
            {
                return;
            }

            // The server update runs only when the form differs from the stored profile; a failed
            // response or exception ends the flow.
            if (HasUserProfileChanges())
            {
                try
                {
                    UIResponse<bool> response = await _apiService.UpdateUserAsync(creds);

                    if (!response.IsSuccess)
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    await DataManager.HandleGeneralErrorsAsync(e);

                    return;
                }
            }

            if (IsDeliveryResidenceAddressTheSame)
            {
                _address.Country = SelectedCountry;
            }
            else
            {
                // Separate delivery address with its own country, validated after it is built.
                _address = new OrderAddress
                {
                   City = DeliveryCity,
                    AddressLine1 = DeliveryAddress1,
                    AddressLine2 = DeliveryAddress2,
                    ZipCode = DeliveryZipCode,
                    Country = DeliverySelectedCountry
                };
                
                if (!IsDeliveryAddressValidate())
                {
                    return;
                }
            }

            // Stored before the connectivity check, so it is set even when the flow stops offline.
            OrderModel.Address = _address;

            var isInternetAvailable = DataManager.IsInternetAvailable();

            // Offline: flag the view and skip shipping price and navigation.
            if (!isInternetAvailable)
            {
                IsInternetConnectionOff = true;
            }
            else
            {
                try
                {
                    UIResponse<ShippingPriceResponse> response = await _apiService.GetShippingPriceAsync(_address.Country.Code);

                    // Fails when the response, its Data or the Price is null, or the call was
                    // unsuccessful; the popup is shown and navigation skipped.
                    if (response?.Data is not { Price: not null } || !response.IsSuccess)
                    {
                        NegativePopupHelper.ShowPopup();
                        return;
                    }

                    // Shipping is priced by the delivery address's country code, not the residence
                    // one.
                    OrderModel.ShippingPrice = response.Data.Price.Value;
                }
                catch (Exception exception)
                {
                    await DataManager.HandleGeneralErrorsAsync(exception);
                    return;
                }
                
      
                // Company customers whose stored VAT is non-empty but marked invalid, or whose
                // form VAT differs from the stored one, get another update and a VAT recheck
                // instead of direct navigation.
                if (!IsIndividualSelected &&
                    (UserProfile is { IsVatNumberValid: false, VatNumber.Length: > 0 } ||
                    UserProfile is { IsVatNumberValid: false, VatNumber.Length: > 0 } && SelectedCountry.Code != UserProfile.Country ||
                    UserProfile.VatNumber != SettingsService.UserProfile.VatNumber))
                {
                    try
                    {
                        // On a failed or null response nothing further happens and the page stays
                        // open.
                        UIResponse<bool> response = await _apiService.UpdateUserAsync(creds);

                        if (response != null && response.IsSuccess)
                        {
                            await HandleVatValidationAsync(creds);
                        }
                    }
                    catch (Exception exception)
                    {
                        await DataManager.HandleGeneralErrorsAsync(exception);
                    }
                 
                   
                }
                else
                {
                    Dictionary<string, object> data = new Dictionary<string, object>()
                    {
                        { NavParams.OrderModel, OrderModel }
                    };

                    await NavigationService.NavigateAsync<OrderPage>(data, true);
                }
            }
        }
    }

    /// <summary>
    /// IsSaving covers the delay and the re-fetch; finally resets it even when an exception is
    /// handled.
    /// </summary>
    private async Task HandleVatValidationAsync(UpdateUserRequest creds)
    {
        try
        {
            IsSaving = true;
            
            // Wait for 5 seconds to allow user profile to be fully validated in the database
            await Task.Delay(5000);

            // Fetch the updated user profile and confirm VAT validity
            var retryData = await _apiService.GetUserAsync();
            // Validity is read from SettingsService.UserProfile after the fetch, not from
            // retryData; an unsuccessful fetch leaves the page unchanged.
            if (retryData.IsSuccess)
            {
                var updatedProfile = SettingsService.UserProfile;

                if (updatedProfile.IsVatNumberValid)
                {
                    IsVatNumberValid = true;

                    Dictionary<string, object> data = new Dictionary<string, object>
                    {
                        { NavParams.OrderModel, OrderModel }
                    };

                    await NavigationService.NavigateAsync<OrderPage>(data, true);
                }
                else
                {
                    // Invalid VAT keeps the user on this page with the second VAT message.
                    IsVatNumberValid = false;
                    VatWarningsMessage = AppResources.VatIsNotValid2;
                }
            }
        }
        catch (Exception e)
        {
            await DataManager.HandleGeneralErrorsAsync(e);
        }
        finally
        {
            IsSaving = false;
        }
    }
    
    /// <summary>
    /// All three flags are set on every call so errors from an earlier attempt clear once fixed;
    /// whitespace counts as empty.
    /// </summary>
    private bool IsDeliveryAddressValidate()
    {
        IsDeliveryCityErrorVisible = string.IsNullOrWhiteSpace(DeliveryCity);
        
        IsDeliveryAddressLine1ErrorVisible = string.IsNullOrWhiteSpace(DeliveryAddress1);

        IsDeliveryZipCodeErrorVisible = string.IsNullOrWhiteSpace(DeliveryZipCode);

        return !IsDeliveryCityErrorVisible && !IsDeliveryAddressLine1ErrorVisible && !IsDeliveryZipCodeErrorVisible;
    }
    
    /// <summary>
    /// Same rule as the delivery check, applied to the residence fields.
    /// </summary>
    private bool IsResidenceAddressValidate()
    {
        IsResidenceCityErrorVisible = string.IsNullOrWhiteSpace(ResidenceCity);
        
        IsResidenceAddressLine1ErrorVisible = string.IsNullOrWhiteSpace(ResidenceAddress1);

        IsResidenceZipCodeErrorVisible = string.IsNullOrWhiteSpace(ResidenceZipCode);

        return !IsResidenceCityErrorVisible && !IsResidenceAddressLine1ErrorVisible && !IsResidenceZipCodeErrorVisible;
    }

    public void OnAppearing()
    {
        // Reloaded on every appearance, so returning to the page picks up profile changes; a
        // profile without VAT is treated as valid.
        UserProfile = SettingsService.UserProfile;
        
        if (!string.IsNullOrWhiteSpace(UserProfile.VatNumber))
        {
            IsVatNumberValid = SettingsService.UserProfile.IsVatNumberValid;
        }
        else
        {
            IsVatNumberValid = true;
        }
    }

    public void OnDisappearing()
    {
        
    }

    public void OnFirstAppearing()
    {
        
    }

    public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
    {
        // The page name is recorded before LogUserActions is called.
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.CustomerInformationPage;
        LogManager.LogUserActions();
    }

    public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
    {
        // Only records the page name; no log call is made here.
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.CustomerInformationPage;
    }

    public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
    {
        
    }
}
