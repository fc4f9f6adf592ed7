/*
 * Drives an order confirmation screen. Init takes an OrderModel from the navigation parameters,
 * copies its cart kits, address and payer details into bindable properties, and then calls
 * RecalculateTotal to build the subtotal, discount, shipping, VAT and total strings.
 * ApplyPromocode and RemovePromocode change the private _amountOff and _percentOff fields and call
 * RecalculateTotal again, so those fields are the state shared between the promocode commands and
 * the totals. ConfirmOrder sends OrderModel to the shop manager and shows the positive or the
 * negative popup. The primary buttons of those popups either navigate to the account orders page
 * or open the contact URL.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.ApplicationResources;
using ObmeLia.Constants;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;

namespace ObmeLia.ViewModels.Shop
{
    [TabParent(TabItemEnum.Shop)]
    public partial class OrderViewModel : BaseViewModel, IInitializable, INavigatedAware
    {
        #region Fields

        private decimal _totalExcludingTax;
        private decimal _vatAmount;
        /// <summary>
        /// Holds the OrderModel received in Init. RecalculateTotal reads ShippingPrice from it and
        /// uses zero shipping while it is null.
        /// </summary>
        private OrderModel _model;
        private readonly IShopManager _shopManager;
        /// <summary>
        /// Discount from the accepted promocode. If both fields are set, RecalculateTotal uses the
        /// fixed amount and ignores the percent. When both are null, no discount applies.
        /// </summary>
        private decimal? _amountOff = null;
        private decimal? _percentOff = null;
        [ObservableProperty]
        private DataState _state = DataState.Idle;
        #endregion

        #region Constructors

        public OrderViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The shop manager comes from the IoC container, not from the constructor parameters.
            _shopManager = IoCProvider.Resolve<IShopManager>();
            OrderModel = new OrderModel();
            
            PositivePopupHelper = new PopupHelper();
            PositivePopupHelper.PrimaryButtonClicked += OnPositivePrimaryButtonClicked;

            // Default failure text. ConfirmOrder resets it before each attempt, because its catch
            // block may replace it with an exception message.
            NegativeDescription = AppResources.UnfortunatelySubmitYourOrder;
            NegativePopupHelper = new PopupHelper();
            NegativePopupHelper.PrimaryButtonClicked += OnNegativePrimaryButtonClicked;
        }

        #endregion

        #region Observable properties

        [ObservableProperty] private ObservableCollection<DeviceKit> _cartDeviceKits;
        
        [ObservableProperty] private OrderModel _orderModel;

        [ObservableProperty] private string _negativeDescription;
        [ObservableProperty] private string _promocode;
        [ObservableProperty] private string _promocodeDiscountString;
        [ObservableProperty] private string _mainImage;
        [ObservableProperty] private string _taxString;
        [ObservableProperty] private string _taxValue;
        [ObservableProperty] private decimal _shipping;
        [ObservableProperty] private string _total;
        [ObservableProperty] private string _totalExcludingTaxString;
        [ObservableProperty] private string _currencySymbol;
        [ObservableProperty] private string _vatAmountString;
        [ObservableProperty] private string _subtotalString;
        [ObservableProperty] private DeviceKit _deviceKit;
        [ObservableProperty] private CartModel _cartModel;
        [ObservableProperty] private string _addressString;
        [ObservableProperty] private string _payerName;
        [ObservableProperty] private string _payerEmail;
        [ObservableProperty] private bool _hasPromocodeWarnings;
        [ObservableProperty] private bool _isPromocodeApply;
        
        #endregion

        #region Public Properties
        
        public PopupHelper PositivePopupHelper { get; }
        public PopupHelper NegativePopupHelper { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns without changes when the parameter is missing or is not an OrderModel. The
        /// screen then keeps the empty OrderModel created in the constructor.
        /// </summary>
        public async void Init(IDictionary<string, object> navigationParameters)
        {
            if (navigationParameters == null ||
                !navigationParameters.TryGetValue(NavParams.OrderModel, out var data)) return;

            _model = data as OrderModel;
            if (_model == null) return;
            OrderModel = _model;
            PayerName = SettingsService.UserProfile.Name;
            PayerEmail = SettingsService.UserProfile.Email;
            
            // The currency symbol comes from the first cart kit only. With no kits or a blank
            // currency code, CurrencySymbol stays unset.
            var currencyCode = _model.CartModel.CartDeviceKits?.FirstOrDefault()?.Currency;
            if (!string.IsNullOrEmpty(currencyCode))
                CurrencySymbol = CurrencyHelper.GetCurrencySymbol(currencyCode);
            CartModel = _model.CartModel;
            // CartDeviceKits must be filled before RecalculateTotal runs, because the subtotal is
            // summed over this collection and not over the model's list.
            CartDeviceKits = new ObservableCollection<DeviceKit>(_model.CartModel.CartDeviceKits);
            var deviceAddress = _model.Address;
            // Produces text such as "Country, City, Line1 Line2, Zip". A null Country gives an
            // empty first part, so the text starts with ", ".
            AddressString = $"{deviceAddress.Country?.Name}, {deviceAddress.City}, {deviceAddress.AddressLine1} {deviceAddress.AddressLine2}, {deviceAddress.ZipCode}";
            RecalculateTotal();
            
            
        }
        
        /// <summary>
        /// Worked example: kits at 10.00 x2 and 5.00 x1 give a subtotal of 25.00. A 20% code gives
        /// a discount of 5.00. Shipping of 4.00 makes 24.00 before tax. VAT at 10% applies to 20.00
        /// only and gives 2.00, so the total is 26.00. Shipping is never taxed.
        /// </summary>
        private void RecalculateTotal()
        {
            // 1) Подытог без скидок
            var subtotal = 0m;
            if (CartDeviceKits != null)
            {
                foreach (var kit in CartDeviceKits)
                {
                    // A kit with a null price adds nothing, whatever its quantity.
                    subtotal += (kit.Price ?? 0m) * kit.Quantity;
                }
            }
            SubtotalString = subtotal.ToString("F2");

            // 2) Скидка из промокода
            decimal discount = 0m;

            // The fixed amount is not capped at the subtotal. The clamps further down keep the
            // results from going negative.
            if (_amountOff is decimal fixedOff)
            {
                // Скидка фиксированной суммой
                discount = fixedOff;
                PromocodeDiscountString = $"-{discount:F2}";
            }
            else if (_percentOff is decimal percent)
            {
                // Скидка процентом от subtotal
                discount = subtotal * (percent / 100m);
                PromocodeDiscountString = $"-{discount:F2}";
            }
            else
            {
                // Нет промокода — скидка 0
                PromocodeDiscountString = "0.00";
            }
            
            var shippingCost = _model?.ShippingPrice ?? decimal.Zero;
            Shipping = shippingCost;

            var totalWithoutTax = subtotal - discount + shippingCost; // Итог без налога
            // Example: subtotal 10, fixed discount 30, shipping 5 gives -15, which is shown as
            // 0.00. The discount can therefore use up the shipping cost as well.
            if (totalWithoutTax < 0m) totalWithoutTax = 0m;
            _totalExcludingTax = totalWithoutTax;

            TotalExcludingTaxString = totalWithoutTax.ToString("F2");

            // VatValueForGoods is nullable, and .Value throws InvalidOperationException if the
            // profile has no VAT value, so a VAT value must be present before totals are computed.
            var vatPercent = SettingsService.UserProfile.VatValueForGoods.Value;
            // The taxable amount leaves out shipping and is clamped separately. A discount larger
            // than the subtotal therefore gives zero VAT, even though shipping may still be
            // charged.
            var taxableAmount = subtotal - discount;
            if (taxableAmount < 0m) taxableAmount = 0m;

            // 4) Считаем сумму VAT в валюте
            var vatAmount = taxableAmount * vatPercent / 100m;
            _vatAmount = vatAmount;
            // Подпись для UI
            TaxString = string.Format(AppResources.Tax, vatPercent);
            VatAmountString = vatAmount.ToString("F2");

            // 6) Полный итог (с налогом)
            var total = totalWithoutTax + vatAmount;
            Total = total.ToString("F2");
        }

        /// <summary>
        /// Left empty, so going back to this page does not reload the order or recalculate it.
        /// </summary>
        public void Refresh(IDictionary<string, object> navigationParameters)
        {
        }

        #endregion

        #region Commands
        [RelayCommand]
        private async Task RemovePromocode()
        {
            IsPromocodeApply = false;
            Promocode = string.Empty;
            // Clears the code on OrderModel as well, so ConfirmOrder no longer sends a removed
            // code.
            OrderModel.Promocode = string.Empty;
            _percentOff = null;
            _amountOff = null;
            RecalculateTotal();
        }

        [RelayCommand]
        private async Task ApplyPromocode()
        {
            // A blank code is ignored without setting the warning flag.
            if (string.IsNullOrWhiteSpace(Promocode)) return;

            try
            {
                // A null response means the code was rejected. Any other response is accepted, and
                // its amounts become the discount.
                var model = await _shopManager.CheckPromocodeAsync(Promocode); // возвращает PromocodeResponse?

                if (model != null)
                {
                    // OrderModel.Promocode is set only after a successful check, so the order
                    // carries only validated codes.
                    OrderModel.Promocode = Promocode;
                    HasPromocodeWarnings = false;
                    IsPromocodeApply = true;

                    _amountOff = model.AmountOff;
                    _percentOff = model.PercentOff;

                    RecalculateTotal();
                }
                else
                {
                    // Only the warning flags change here. The discount fields and the totals are
                    // not touched.
                    HasPromocodeWarnings = true;
                    IsPromocodeApply = false;
                }
            }
            catch (Exception exception)
            {
                // A failed check reuses the order-failure text and popup, and then hands the
                // exception to DataManager's general error handling.
                NegativeDescription = AppResources.UnfortunatelySubmitYourOrder;
                NegativePopupHelper.ShowPopup();
                await DataManager.HandleGeneralErrorsAsync(exception);
            }
        }

        [RelayCommand]
        private async Task ConfirmOrder()
        {
            // IsLoading and State are both raised, and the finally block clears them on every
            // path.
            IsLoading = true;
            State = DataState.Loading;
            NegativeDescription = AppResources.UnfortunatelySubmitYourOrder;
            try
            {
                var success = await _shopManager.OrderSelectedKitAsync(OrderModel);

                if (success)
                {
                    State = DataState.Idle;
                    var storageManager = IoCProvider.Resolve<IStorageManager>();
                    // The stored cart is cleared only when the order succeeds, and before the
                    // popup appears.
                    storageManager.ClearCartDeviceKits();
                    PositivePopupHelper.ShowPopup();
                }
                else
                {
                    State = DataState.Idle;
                    NegativePopupHelper.ShowPopup();
                }
            }
            catch (Exception e)
            {
                // A non-blank exception message replaces the default failure text shown in the
                // negative popup.
                if (!string.IsNullOrWhiteSpace(e.Message))
                {
                    NegativeDescription = e.Message;
                }
                
                NegativePopupHelper.ShowPopup();
                await DataManager.HandleGeneralErrorsAsync(e);
            }
            finally
            {
                IsLoading = false;
                State = DataState.Idle;
            }
        }
        private async void OnPositivePrimaryButtonClicked(object sender, EventArgs e)
        {
            // CurrentTab is set before navigating, so the tab state matches the absolute route to
            // the account orders page.
            SettingsService.CurrentTab = "Account";
            await NavigationService.NavigateToRouteAsync("//Tabs/Account/MyOrdersPage", null, true);
        }

        private async void OnNegativePrimaryButtonClicked(object sender, EventArgs e)
        {
            // The negative popup's primary button opens the contact page in the browser rather
            // than retrying the order.
            await BrowserHelper.OpenUrlAsync(Constants.Constants.ContactUsURL);
        }

        #endregion

        #region Analytics

        public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
        {
            // Records this page as the navigation target and then writes the logged user actions.
            SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.OrderPage;
            LogManager.LogUserActions();
        }

        public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
        {
            // Only records that the user left this page. No log is written here.
            SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.OrderPage;
        }

        public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
        {
        }
        #endregion
    }
}
