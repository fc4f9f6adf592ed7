/*
 * Describes one store subscription plan with its base plan, offer and pricing phases.
 */
using Plugin.InAppBilling;
using ObmeLia.Enums;
using ObmeLia.Services;
using System.Collections.Generic;
using System.Linq;

namespace ObmeLia.Models
{
    public class PlanModel
    {
        public string BasePlanId { get; set; }
        public string OfferId { get; set; }
        public List<string> OfferTags { get; set; }
        public string OfferToken { get; set; }
        public List<PricingPhase> PricingPhases { get; set; }
        /// <summary>
        /// Returns the first pricing phase, and throws if PricingPhases is empty or null.
        /// </summary>
        public PricingPhase PricingPhase => PricingPhases.First();
        public PlanEnum PlanEnum { get; set; }
    }
}
