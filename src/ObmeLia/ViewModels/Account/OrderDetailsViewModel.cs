/*
 * Shows one server order's details. Init takes an order id from the navigation parameters and
 * calls SetData, which loads the order through the data manager, matches its items to the locally
 * stored device kits and fills the bound string properties for tax, discount, shipping, total,
 * payer and address. DownloadReceipt sets SettingsService.IsStripeSiteOpened before opening the
 * invoice URL in the browser, and OnResume checks that flag to reload the data. The navigation
 * hooks write this page's name into SettingsService for user-action logging.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.API.Requests;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views.Account;
using ApplicationResources = ObmeLia.ApplicationResources;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels.Account
{
    [TabParent(TabItemEnum.Account)]
    public partial class OrderDetailsViewModel : BaseViewModel, IInitializable, IApplicationLifecycleAware, INavigatedAware
    {
        private readonly IDataManager _dataManager;
        /// <summary>
        /// Supplies the device kits whose Id values are matched against the order's items.
        /// </summary>
        private readonly IStorageManager _storageManager;

        [ObservableProperty]
        private ServerOrder _model;

        [ObservableProperty]
        private string _title;
        
        [ObservableProperty]
        private string _taxString;
        
        [ObservableProperty]
        private string _taxValue;
        
        [ObservableProperty]
        private string _discountValue;

        [ObservableProperty]
        private string _totalExcludingTax;

        [ObservableProperty]
        private string _shipping;

        [ObservableProperty]
        private string _total;

        [ObservableProperty]
        private string _discountAmount;

        [ObservableProperty]
        private bool _isDiscountPercentage;

        [ObservableProperty]
        private string _addressString;

        [ObservableProperty]
        private string _payerName;
        
        [ObservableProperty]
        private string _payerEmail;
        
        [ObservableProperty]
        private string _currencySymbol;
        
        [ObservableProperty]
        private ObservableCollection<DeviceKit> _deviceKits;

        /// <summary>
        /// Order id kept from Init so that a later OnResume reload fetches the same order.
        /// </summary>
        private string _id;

        public OrderDetailsViewModel(INavigationService navigationService, IStorageManager storageManager) : base(navigationService)
        {
            _storageManager = storageManager;
            // The data manager comes from IoCProvider, while the storage manager is passed to the
            // constructor.
            _dataManager = IoCProvider.Resolve<IDataManager>();
        }

        public async void Init(IDictionary<string, object> navigationParameters)
        {
            // Nothing loads unless the parameter exists and holds a string, so the bound
            // properties stay unset otherwise.
            if (navigationParameters is not null && navigationParameters.TryGetValue(NavParams.ServerOrder, out var data)
                                                && data is string id)
            {
                _id = id;
                await SetData();
            }
        }

        public void OnSleep()
        {
        }

        //after opening Stripe in the browser go back and update receipt page data
        public async void OnResume()
        {
            // The flag is set by DownloadReceipt, so this reload happens only after the invoice
            // has been opened in the browser.
            if (SettingsService.IsStripeSiteOpened)
            {
                await SetData();
            }
        }

        private async Task SetData()
        {
            var model = await _dataManager.GetServerOrderByID(_id);
            var drives = _storageManager.GetAllDeviceKits();
            
            // Each order item takes the first stored kit with the same Id, and that kit gets the
            // item's Price and Quantity. Items with no match become null and are filtered out, so
            // 3 items with 2 matches give 2 kits.
            DeviceKits = new ObservableCollection<DeviceKit>(model.Items.Select(item =>
            {
                var dk = drives.FirstOrDefault(d => d.Id == item.DeviceKitId);
                if (dk is not null)
                {
                    dk.Price = item.Price;
                    dk.Quantity = item.Quantity;
                }
                return dk;
            })
            .Where(dk => dk is not null));
            
            Model = model;
            CurrencySymbol = CurrencyHelper.GetCurrencySymbol(model.Currency);
            TaxString = string.Format(ApplicationResources.AppResources.Tax,
                model.TaxPercentage);
            TaxValue = $"{model.TaxAmount}";
            // A fixed discount amount takes priority over a percentage, so 5 gives "-5.00" and 10
            // percent gives "-10.00%". When neither is set, the text is "0.00" and
            // IsDiscountPercentage keeps its previous value.
            if (model.DiscountAmount.HasValue)
            {
                var amountOff = model.DiscountAmount.GetValueOrDefault();
                IsDiscountPercentage = false;
                DiscountAmount = $"-{amountOff:F2}";
            }
            else if (model.DiscountPercentage.HasValue)
            {
                var percentOff = model.DiscountPercentage.GetValueOrDefault();
                IsDiscountPercentage = true;
                DiscountAmount = $"-{percentOff:F2}%";
            }
            else
            {
                DiscountAmount = "0.00";
            }
            // Reading .Value requires the order to have a shipping amount.
            var shippingAmount = model.ShippingAmount.Value;
            Shipping = shippingAmount.ToString("F2");
            // Total uses default formatting, unlike the F2 format used for shipping and discount.
            Total = model.Total.ToString();
            // Payer details come from the signed-in user's profile, not from the order.
            PayerName = SettingsService.UserProfile.Name;
            PayerEmail = SettingsService.UserProfile.Email;
            Title = $"{ApplicationResources.AppResources.OrderValue} {model.Number}";
            // Produces text such as "Country, City, Street 1, 12345" in that fixed order.
            AddressString =
                $"{model.ShippingAddress.Country}, {model.ShippingAddress.City}, {model.ShippingAddress.Address}, {model.ShippingAddress.Zip}";
        }

        public void Refresh(IDictionary<string, object> navigationParameters)
        {
        }

        /// <summary>
        /// The generated command passes the tapped kit to the product details page under
        /// NavParams.ProductModel.
        /// </summary>
        [RelayCommand]
        private async Task OpenDeviceKitDetails(DeviceKit item)
        {
            var data = new Dictionary<string, object>
            {
                { NavParams.ProductModel, item }
            };
            await NavigationService.NavigateAsync<ProductDetailsPage>(data, true);
        }

        [RelayCommand]
        private async Task DownloadReceipt()
        {
            // Set before the browser opens so that returning to the app triggers OnResume's
            // reload.
            SettingsService.IsStripeSiteOpened = true;
            await BrowserHelper.OpenUrlAsync(Model.InvoiceUrl);
        }
        
        public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
        {
            // Records the page name before LogManager.LogUserActions is called.
            SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.OrderDetailsPage;
            LogManager.LogUserActions();
        }

        public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
        {
            // Only records the page being left; no log call is made here.
            SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.OrderDetailsPage;
        }

        public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
        {
        }
    }
}
