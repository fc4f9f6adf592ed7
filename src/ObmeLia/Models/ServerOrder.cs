/*
 * Maps a server order from JSON, including its items, money amounts, status, Unix-second
 * timestamps and shipping details, and adds read-only display properties. ItemsCount feeds
 * ItemsCountString. CurrencySymbol and the address and due-date strings are built from the
 * deserialized fields on every read, so they follow any later change to those fields.
 */
using ObmeLia.Helpers;
using System.Text.Json.Serialization;

namespace ObmeLia.Models
{
    public class ServerOrder
    {
        [JsonPropertyName("items")]
        public List<API.Requests.OrderDeviceKit>? Items { get; set; }

        [JsonPropertyName("id")]
        public string? Id { get; set; }

        /// <summary>
        /// Excluded from JSON, so it stays null after deserialization until code assigns it.
        /// </summary>
        [JsonIgnore]
        public DeviceKit? DeviceKit { get; set; }

        [JsonPropertyName("total")]
        public decimal Total { get; set; }

        [JsonPropertyName("currency")]
        public string? Currency { get; set; }

        [JsonPropertyName("tax_percentage")]
         public decimal? TaxPercentage { get; set; }

        [JsonPropertyName("tax_amount")]
         public decimal? TaxAmount { get; set; }

        [JsonPropertyName("shipping_amount")]
         public decimal? ShippingAmount { get; set; }

        [JsonPropertyName("discount_percentage")]
         public decimal? DiscountPercentage { get; set; }
        
        [JsonPropertyName("discount_amount")]
         public decimal? DiscountAmount { get; set; }

        public string? CurrencySymbol => CurrencyHelper.GetCurrencySymbol(Currency);

        [JsonPropertyName("status")]
        public int Status {get;set;}

        /// <summary>
        /// Seconds since the Unix epoch; DueDateString reads it.
        /// </summary>
        [JsonPropertyName("due_date")]
        public int DueDate {get;set;} // Unix
        
        [JsonPropertyName("created_at")]
        public int CreatedAt {get;set;} // Unix
        
        [JsonPropertyName("shipping_started_at")]
        public int? ShippingStartedAt { get; set; } // Unix
        
        [JsonPropertyName("paid_at")]
        public int? PaidAt { get; set; } // Unix
        
        [JsonPropertyName("canceled_at")]
        public int? CanceledAt { get; set; } // Unix
        
        [JsonPropertyName("completed_at")]
        public int? CompletedAt { get; set; } // Unix

        [JsonPropertyName("shipping_address")]
        public ShippingAddress? ShippingAddress { get; set; }

        [JsonPropertyName("number")]
        public string? Number { get; set; }
    
        [JsonPropertyName("invoice_url")]
        public string? InvoiceUrl { get; set; } 
        
        [JsonPropertyName("tracking_number")]
        public string? TrackingNumber { get; set; }

        /// <summary>
        /// Requires ShippingAddress to be set. The null-forgiving operator only silences the
        /// compiler, so reading this with no address throws.
        /// </summary>
        public string AddressString => $"{ShippingAddress!.Country}, {ShippingAddress.City}, {ShippingAddress.Address}, {ShippingAddress.Zip}";


        /// <summary>
        /// Sums item quantities rather than counting lines: quantities 2 and 3 give 5, and a null
        /// Items list gives 0.
        /// </summary>
        public int ItemsCount => Items?.Sum(item => item.Quantity) ?? 0;

        public string ItemsCountString
        {
            get
            {
                // Only a count of exactly 1 uses the singular resource format; 0 and anything
                // above 1 use the plural one.
                return ItemsCount == 1 ? string.Format(ApplicationResources.AppResources.ItemsCountSingular, ItemsCount) : string.Format(ApplicationResources.AppResources.ItemsCountPlural, ItemsCount);
            }
        }

        public string DueDateString
        {
            get
            {
                DateTimeOffset dueDateDateTime = DateTimeOffset.FromUnixTimeSeconds(DueDate);
                // TimeSpan.Days truncates toward zero, so 1 day 20 hours left gives 1, and 20
                // hours left gives 0.
                int daysLeft = (dueDateDateTime - DateTimeOffset.UtcNow).Days;

                if (daysLeft > 0)
                {
                    return daysLeft == 1 ? string.Format(ApplicationResources.AppResources.DayLeftSingular, daysLeft) : string.Format(ApplicationResources.AppResources.DayLeftPlural, daysLeft);
                }
                else
                {
                    // Reached when the whole-day difference is zero or negative, which includes a
                    // due time less than one full day ahead.
                    return ApplicationResources.AppResources.DueDatePassed;
                }
            }
        }
    }
}
