/*
 * Fetches shop data (orders, quant packages, Stripe prices, balance, device kits, promocodes,
 * subscriptions) through the API service, and sends coin purchases and kit orders. Each method
 * awaits one API call. On success it returns the payload or saves it to the storage manager.
 * Otherwise it returns a default of null, 0 or false. Only TokenExpiredException is caught: it
 * goes to the data manager's general error handler and the default is returned, while any other
 * exception reaches the caller. GetSubscriptions reads packages from storage, so it depends on
 * packages already being stored, such as those GetPackages saves.
 */
using ObmeLia.API.Exceptions;
using ObmeLia.API.Requests;
using ObmeLia.API;
using ObmeLia.API.Responses;
using ObmeLia.Interfaces;
using ObmeLia.Models;

namespace ObmeLia.Services
{
    public class ShopManager : IShopManager
    {

        private readonly IStorageManager _storageManager;
        private readonly IApiService _apiService;
        private readonly ILogManager _logManager;
        private readonly IDataManager _dataManager;

        public ShopManager(
            IApiService apiService,
            ILogManager logManager,
            IStorageManager storageManager,
            IDataManager dataManager)
		{
            _apiService = apiService;
            _logManager = logManager;
            _storageManager = storageManager;
            _dataManager = dataManager;
        }
        public async Task<List<ServerOrder>> GetMyOrders()
        {
            try
            {
                var response = await _apiService.GetOrdersAsync();
                if (response.IsSuccess)
                {
                    // If the response succeeds but Orders is null, the caller gets null, the same
                    // result as a failed request.
                    return response.Data.Orders?.ToList();
                }
                return null;
            }
            catch (TokenExpiredException ex)
            {
                await _dataManager.HandleGeneralErrorsAsync(ex);
                return null;
            }
        }
        public async Task<List<QuantsPackage>> GetQuantsPackageAsync()
        {
            try
            {
                var response = await _apiService.GetQuantsPackageAsync();
                if (response.IsSuccess)
                {
                    return response.Data.Packages.ToList();
                }
                return null;
            }
            catch (TokenExpiredException ex)
            {
                await _dataManager.HandleGeneralErrorsAsync(ex);
                return null;
            }
        }
        public async Task<List<QuantsStripePackage>> GetQuantsStripePricesAsync()
        {
            try
            {
                var response = await _apiService.GetQuantsStripePricesAsync();
                if (response.IsSuccess)
                {
                    return response.Data.Packages.ToList();
                }
                return null;
            }
            catch (TokenExpiredException ex)
            {
                await _dataManager.HandleGeneralErrorsAsync(ex);
                return null;
            }
        }
        public async Task<int> GetMyBalanceAsync()
        {
            try
            {
                var response = await _apiService.GetUserBalanceAsync();
                if (response.IsSuccess)
                {
                    // A failed request and a token expiry both return 0, so callers cannot tell
                    // these apart from a real zero balance.
                    return response.Data.Balance;
                }
                return 0;
            }
            catch (TokenExpiredException ex)
            {
                await _dataManager.HandleGeneralErrorsAsync(ex);
                return 0;
            }
        }
        public async Task<StripeCoinsResponse> PurchaseStipeCoinsAsync(string packageId, int quantity)
        {
            try
            {
                var answer = await _apiService.PurchaseStipeCoinsAsync(packageId, quantity);
                // IsSuccess is not checked here, so whatever Data holds on an unsuccessful
                // response is passed straight to the caller.
                return answer.Data;
            }
            catch (TokenExpiredException ex)
            {
                await _dataManager.HandleGeneralErrorsAsync(ex);
                return null;
            }
        }
        public async Task GetAvailableDeviceKits()
        {
            try
            {
                var items = await _apiService.GetDeviceKitsAsync();
                if (items.IsSuccess)
                {
                    // On an unsuccessful response nothing is saved, so storage keeps its previous
                    // device kits.
                    _storageManager.SaveAllDeviceKits(items.Data.DeviceKits.ToList());
                }
            }
            catch (TokenExpiredException ex)
            {
                await _dataManager.HandleGeneralErrorsAsync(ex);
            }
        }
        public async Task<PromocodeResponse?> CheckPromocodeAsync(string code)
        {
            try
            {
                var resp = await _apiService.CheckPromocodeAsync(code);
                if (resp.IsSuccess)
                {
                    return resp.Data;
                }
            }
            catch (TokenExpiredException ex)
            {
                await _dataManager.HandleGeneralErrorsAsync(ex);
            }
            // Reached both when the response is unsuccessful and after a token expiry has been
            // handled.
            return null;
        }
        public async Task GetPackages()
        {
            try
            {
                var items = await _apiService.GetPackagesAsync();
                if (items.IsSuccess)
                {
                    // These stored packages are what GetSubscriptions later matches subscriptions
                    // against.
                    _storageManager.SaveAllPackages(items.Data.Packages.ToList());
                }
            }
            catch (TokenExpiredException ex)
            {
                await _dataManager.HandleGeneralErrorsAsync(ex);
            }
        }
        public async Task<List<Package>> GetSubscriptions()
        {
            try
            {
                var items = await _apiService.GetSubscriptionsAsync();
                // An unsuccessful response returns null before storage is read.
                if (!items.IsSuccess) return null;
                var subs = items.Data.Subscriptions;
                var allPackages = _storageManager.GetAllPackages();
                // Keeps only stored packages that some subscription points to. For example, with
                // subscriptions for package IDs A and C and stored packages A and B, the result is
                // [A]. C is dropped because no stored package has that ID.
                var myPackages = allPackages.Where(pkg => subs.Any(order => order.PackageId == pkg.Id)).ToList();
                foreach (var pkg in myPackages)
                {
                    // If several subscriptions share one PackageId, only the first one in the list
                    // is attached.
                    var matchingSub = subs.FirstOrDefault(s => s.PackageId == pkg.Id);
                    // Assigns onto the package objects that storage returned, and those same
                    // objects are what this method returns.
                    pkg.Subscription = matchingSub;
                }
                return myPackages.ToList();
            }
            catch (TokenExpiredException ex)
            {
                await _dataManager.HandleGeneralErrorsAsync(ex);
                return null;
            }
        }
        public async Task<bool> OrderSelectedKitAsync(OrderModel model)
        {
            try
            {
                // Reads model.Address, its Country, and model.CartModel without null checks. A
                // null there throws NullReferenceException, which is not caught here and reaches
                // the caller. Each cart kit becomes one OrderDeviceKit entry holding its Id and
                // Quantity.
                OrderRequest orderRequest = new OrderRequest()
                {
                    Country = model.Address.Country.Code,
                    Address = model.Address.AddressLine1,
                    Address2 = model.Address.AddressLine2,
                    City = model.Address.City,
                    Zip = model.Address.ZipCode,
                    Promocode = model.Promocode,
                    OrderDeviceKits = model.CartModel.CartDeviceKits.Select(kit => new OrderDeviceKit
                    {
                        DeviceKitId = kit.Id,
                        Quantity = kit.Quantity
                    }).ToList()
                };
                // The method returns true only when this response reports IsSuccess. Any other
                // response detail is discarded.
                var response = await _apiService.OrderSelectedKitAsync(orderRequest);
                if (response.IsSuccess)
                {
                    return true;
                }
                return false;
            }
            catch (TokenExpiredException ex)
            {
                await _dataManager.HandleGeneralErrorsAsync(ex);
                return false;
            }
        }
    }
}
