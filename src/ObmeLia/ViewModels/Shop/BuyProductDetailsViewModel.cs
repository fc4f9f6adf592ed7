using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views.Shop;
using Mvvm.Nucleus.Maui;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels.Shop;

/// <summary>
/// ViewModel for the buy product details page.
/// </summary>
/// <remarks>
/// Initializes a new instance of the <see cref="BuyProductDetailsViewModel"/> class.
/// </remarks>
/// <param name="navigationService">The navigation service used for Shell navigation.</param>
[TabParent(TabItemEnum.Shop)]
public partial class BuyProductDetailsViewModel(INavigationService navigationService) : BaseViewModel(navigationService), IInitializable, INavigatedAware
{
    #region -- Public properties --
    
    /// <summary>
    /// Gets or sets the device kit being viewed.
    /// </summary>
    [ObservableProperty]
    public partial DeviceKit? DeviceKit { get; set; }

    /// <summary>
    /// Gets or sets the collection of bundled subscriptions available for this device kit.
    /// </summary>
    [ObservableProperty]
    public partial ObservableCollection<ShopSubscription>? BundleSubscriptions { get; set; }

    /// <summary>
    /// Gets or sets the title of the device kit.
    /// </summary>
    [ObservableProperty]
    public partial string? Title { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the device kit has any product images.
    /// </summary>
    [ObservableProperty]
    public partial bool HasImages { get; set; }
    
    #endregion
    
    #region -- IInitializable --

    /// <summary>
    /// Initializes the view model with navigation parameters.
    /// </summary>
    /// <param name="navigationParameters">Navigation parameters containing the <c>BuyDrive</c> key.</param>
    public async void Init(IDictionary<string, object>? navigationParameters)
    {
        // Init does nothing when the BuyDrive key is missing or its value is not a DeviceKit, so
        // DeviceKit keeps its previous value.
        if (navigationParameters != null && navigationParameters.TryGetValue(NavParams.BuyDrive, out var details))
        {
            if (details is DeviceKit deviceKitDetails)
            {
                DeviceKit = deviceKitDetails;
                
                // When Images is null, the comparison is against a null count and yields false.
                // HasImages is therefore false for both null and empty lists.
                HasImages = DeviceKit.Images?.Count > 0;
            }
        }
    }

    /// <inheritdoc/>
    public void Refresh(IDictionary<string, object>? navigationParameters)
    {
    }
    
    #endregion

    #region -- AsyncRelayCommand --

    /// <summary>
    /// Asynchronously adds the current device kit to the shopping cart.
    /// </summary>
    [RelayCommand]
    private async Task AddToCart()
    {
        // This requires Init to have received a DeviceKit. Each add stores one unit with Quantity
        // 1. The cart page later groups entries by Id and counts them into Quantity.
        DeviceKit!.Quantity = 1;
        IoCProvider.Resolve<IStorageManager>().AddDeviceKitToCart(DeviceKit);
    }

    /// <summary>
    /// Asynchronously navigates to the cart page.
    /// </summary>
    [RelayCommand]
    private async Task OpenCart()
    {
        await NavigationService.NavigateAsync<CartPage>();
    }
    #endregion
        
    #region -- INavigatedAware implementation --

    /// <inheritdoc/>
    public void OnNavigatedTo(IDictionary<string, object>? navigationParameters)
    {
        // Records the page name before logging the user action, because LogUserActions runs
        // immediately after.
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.BuyProductDetailsPage;
        LogManager.LogUserActions();
    }

    /// <inheritdoc/>
    public void OnNavigatedFrom(IDictionary<string, object>? navigationParameters)
    {
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.BuyProductDetailsPage;
    }

    /// <inheritdoc/>
    public void OnNavigatingFrom(IDictionary<string, object>? navigationParameters)
    {

    }

    #endregion
}
