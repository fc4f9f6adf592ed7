/*
 * Holds one product's display and catalogue data as plain settable properties, with one computed
 * property that formats the quantity.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ObmeLia.Models
{
    public class QuantumProductModel
    {
        public string ImageBrand { get; set; }
        public bool HasFreeSubscriptions { get; set; }
        public string Name { get; set; }
        public string TechnicalDescription { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// Recomputed from Quantity on every read, so a Quantity of 3 reads as "x3".
        /// </summary>
        public string QuantityString => $"x{Quantity}";
        public decimal Price { get; set; }
        public decimal OldPrice { get; set; }
        public string Model { get; set; }
        public string PowerInput { get; set; }
        public string Connectivity { get; set; }
        public string Weight { get; set; }
        public string Dimensions { get; set; }
        /// <summary>
        /// Both lists start as null unless a caller assigns them.
        /// </summary>
        public List<string> AvailableRoutines { get; set; }
        public List<ShopSubscription> ShopSubscriptions { get; set; }
    }
}
