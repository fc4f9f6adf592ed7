using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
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
/// ViewModel for the cart page.
/// </summary>
/// <remarks>
/// Initializes a new instance of the <see cref="CartViewModel"/> class.
/// </remarks>
/// <param name="navigationService">The navigation service used for Shell navigation.</param>
/// <param name="storageManager">The storage manager for cart persistence.</param>
[TabParent(TabItemEnum.Shop)]
public partial class CartViewModel(INavigationService navigationService, IStorageManager storageManager) : BaseViewModel(navigationService), IInitializable, IPageLifecycleAware, INavigatedAware
{
    #region -- Cart properties --

    /// <summary>
    /// Gets or sets the collection of device kits in the cart.
    /// </summary>
    [ObservableProperty]
    public partial ObservableCollection<DeviceKit>? CartDeviceKits { get; set; }

    /// <summary>
    /// Gets or sets the cart model containing the item collection and total.
    /// </summary>
    [ObservableProperty]
    public partial CartModel? CartModel { get; set; }
    
    #endregion
    
    #region -- Public properties --

    /// <summary>
    /// Gets or sets the currency symbol derived from the first item in the cart.
    /// </summary>
    [ObservableProperty]
    public partial string? CurrencySymbol { get; set; }

    /// <summary>
    /// Gets or sets the current visual state: <c>"Items"</c> when the cart has items, <c>"NoItems"</c> when empty.
    /// </summary>
    [ObservableProperty]
    public partial string CartState { get; set; } = "Items";
    #endregion
    
    #region -- IInitializable --

    /// <summary>
    /// Initializes the cart by loading device kits from storage and grouping duplicates by quantity.
    /// </summary>
    /// <param name="navigationParameters">Navigation parameters (unused).</param>
    public async void Init(IDictionary<string, object>? navigationParameters)
    {
        // Storage holds one entry per unit. Entries are grouped by Id, and the first entry of each
        // group carries Quantity equal to the group size. For example, three stored entries with
        // Id 5 become one item with Quantity 3.
        CartModel = new CartModel();
        
        CartModel.CartDeviceKits = [];

        var cartItems = storageManager.GetCartDeviceKits();

        CartDeviceKits = [];

        var uniqueItems = cartItems
            .GroupBy(dk => dk.Id)
            .Select(g =>
            {
                var item = g.First();
                // This overwrites Quantity on the object returned from storage, not on a copy made
                // here.
                item.Quantity = g.Count();
                return item;
            })
            .ToList();

        CartDeviceKits = new ObservableCollection<DeviceKit>(uniqueItems);

        CartModel.CartDeviceKits = CartDeviceKits;
        
        // "Items" and "NoItems" are the names of the page's visual states.
        CartState = CartDeviceKits.HasAny() ? "Items" : "NoItems";
        
        // Only the first item's currency is read. When the cart is empty, CurrencySymbol keeps its
        // previous value.
        if (CartModel.CartDeviceKits.HasAny())
        {
            // Set the currency symbol based on the first device kit in the cart
            CurrencySymbol = CurrencyHelper.GetCurrencySymbol(CartModel.CartDeviceKits[0].Currency);
        }
        
        CartModel.UpdateTotal();
    }

    /// <inheritdoc/>
    public void Refresh(IDictionary<string, object>? navigationParameters)
    {

    }
    
    #endregion

    #region -- AsyncRelayCommand --

    /// <summary>
    /// Asynchronously removes all units of the specified device kit from the cart.
    /// </summary>
    /// <param name="item">The device kit to remove.</param>
    [RelayCommand]
    private async Task RemoveItem(DeviceKit item)
    {
        // Removes every unit of the item. Storage removes one entry per call, so the call below is
        // made once for each stored entry with this Id.
        if (item == null) return;

        var cartDeviceKitRealms = storageManager.GetCartDeviceKits().
            Where(dk => dk.Id == item.Id).ToList();

        var itemsToRemove = CartDeviceKits!.Where(dk => dk.Id == item.Id).ToList();
        
        foreach (var dk in itemsToRemove)
        {
            CartDeviceKits.Remove(dk);
        }
        
        foreach (var _ in cartDeviceKitRealms)
        {
            storageManager.RemoveOneDeviceKitFromCart(item.Id);
        }
        
        var cartCount = storageManager.GetCartDeviceKits().Count;

        CartState = CartDeviceKits!.HasAny() ? "Items" : "NoItems";

        // The total is rebuilt from the per-unit storage list, not from the grouped
        // CartDeviceKits.
        CartModel!.CartDeviceKits = storageManager.GetCartDeviceKits().ToObservableCollection();
        CartModel!.UpdateTotal();
    }
    
    /// <summary>
    /// Asynchronously navigates to the subscriptions page.
    /// </summary>
    [RelayCommand]
    private async Task GoToSubscriptions()
    {
        // Only the presence of the MySubscriptions key is passed; its value is null.
        var data = new Dictionary<string, object> { { NavParams.MySubscriptions, null! } };
        await NavigationService.NavigateToRouteAsync("//Tabs/Shop", data);
    }

    /// <summary>
    /// Asynchronously proceeds to the customer details page when the cart is not empty.
    /// </summary>
    [RelayCommand]
    private async Task Checkout()
    {
        // An empty cart does nothing. Otherwise the cart is regrouped from storage, so the
        // CartModel sent on carries one entry per Id with its Quantity.
        var cartItems = storageManager.GetCartDeviceKits();

        if (!cartItems.HasAny()) return;

        CartDeviceKits = [];

        var uniqueItems = cartItems
            .GroupBy(dk => dk.Id)
            .Select(g =>
            {
                var item = g.First();
                item.Quantity = g.Count();
                return item;
            })
            .ToList();

        CartDeviceKits = new ObservableCollection<DeviceKit>(uniqueItems);

        CartModel!.CartDeviceKits = CartDeviceKits;
        
        var data = new Dictionary<string, object> { { NavParams.AddressDetails, CartModel! } };
        await NavigationService.NavigateAsync<CustomerInformationPage>(data);
    }
    
    #endregion

    #region -- Messages implementation --

     /// <inheritdoc/>
    public void OnAppearing()
    {
        // WeakReferenceMessenger throws if the same recipient registers for a message type twice.
        // This registration must therefore stay paired with the Unregister calls in
        // OnDisappearing.
        WeakReferenceMessenger.Default.Register<Models.WeakReferenceMessages.TotalUpdateMessage>(this, (recipient, message) =>
        {
            var cartItems = storageManager.GetCartDeviceKits();

            // Refreshes the total from the ungrouped storage list.
            CartModel!.CartDeviceKits = cartItems.ToObservableCollection();

            CartModel.UpdateTotal();
        });
        
        // A QuantityMessage removes all units of the item it carries.
        WeakReferenceMessenger.Default.Register<Models.WeakReferenceMessages.QuantityMessage>(this, async (recipient, message) =>
        {
            var item = message.Value;

            await RemoveItem(item);
        });
    }

    /// <inheritdoc/>
    public void OnDisappearing()
    {
        WeakReferenceMessenger.Default.Unregister<Models.WeakReferenceMessages.TotalUpdateMessage>(this);
        
        WeakReferenceMessenger.Default.Unregister<Models.WeakReferenceMessages.QuantityMessage>(this);
    }

    /// <inheritdoc/>
    public void OnFirstAppearing()
    {

    }

    #endregion
    
    #region -- INavigatedAware implementation --

    /// <inheritdoc/>
    public void OnNavigatedTo(IDictionary<string, object>? navigationParameters)
    {
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.CartPage;
        LogManager.LogUserActions();
    }

    /// <inheritdoc/>
    public void OnNavigatedFrom(IDictionary<string, object>? navigationParameters)
    {
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.CartPage;
    }

    /// <inheritdoc/>
    public void OnNavigatingFrom(IDictionary<string, object>? navigationParameters)
    {

    }

    #endregion
}
