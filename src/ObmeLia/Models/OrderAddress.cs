/*
 * Holds a delivery address whose flags control which field errors show. Validate and ChangeState
 * apply one rule to City, AddressLine1 and ZipCode: blank or whitespace-only text raises the flag.
 * AddressLine2 and Country are never checked.
 */
namespace ObmeLia.Models;

public partial class OrderAddress : ObservableObject
{
    #region [Properties]

    public Country Country { get; set; }
    
    [ObservableProperty]
    private string _city;
    
    [ObservableProperty]
    private string _addressLine1;
    
    [ObservableProperty]
    private string _addressLine2;
    
    [ObservableProperty]
    private string _zipCode;
    
    [ObservableProperty]
    private bool _isCityErrorVisible;
    
    [ObservableProperty]
    private bool _isAddressLine1ErrorVisible;
    
    [ObservableProperty]
    private bool _isZipCodeErrorVisible;
    
    #endregion
    
    #region [Methods]

    public bool Validate()
    {
        IsCityErrorVisible = string.IsNullOrWhiteSpace(City);
        IsAddressLine1ErrorVisible = string.IsNullOrWhiteSpace(AddressLine1);
        IsZipCodeErrorVisible = string.IsNullOrWhiteSpace(ZipCode);
        // True only if all three flags are clear: City "A", AddressLine1 "B" and ZipCode " " set
        // only the zip flag and return false.
        return !IsCityErrorVisible && !IsAddressLine1ErrorVisible && !IsZipCodeErrorVisible;
    }

    public void ChangeState()
    {
        IsCityErrorVisible = string.IsNullOrWhiteSpace(City);
        IsAddressLine1ErrorVisible = string.IsNullOrWhiteSpace(AddressLine1);
        IsZipCodeErrorVisible = string.IsNullOrWhiteSpace(ZipCode);
    }

    #endregion
}
