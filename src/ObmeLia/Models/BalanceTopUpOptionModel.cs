/*
 * Holds one top-up option's amount, discount, prices and identifiers, plus a selection flag that
 * raises change notifications.
 */
using ObmeLia.Helpers;
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public partial class BalanceTopUpOptionModel : ObservableObject
{
    public int Amount { get; set; }

    public int Discount { get; set; }

    public decimal Price { get; set; }

    public string LocalPrice { get; set; }

    public string Currency { get; set; }

    public string ProductId { get; set; }

    public string StripePriceId { get; set; }

    /// <summary>
    /// Computed from Currency on each read, so it tracks Currency changes.
    /// </summary>
    public string CurrencySymbol => CurrencyHelper.GetCurrencySymbol(Currency);

    [ObservableProperty]
    private bool _isSelected;
}
