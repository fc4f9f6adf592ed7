/*
 * Gathers a product's store ids, texts, routine names and prices with its plans. PlanModels starts
 * as an empty list, while the other collections start null.
 */
using ObmeLia.Enums;
using System.Collections.Generic;

namespace ObmeLia.Models
{
    public class ProductModel
    {
        public List<PlanModel> PlanModels { get; set; } = new();
        public string Id { get; set; }
        public string GoogleProductId { get; set; }
        public IList<string> AppleProductId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DescriptionMore { get; set; }
        public IList<string> RoutineNames { get; set; }
        /// <summary>
        /// Prices are held as strings.
        /// </summary>
        public string LowerPrice { get; set; }
        public string FormattedLowerPrice { get; set; }
        public string Price { get; set; }
    }
}
