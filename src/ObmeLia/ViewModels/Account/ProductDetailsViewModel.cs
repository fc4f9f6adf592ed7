/*
 * Holds the device kit shown on a product details page in the Account tab. Init copies the kit
 * from the navigation parameters, and the navigation callbacks write this page's name into the
 * settings service as the user's destination or origin. A user action is logged only on arrival.
 */
using Mvvm.Nucleus.Maui;
using CommunityToolkit.Mvvm.ComponentModel;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels.Account;

/// <summary>
/// ViewModel for the product details page within the Account tab stack.
/// </summary>
[TabParent(TabItemEnum.Account)]
public partial class ProductDetailsViewModel : BaseViewModel, IInitializable, INavigatedAware
{

    [ObservableProperty]
    private DeviceKit _deviceKit = null!;

    [ObservableProperty]
    private string _title = null!;

    public ProductDetailsViewModel(INavigationService navigationService) : base(navigationService)
    {

    }

    public void Init(IDictionary<string, object> navigationParameters)
    {
        // A null dictionary, a missing key or a value of another type leaves DeviceKit unchanged,
        // which stays null until it is set.
        if (navigationParameters != null && navigationParameters.TryGetValue(NavParams.ProductModel, out var obj))
        {
            // Avoid throwing InvalidCastException if incorrect type passed
            if (obj is DeviceKit model)
                DeviceKit = model;
        }
    }

    public void Refresh(IDictionary<string, object> navigationParameters)
    {
    }

    public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
    {
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.ProductDetailsPage;
        LogManager.LogUserActions();
    }

    public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
    {
        // Only the setting is written here; unlike OnNavigatedTo, no LogUserActions call follows.
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.ProductDetailsPage;
    }

    public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
    {

    }
}
