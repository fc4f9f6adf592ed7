/*
 * Declares the shop contract: Stripe and quants price lists, balance, device-kit orders, packages,
 * subscriptions, Stripe coin purchases and promocode checks, all asynchronous.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObmeLia.API.Responses;
using ObmeLia.Models;

namespace ObmeLia.Interfaces;

public interface IShopManager
{
    Task<List<QuantsStripePackage>> GetQuantsStripePricesAsync();
    Task<List<QuantsPackage>> GetQuantsPackageAsync();
    Task<int> GetMyBalanceAsync();

    /// <summary>
    /// Returns a plain Task with no result, unlike the list-returning getters.
    /// </summary>
    Task GetAvailableDeviceKits();
    Task<List<ServerOrder>> GetMyOrders();
    
    Task<bool> OrderSelectedKitAsync(OrderModel model);
    Task GetPackages();
    Task<List<Package>> GetSubscriptions();

    Task<StripeCoinsResponse> PurchaseStipeCoinsAsync(string packageId, int quantity);
    Task<PromocodeResponse> CheckPromocodeAsync(string code);
}
