/*
 * Runs SubscriptionManager and ShopManager against the backend host, without starting the app, for
 * a user signed in through TestData.AppServices. The Stripe tests buy a plan of the pro package
 * and read the package back through ProAsync after each step. They edit the backend's stored
 * record or move its clock to mark payment and reach the period end. The store test goes through
 * the CrossInAppBilling implementation, whose Give call hands the user an owned purchase. The
 * quants test checks the checkout link returned on the desktop.
 */
using ObmeLia.Enums;
using ObmeLia.Models;
using ObmeLia.Services;
using Plugin.InAppBilling;
using Xunit;

namespace ObmeLia.Tests;

[Collection("app")]
public class SubscriptionTests
{
    /// <summary>
    /// Each test instance gets its own AppServices, so it has its own data folder and signed-in
    /// user; the constructor wires the managers from those services.
    /// </summary>
    readonly TestData.AppServices _app = new();
    readonly ShopManager _shop;
    readonly SubscriptionManager _subs;

    public SubscriptionTests()
    {
        _shop = new ShopManager(_app.Api, _app.Log, _app.Storage, _app.Data);
        _subs = new SubscriptionManager(_app.Storage, _app.Api, _app.Settings, _shop, _app.Data);
    }

    /// <summary>
    /// Lists the shop subscriptions with the flag set and requires exactly one package.
    /// </summary>
    async Task<SubscriptionModel> ProAsync() => Assert.Single(await _subs.GetShopSubscriptionsAsync(true));

    [Fact]
    public async Task AStripeSubscriptionIsCreatedUnpaidListedAsPendingThenCanceledAndRestored()
    {
        await _app.SignInAsync();
        await _app.Data.InitializeAsync();

        var pro = await ProAsync();
        Assert.Equal(SubStateEnum.Inactive, pro.SubState);
        // Before any purchase both plans are offered and the first one is preselected.
        Assert.Equal(new[] { true, false }, pro.Plans.Select(p => p.IsSelected));
        var yearly = pro.Plans.Single(p => p.NameOfPlan == "Yearly");

        Assert.True(await _subs.PurchaseStipeSubscriptionAsync(pro.PackageId, yearly.ProductId));
        pro = await ProAsync();
        Assert.Equal(SubStateEnum.Pending, pro.SubState);
        // While pending, only the bought plan is listed, and its invoice link ends with the
        // subscription id.
        var plan = Assert.Single(pro.Plans);
        Assert.Equal(yearly.ProductId, plan.ProductId);
        Assert.False(plan.IsParentActive);
        Assert.EndsWith("/pay/" + pro.SubscriptionId, plan.StripeSubDetails.InvoiceUrl);
        // A second purchase of the same plan while one is pending returns false.
        Assert.False(await _subs.PurchaseStipeSubscriptionAsync(pro.PackageId, yearly.ProductId));

        Assert.True(await _subs.CancelStripeSubscriptionAsync(pro.SubscriptionId));
        Assert.True(Assert.Single((await ProAsync()).Plans).StripeSubDetails.CancelAtPeriodEnd);

        Assert.True(await _subs.RestoreStripeSubscriptionAsync(pro.SubscriptionId));
        Assert.False(Assert.Single((await ProAsync()).Plans).StripeSubDetails.CancelAtPeriodEnd);
    }

    [Fact]
    public async Task TheListShowsAPaidSubscriptionActiveThenCanceledAndExpiredAfterItsPeriod()
    {
        var email = await _app.SignInAsync();
        await _app.Data.InitializeAsync();
        var monthly = (await ProAsync()).Plans.Single(p => p.NameOfPlan == "Monthly");
        await _subs.PurchaseStipeSubscriptionAsync("pkg_pro", monthly.ProductId);
        var held = TestData.Backend.Store.Users.Single(u => u.Email == email).Subscriptions.Single();
        // Marking the backend's record as paid is enough for the next listing to show the
        // subscription as active.
        held.Paid = true;

        var pro = await ProAsync();
        Assert.Equal(SubStateEnum.Active, pro.SubState);
        var plan = Assert.Single(pro.Plans);
        Assert.True(plan.IsParentActive);
        Assert.Equal((int)held.CurrentPeriodEnd, plan.StripeSubDetails.CurrentPeriodEnd);

        await _subs.CancelStripeSubscriptionAsync(pro.SubscriptionId);
        pro = await ProAsync();
        Assert.Equal(SubStateEnum.Active, pro.SubState);
        // A canceled paid subscription stays active, and its period end becomes the cancel date.
        Assert.Equal((int)held.CurrentPeriodEnd, Assert.Single(pro.Plans).StripeSubDetails.CancelAt);

        var clock = TestData.Backend.Store.Clock;
        // Moves the backend clock one second past the period end; the finally restores it because
        // the store is shared by every test.
        TestData.Backend.Store.Clock = () => DateTimeOffset.FromUnixTimeSeconds(held.CurrentPeriodEnd + 1);
        try
        {
            pro = await ProAsync();
            Assert.Equal(SubStateEnum.Expired, pro.SubState);
            // After expiry both plans are offered again, and neither carries Stripe details.
            Assert.Equal(2, pro.Plans.Count);
            Assert.All(pro.Plans, p => Assert.Null(p.StripeSubDetails));
        }
        finally
        {
            TestData.Backend.Store.Clock = clock;
        }
    }

    [Fact]
    public async Task AStorePurchaseAnsweredUnpaidLeavesTheUserUnsubscribedAndRestoreConsumesNothing()
    {
        await _app.SignInAsync();

        // The store purchase is answered unpaid, so the user holds nothing and the backend lists
        // no subscriptions.
        Assert.False(await _subs.PurchaseSubscriptionAsync("pro_package", "offer"));
        Assert.False(await _subs.CheckSubscriptionStatusAsync("pro_package"));
        Assert.False(await _subs.RestoreSubscriptionsAsync());
        Assert.Empty((await _app.Api.GetSubscriptionsAsync()).Data.Subscriptions);

        // Give places an owned subscription in the billing implementation, so restore and the
        // status check succeed. Consuming it in the finally leaves the user unsubscribed, as the
        // last check shows.
        var owned = ((InAppBillingImplementation)CrossInAppBilling.Current).Give("pro_package", ItemType.Subscription);
        try
        {
            Assert.True(await _subs.RestoreSubscriptionsAsync());
            Assert.True(await _subs.CheckSubscriptionStatusAsync("pro_package"));
        }
        finally
        {
            await _subs.ConsumePurchaseAsync(owned.ProductId, owned.TransactionIdentifier);
        }
        Assert.False(await _subs.CheckSubscriptionStatusAsync("pro_package"));
    }

    [Fact]
    public async Task BuyingQuantsOnTheDesktopReturnsTheCheckoutLink()
    {
        await _app.SignInAsync();

        var options = await _subs.GetQuantsOptionsAsync(await _shop.GetQuantsPackageAsync());
        var option = options.First();
        // The first quants option is 100 quants for 49, shown with the euro sign.
        Assert.Equal((100, 49m, "€"), (option.Amount, option.Price, option.CurrencySymbol));

        var (bought, url) = await _subs.PurchaseQuantsAsync(option.ProductId);
        Assert.True(bought);
        Assert.StartsWith(TestData.Backend.BaseUrl + "/pay/", url);
        // On the desktop a purchase returns a payment link but does not credit the balance, which
        // stays 0.
        Assert.Equal(0, await _shop.GetMyBalanceAsync());

        // An unknown product id gives false and an empty link.
        Assert.Equal((false, ""), (await _subs.PurchaseQuantsAsync("no-such-package")).ToValueTuple());
    }
}
