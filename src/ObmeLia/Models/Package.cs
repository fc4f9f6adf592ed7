/*
 * Maps a package record from JSON by snake_case names, with its descriptions, related car models,
 * routines, free flag and per-store plan lists.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ObmeLia.Models
{
    public class Package
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("link_to_full_description")]
        public string FullDescriptionLink { get; set; }

        /// <summary>
        /// Short description
        /// </summary>
        [JsonPropertyName("description")]
        public IList<string> Descriptions { get; set; }

        [JsonPropertyName("google_product_id")]
        public string GoogleProductId { get; set; }

        [JsonPropertyName("related_car_models")]
        public IList<string> RelatedCarModels { get; set; }

        [JsonPropertyName("image")]
        public string Image { get; set; }

        /// <summary>
        /// A missing is_free field leaves this false.
        /// </summary>
        [JsonPropertyName("is_free")]
        public bool IsFree { get; set; }

        [JsonPropertyName("routines")]
        public IList<string> Routines { get; set; }

        /// <summary>
        /// Has no JsonPropertyName, so under default options it is read only from a JSON property
        /// literally named StripePlans.
        /// </summary>
        public IList<StripePlan> StripePlans { get; set; }

        /// <summary>
        /// Available google plans 
        /// </summary>
        [JsonPropertyName("google_plans")]
        public IList<GooglePlan> GooglePlans { get; set; }

        /// <summary>
        /// Available apple plans 
        /// </summary>
        [JsonPropertyName("apple_products")]
        public IList<ApplePlan> ApplePlans { get; set; }

        /// <summary>
        /// Like StripePlans, this has no JSON name attribute and binds only by its own property
        /// name.
        /// </summary>
        public Subscription Subscription { get; set; }
    }
}
