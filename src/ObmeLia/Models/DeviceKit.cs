/*
 * Holds one device kit read from JSON through the mapped property names, and adds computed display
 * values for the currency symbol, discount, quantity text and main image. ToCartAdded and Quantity
 * are the only observable fields; every other value is a plain or computed property.
 */
using System.Text.Json.Serialization;
using ObmeLia.Constants;
using ObmeLia.Helpers;

namespace ObmeLia.Models;

public partial class DeviceKit : ObservableObject
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("description")]
    public string? Description { get; set; }
    
    [JsonPropertyName("currency")]
    public string? Currency { get; set; }

    public string? CurrencySymbol => CurrencyHelper.GetCurrencySymbol(Currency);
    
    [JsonPropertyName("short_description")]
    public string? ShortDescription { get; set; }
    
    [JsonPropertyName("price")]
    public decimal? Price { get; set; }
    
    [JsonPropertyName("old_price")]
    public int? OldPrice { get; set; }
    
    public string DiscountLabel
    {
        get
        {
            // The lifted comparison is false when either price is null, so no label appears. For
            // example, OldPrice 200 and Price 150 give difference 50, fraction 0.25 and the label
            // "-25%".
            if (OldPrice > Price)
            {
                decimal? difference = (decimal)OldPrice - Price;
                decimal? fraction = difference / (decimal)OldPrice;
                var discountPercent = fraction * 100;
                
                // Math.Round uses banker's rounding by default, so 12.5 becomes "-12%".
                return $"-{Math.Round((decimal)discountPercent, 0)}%";
            }
            
            return string.Empty;
        }
    }

    [JsonPropertyName("properties")]
    public List<DeviceProperty>? Properties { get; set; }
    
    [JsonPropertyName("images")]
    public List<DeviceImage>? Images { get; set; }
    
    public string QuantityString => $"× {Quantity}";
    
    public DeviceImage MainImage => Images != null && Images.HasAny() ? Images[0] : new DeviceImage();

    public string? MainImageId { get; set; }
    /// <summary>
    /// Built from MainImageId rather than MainImage, and falls back to the bundled default image
    /// when the id is blank.
    /// </summary>
    public string MainImageURL => !string.IsNullOrWhiteSpace(MainImageId) ? string.Format(Constants.Constants.DeviceImageURL, MainImageId) : "drive_default.png";
    
    public ServerOrder ServerOrder { get; set; }

    [ObservableProperty]
    private bool _toCartAdded;

    [ObservableProperty]
    private int _quantity;
}
