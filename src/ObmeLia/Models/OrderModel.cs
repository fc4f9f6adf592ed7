/*
 * Holds one order's cart, address, status, prices, tracking and payer details, and builds display
 * strings from localized resource formats.
 */
using ObmeLia.Enums;
using ObmeLia.Services;
using System;

namespace ObmeLia.Models
{
    public class OrderModel
    {
        public CartModel CartModel { get; set; }
        public string OrderId { get; set; }
        /// <summary>
        /// Inserts OrderId into the OrderValue resource format, and a null OrderId formats as empty
        /// text.
        /// </summary>
        public string OrderIdString => string.Format(ApplicationResources.AppResources.OrderValue, OrderId);
        public DateTime Date { get; set; }
        public OrderStatus Status { get; set; }
        public OrderAddress Address { get; set; }
        public decimal ShippingPrice { get; set; }
        public int ItemsCount { get; set; }
        public decimal TotalPrice { get; set; }
        public string TrackingNumber { get; set; }
        public int DaysLeft { get; set; }
        public string PayerName { get; set; }
        public string PayerEmail { get; set; }
        public string Promocode { get; set; }

        /// <summary>
        /// The singular format is used only when the count is exactly 1, so 0 and 2 both use the
        /// plural format.
        /// </summary>
        public string ItemsCountString => ItemsCount == 1 ? string.Format(ApplicationResources.AppResources.ItemsCountSingular, ItemsCount) : string.Format(ApplicationResources.AppResources.ItemsCountPlural, ItemsCount);
        /// <summary>
        /// DaysLeft of 1 picks the singular format, and any other value, including 0 or a negative,
        /// picks the plural.
        /// </summary>
        public string DaysLeftString => DaysLeft == 1 ? string.Format(ApplicationResources.AppResources.DayLeftSingular, DaysLeft) : string.Format(ApplicationResources.AppResources.DayLeftPlural, DaysLeft);
    }
}
