using ObmeLia.Services;
using Plugin.InAppBilling;
using Xunit;

namespace ObmeLia.Tests;

[Collection("app")]
public class SubscriptionTests
{
    readonly TestData.App _app = new();
    readonly ShopManager _shop;
    readonly SubscriptionManager _subs;

    public SubscriptionTests()
    {
        _shop = new ShopManager(_app.Api, _app.Log, _app.Storage, _app.Data);
        _subs = new SubscriptionManager(_app.Storage, _app.Api, _app.Settings, _shop, _app.Data);
    }

    [Fact]
    public async Task AStorePurchaseAnsweredUnpaidLeavesTheUserUnsubscribedAndRestoreConsumesNothing()
    {
        await _app.SignInAsync();

        Assert.False(await _subs.PurchaseSubscriptionAsync("pro_package", "offer"));
        Assert.False(await _subs.CheckSubscriptionStatusAsync("pro_package"));
        Assert.False(await _subs.RestoreSubscriptionsAsync());
        Assert.Empty((await _app.Api.GetSubscriptionsAsync()).Data.Subscriptions);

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
        Assert.Equal((100, 49m, "€"), (option.Amount, option.Price, option.CurrencySymbol));

        var (bought, url) = await _subs.PurchaseQuantsAsync(option.ProductId);
        Assert.True(bought);
        Assert.StartsWith(TestData.Backend.BaseUrl + "/pay/", url);
        Assert.Equal(0, await _shop.GetMyBalanceAsync());

        Assert.Equal((false, ""), (await _subs.PurchaseQuantsAsync("no-such-package")).ToValueTuple());
    }
}
