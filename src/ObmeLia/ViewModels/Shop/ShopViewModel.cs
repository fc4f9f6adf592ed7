using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views.Shop;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels.Shop;

/// <summary>
/// ViewModel for the Shop tab: device kits, subscriptions (routine packages with their plans) and quants top-up options.
/// </summary>
[TabParent(TabItemEnum.Shop)]
public partial class ShopViewModel(INavigationService navigationService, IShopManager shopManager, ISubscriptionManager subscriptionManager, IStorageManager storageManager)
    : BaseViewModel(navigationService), IInitializable
{
    private ShopModelState _section = ShopModelState.Drives;

    [ObservableProperty] public partial ShopModelState State { get; set; } = ShopModelState.Loading;
    [ObservableProperty] public partial ObservableCollection<DeviceKit> DeviceKits { get; set; } = [];
    [ObservableProperty] public partial ObservableCollection<SubscriptionModel> Subscriptions { get; set; } = [];
    [ObservableProperty] public partial ObservableCollection<BalanceTopUpOptionModel> QuantsOptions { get; set; } = [];
    [ObservableProperty] public partial BalanceTopUpOptionModel? SelectedOption { get; set; }
    [ObservableProperty] public partial int Balance { get; set; }

    /// <summary>
    /// Loads the device kits, the subscriptions, the quants options and the balance, then shows the chosen section.
    /// </summary>
    public IAsyncRelayCommand RefreshPageAsyncCommand => field ??= new AsyncRelayCommand(RefreshPageAsync);

    private async Task RefreshPageAsync()
    {
        State = ShopModelState.Loading;
        try
        {
            // The kits shown are read from storage after this call, not taken from its result.
            await shopManager.GetAvailableDeviceKits();
            DeviceKits = new(storageManager.GetAllDeviceKits());
            UpdateQuantities();
            Subscriptions = new(await subscriptionManager.GetShopSubscriptionsAsync(false));
            QuantsOptions = new(await subscriptionManager.GetQuantsOptionsAsync(await shopManager.GetQuantsPackageAsync()));
            Balance = await shopManager.GetMyBalanceAsync();
        }
        catch (Exception e)
        {
            await DataManager.HandleGeneralErrorsAsync(e);
        }
        // Applied even after an error, so the page always leaves Loading; a section chosen during
        // the load is shown here.
        State = _section;
    }

    /// <summary>
    /// Other tabs open the Shop on a section: "BuyQuants" (quants), "MySubscriptions" (subscriptions), "MyOrders" (device kits).
    /// </summary>
    public void Init(IDictionary<string, object> navigationParameters) => Refresh(navigationParameters);

    public void Refresh(IDictionary<string, object> navigationParameters)
    {
        // Keys are checked in this order, so BuyQuants wins when several are present; with none,
        // the last section stays.
        if (navigationParameters?.ContainsKey(NavParams.BuyQuants) == true) ShowSection(ShopModelState.Coins);
        else if (navigationParameters?.ContainsKey(NavParams.MySubscriptions) == true) ShowSection(ShopModelState.Subscriptions);
        else if (navigationParameters?.ContainsKey(NavParams.MyOrders) == true) ShowSection(ShopModelState.Drives);
        UpdateQuantities();
    }

    [RelayCommand]
    private void ShowSection(ShopModelState section)
    {
        _section = section;
        // While loading, only the wanted section is stored; RefreshPageAsync switches to it when
        // the load ends.
        if (State != ShopModelState.Loading) State = section;
    }

    /// <summary>
    /// Shows on each kit how many units of it the cart holds (one cart row per unit).
    /// </summary>
    private void UpdateQuantities()
    {
        var cart = storageManager.GetCartDeviceKits();
        // Quantity is the number of cart rows with the kit's Id, e.g. three rows for one kit give
        // Quantity 3 and ToCartAdded true.
        foreach (var kit in DeviceKits)
            kit.ToCartAdded = (kit.Quantity = cart.Count(c => c.Id == kit.Id)) > 0;
    }

    [RelayCommand]
    private void AddToCart(DeviceKit kit)
    {
        storageManager.AddDeviceKitToCart(kit);
        UpdateQuantities();
    }

    [RelayCommand]
    private Task OpenCart() => NavigationService.NavigateAsync<CartPage>();

    [RelayCommand]
    private Task OpenProductDetails(DeviceKit kit) =>
        NavigationService.NavigateAsync<BuyProductDetailsPage>(new Dictionary<string, object> { { NavParams.BuyDrive, kit } });

    [RelayCommand]
    private void ChooseOption(BalanceTopUpOptionModel option)
    {
        // Only options equal to the chosen one stay marked; all others are cleared.
        foreach (var o in QuantsOptions) o.IsSelected = o == option;
        SelectedOption = option;
    }

    /// <summary>
    /// Buys the chosen quants option; on the desktop the payment is the Stripe checkout page it opens.
    /// </summary>
    [RelayCommand]
    private async Task BuyQuants()
    {
        // Nothing is bought until an option is chosen.
        if (SelectedOption == null) return;
        var (isSuccess, url) = await subscriptionManager.PurchaseQuantsAsync(SelectedOption.ProductId);
        // The browser opens only when the purchase reports success and returns a URL.
        if (isSuccess && !string.IsNullOrWhiteSpace(url)) await BrowserHelper.OpenUrlAsync(url);
    }

    /// <summary>
    /// Selects a plan of a subscription (the pair the plan card's PlanWithSubscriptionConverter gives).
    /// </summary>
    [RelayCommand]
    private void ChoosePlan(Tuple<SubscriptionModel, SubscriptionPlan> choice)
    {
        // Only the plans of this subscription change; other subscriptions keep their selection.
        foreach (var plan in choice.Item1.Plans) plan.IsSelected = plan == choice.Item2;
        choice.Item1.UpdateButtonText();
    }

    /// <summary>
    /// Subscribes to the selected plan of a package (Stripe); the subscription is then paid from My subscriptions.
    /// </summary>
    [RelayCommand]
    private async Task Subscribe(SubscriptionModel subscription)
    {
        var plan = subscription.Plans?.FirstOrDefault(p => p.IsSelected);
        // With no selected plan or a failed purchase, the flag is not set and the list is not
        // reloaded.
        if (plan == null || !await subscriptionManager.PurchaseStipeSubscriptionAsync(subscription.PackageId, plan.ProductId)) return;
        // Set before the reload, so it stays set even if the reload throws.
        SettingsService.IsNewSubscriptionMade = true;
        Subscriptions = new(await subscriptionManager.GetShopSubscriptionsAsync(false));
    }
}
