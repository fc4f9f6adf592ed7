/*
 * Exercises the Shop tab and the account pages tied to purchases, through their view models and
 * against the test backend. It covers device kits, subscriptions and quant bundles, the cart,
 * customer information, promo codes, orders, paying, cancelling and restoring subscriptions, and
 * buying quants. OpenShopAsync starts the app for a remembered user, opens and refreshes the Shop
 * tab, and returns the backend user record, so tests can check what the service stored or change
 * it. OrderPageAsync chains cart, checkout and address confirmation to reach the order page with
 * two of kit1. Opened links are checked through Launcher.Opened.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using ObmeLia.Enums;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Account;
using ObmeLia.ViewModels.Base;
using ObmeLia.ViewModels.Shop;
using ObmeLia.Views.Account;
using ObmeLia.Views.Shop;
using Xunit;
using static ObmeLia.Tests.TestData;

namespace ObmeLia.Tests;

[Collection("app")]
public class ShopTests
{

    /// <summary>Starts the app for a remembered user and opens the Shop tab, loaded.</summary>
    static async Task<(MauiApp App, ShopViewModel Shop, DriveService.User User)> OpenShopAsync()
    {
        var folder = await TestData.RememberedUserAsync(completeProfile: true);
        var app = TestData.StartApp(folder);
        await Until(() => app.Services.GetRequiredService<IStorageManager>().GetAllPackages().Count > 0); // loaded at start
        await ViewModel<BaseViewModel>().SwitchTab(TabItemEnum.Shop);
        var shop = ViewModel<ShopViewModel>();
        await shop.RefreshPageAsyncCommand.ExecuteAsync(null);
        var email = app.Services.GetRequiredService<ISettingsService>().UserProfile.Email;
        // The backend user is matched by the signed-in profile's email. Single fails if no user
        // has it, or more than one.
        return (app, shop, TestData.Backend.Store.Users.Single(u => u.Email == email));
    }

    /// <summary>
    /// Looks a kit up by Id. Single fails if the shop lists it zero times or more than once.
    /// </summary>
    static DeviceKit Kit(ShopViewModel shop, string id) => shop.DeviceKits.Single(k => k.Id == id);

    /// <summary>Fills the cart from the Shop tab and goes through cart and customer information to the order page.</summary>
    static async Task<OrderViewModel> OrderPageAsync(ShopViewModel shop)
    {
        // kit1 is added twice, so the order carries one kit1 line with quantity 2, which the order
        // tests check on the backend.
        shop.AddToCartCommand.Execute(Kit(shop, "kit1"));
        shop.AddToCartCommand.Execute(Kit(shop, "kit1"));
        await shop.OpenCartCommand.ExecuteAsync(null);
        await ViewModel<CartViewModel>().CheckoutCommand.ExecuteAsync(null);
        // Waits until the customer page has filled in its country, then confirms the prefilled
        // address.
        await Until(() => ViewModel<CustomerInformationViewModel>().SelectedCountry != null);
        await ViewModel<CustomerInformationViewModel>().ConfirmAddressCommand.ExecuteAsync(null);
        return ViewModel<OrderViewModel>();
    }


    [Fact]
    public async Task TheShopListsDeviceKitsSubscriptionsAndQuants()
    {
        var (app, shop, _) = await OpenShopAsync();
        using var __ = app;

        // The shop must list the catalogue's kits in the catalogue's order.
        Assert.Equal(TestData.Backend.Store.Catalogue.DeviceKits.Select(k => k.Id), shop.DeviceKits.Select(k => k.Id));
        Assert.Contains(shop.Subscriptions, s => s.PackageId == "pkg_pro");
        // The interpolated 9.99 is formatted with the current culture, so the expected text uses
        // the same decimal separator the test runs under.
        Assert.Equal($"{9.99}eur", shop.Subscriptions.Single(s => s.PackageId == "pkg_pro").Plans[0].Price);
        // Three bundles in this order. BuyQuants picks index 1, which is 500.
        Assert.Equal(new[] { 100, 500, 1000 }, shop.QuantsOptions.Select(o => o.Amount));
        Assert.Equal(ShopModelState.Drives, shop.State);
    }

    [Fact]
    public async Task ProductDetailsAddToCartStoresACartRow()
    {
        var (app, shop, _) = await OpenShopAsync();
        using var __ = app;

        await shop.OpenProductDetailsCommand.ExecuteAsync(Kit(shop, "kit2"));
        var details = ViewModel<BuyProductDetailsViewModel>();
        Assert.IsType<BuyProductDetailsPage>(Shown);
        Assert.Equal("kit2", details.DeviceKit!.Id);
        // The kit2 details page must have images.
        Assert.True(details.HasImages);

        await details.AddToCartCommand.ExecuteAsync(null);
        await details.OpenCartCommand.ExecuteAsync(null);

        var line = Assert.Single(ViewModel<CartViewModel>().CartDeviceKits!);
        // The cart holds one row, for kit2 with quantity 1.
        Assert.Equal(("kit2", 1), (line.Id, line.Quantity));
    }

    [Fact]
    public async Task TheCartShowsQuantitiesRemovesAKitAndTotals()
    {
        var (app, shop, _) = await OpenShopAsync();
        using var __ = app;
        shop.AddToCartCommand.Execute(Kit(shop, "kit1"));
        shop.AddToCartCommand.Execute(Kit(shop, "kit1"));
        shop.AddToCartCommand.Execute(Kit(shop, "kit2"));
        // Two adds of the same kit raise that kit's Quantity to 2 and add no second entry.
        Assert.Equal(2, Kit(shop, "kit1").Quantity);

        await shop.OpenCartCommand.ExecuteAsync(null);
        var cart = ViewModel<CartViewModel>();
        Assert.Equal(new[] { ("kit1", 2), ("kit2", 1) }, cart.CartDeviceKits!.Select(k => (k.Id, k.Quantity)));
        // Removing the two kit1 units takes the total from 847.0 to 449.0, so they account for
        // 398, that is 199 each. The promo test relies on that figure.
        Assert.Equal("847.0", cart.CartModel!.Total);

        await cart.RemoveItemCommand.ExecuteAsync(cart.CartDeviceKits!.First());
        Assert.Equal("kit2", Assert.Single(cart.CartDeviceKits!).Id);
        Assert.Equal("449.0", cart.CartModel.Total);
        // The removal is also saved: the stored cart keeps only kit2.
        Assert.Equal("kit2", Assert.Single(app.Services.GetRequiredService<IStorageManager>().GetCartDeviceKits()).Id);
    }

    [Fact]
    public async Task CustomerInformationGivesTheShippingPriceOfTheCountry()
    {
        var (app, shop, user) = await OpenShopAsync();
        using var _ = app;
        shop.AddToCartCommand.Execute(Kit(shop, "kit1"));
        await shop.OpenCartCommand.ExecuteAsync(null);
        await ViewModel<CartViewModel>().CheckoutCommand.ExecuteAsync(null);
        var customer = ViewModel<CustomerInformationViewModel>();
        await Until(() => customer.SelectedCountry != null);
        // The form starts from the user's saved profile, here DE, Berlin, Hauptstr. 1.
        Assert.Equal(("DE", "Berlin", "Hauptstr. 1"), (customer.SelectedCountry.Code, customer.ResidenceCity, customer.ResidenceAddress1));

        customer.SelectedCountry = customer.Countries.Single(c => c.Code == "FR");
        customer.ResidenceCity = "";
        // With the city empty, confirming must not change the user's country or city on the
        // backend.
        await customer.ConfirmAddressCommand.ExecuteAsync(null);
        Assert.Equal(("DE", "Berlin"), (user.Country, user.City));
        customer.ResidenceCity = "Paris";
        await customer.ConfirmAddressCommand.ExecuteAsync(null);

        var order = ViewModel<OrderViewModel>();
        // France's shipping price is 12.5, and the confirmed address is then saved on the backend.
        Assert.Equal(12.5m, order.OrderModel.ShippingPrice);
        Assert.Equal(("FR", "Paris"), (user.Country, user.City));
    }

    [Fact]
    public async Task AnOrderWithAPromoCodeIsConfirmedAndMyOrdersOpens()
    {
        var (app, shop, user) = await OpenShopAsync();
        using var _ = app;
        var order = await OrderPageAsync(shop);

        order.Promocode = "NOPE";
        await order.ApplyPromocodeCommand.ExecuteAsync(null);
        // An unknown code must raise the promo code warnings.
        Assert.True(order.HasPromocodeWarnings);
        order.Promocode = "WELCOME10";
        await order.ApplyPromocodeCommand.ExecuteAsync(null);
        // WELCOME10 takes 39.80 off the 398 of two kit1 units, which is 10 percent, and shipping
        // to DE is 9.90.
        Assert.Equal(("-39.80", "9.90"), (order.PromocodeDiscountString, order.Shipping.ToString("F2")));

        await order.ConfirmOrderCommand.ExecuteAsync(null);
        var held = Assert.Single(user.Orders);
        Assert.Equal(("kit1", 2, "WELCOME10"), (held.Items.Single().DeviceKitId, held.Items.Single().Quantity, held.Promocode));
        // The page's total string must equal the backend order total formatted with two decimals.
        // Confirming also empties the stored cart.
        Assert.Equal(order.Total, held.Total.ToString("F2"));
        Assert.Empty(app.Services.GetRequiredService<IStorageManager>().GetCartDeviceKits());

        order.PositivePopupHelper.OnPrimaryButtonClicked();
        await Until(() => Shown is MyOrdersPage);
    }

    [Fact]
    public async Task MyOrdersListsTheOrderAndItsDetailsShowLinesTotalsAndTheKit()
    {
        var (app, shop, user) = await OpenShopAsync();
        using var _ = app;
        await (await OrderPageAsync(shop)).ConfirmOrderCommand.ExecuteAsync(null);
        var held = Assert.Single(user.Orders);

        await shop.SwitchTab(TabItemEnum.Account);
        await ViewModel<AccountViewModel>().OpenMyOrdersCommand.ExecuteAsync(null);
        var orders = ViewModel<MyOrdersViewModel>();
        // Waits for the orders to load, that is DataState Idle, before reading ActiveOrders.
        await Until(() => orders.DataState == DataState.Idle);
        var listed = Assert.Single(orders.ActiveOrders);
        Assert.Equal(held.Number, listed.Number);

        await orders.OpenOrderDetailsCommand.ExecuteAsync(listed);
        var details = ViewModel<OrderDetailsViewModel>();
        await Until(() => details.Model != null);
        Assert.Equal(("kit1", 2), (details.DeviceKits.Single().Id, details.DeviceKits.Single().Quantity));
        // The details show the backend total as plain ToString output, and the shipping with two
        // decimals.
        Assert.Equal((held.Total.ToString(), "9.90"), (details.Total, details.Shipping));
        await details.DownloadReceiptCommand.ExecuteAsync(null);
        Assert.Contains(held.InvoiceUrl, Launcher.Opened);

        await details.OpenDeviceKitDetailsCommand.ExecuteAsync(details.DeviceKits.Single());
        Assert.Equal("kit1", ViewModel<ProductDetailsViewModel>().DeviceKit.Id);
    }

    [Fact]
    public async Task SubscribeThenPayCancelAndRestoreFromMySubscriptions()
    {
        var (app, shop, user) = await OpenShopAsync();
        using var _ = app;
        // An earlier paid subscription to the same package, set to cancel at period end, is added
        // to the user before subscribing.
        user.Subscriptions.Add(new DriveService.Subscription { Id = "sub_expired", PackageId = "pkg_pro", PlanId = "price_pro_month", Currency = "eur", Paid = true, CancelAtPeriodEnd = true });
        var pro = shop.Subscriptions.Single(s => s.PackageId == "pkg_pro");

        await shop.SubscribeCommand.ExecuteAsync(pro);
        // Subscribing must add exactly one unpaid subscription on the backend, and the shop must
        // then show the package as Pending.
        var held = Assert.Single(user.Subscriptions, s => !s.Paid);
        Assert.Equal(1, held.StatusAt(TestData.Backend.Store.Now));
        Assert.Equal(SubStateEnum.Pending, shop.Subscriptions.Single(s => s.PackageId == "pkg_pro").SubState);

        await shop.SwitchTab(TabItemEnum.Account);
        await ViewModel<AccountViewModel>().OpenMySubsCommand.ExecuteAsync(null);
        var mine = ViewModel<MySubscriptionsViewModel>();
        // Subscriptions may still be null while loading, hence the null-conditional check. The one
        // entry listed is the new one, since paying it opens held's invoice.
        await Until(() => mine.Subscriptions?.Count == 1);
        var listed = mine.Subscriptions.Single();

        await mine.PaySubscriptionCommand.ExecuteAsync(listed);
        Assert.Contains(held.InvoiceUrl, Launcher.Opened);

        await mine.CancelCommand.ExecuteAsync(listed);
        // Cancel and Restore set CancelAtPeriodEnd on the backend subscription and then clear it
        // again.
        Assert.True(held.CancelAtPeriodEnd);
        await mine.RestoreCommand.ExecuteAsync(mine.Subscriptions.Single());
        Assert.False(held.CancelAtPeriodEnd);
    }

    [Fact]
    public async Task BuyQuantsOpensTheCheckoutAndTheBalanceIsShown()
    {
        var (app, shop, user) = await OpenShopAsync();
        using var _ = app;
        user.Balance = 42;
        await shop.SwitchTab(TabItemEnum.Account);
        await ViewModel<AccountViewModel>().BuyQuantsCommand.ExecuteAsync(null);
        // The Account tab's buy command goes back to the same ShopViewModel instance.
        Assert.Same(shop, ViewModel<ShopViewModel>());
        await shop.RefreshPageAsyncCommand.ExecuteAsync(null);
        // After a refresh, the shop shows the backend balance of 42 and is in the Coins state.
        Assert.Equal((42, ShopModelState.Coins), (shop.Balance, shop.State));

        shop.ChooseOptionCommand.Execute(shop.QuantsOptions[1]);
        await shop.BuyQuantsCommand.ExecuteAsync(null);

        var bought = Assert.Single(user.QuantsOrders);
        Assert.Equal(500, bought.Amount);
        // The checkout link opened must end with "/pay/" and the new quants order's Id.
        Assert.Contains(Launcher.Opened, u => u.EndsWith("/pay/" + bought.Id));
    }
}
