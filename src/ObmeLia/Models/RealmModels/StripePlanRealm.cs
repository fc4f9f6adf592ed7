using PropertyChanged;
using Realms;

namespace ObmeLia.Models.RealmModels
{
    /*
     * Class: StripePlanRealm
     * Realm database model for Stripe Plans list for User Feature
     */
    public class StripePlanRealm : RealmObject
    {
        /*
         * Field: Id
         * ID of stripe plan
         */
        [PrimaryKey]
        [DoNotNotify]
        public string Id { get; set; }

        /*
         * Field: Price
         * Price of stripe plan
         */
        [DoNotNotify]
        [MapTo("price")]
        public double Price { get; set; }

        /*
         * Field: Currency
         * Currency of stripe plan
         */
        [DoNotNotify]
        [MapTo("currency")]
        public string Currency { get; set; }

        /*
         * Field: Name
         * Name of Stripe Plan
         */
        [DoNotNotify]
        [MapTo("name")]
        public string Name { get; set; }

        /*
         * Field: AdTag
         * Ad Tag, to be used in case of activation by ads
         */
        [DoNotNotify]
        [MapTo("ad_tag")]
        public string AdTag { get; set; }

        /*
         * Field: RecurringInterval
         * Recurring interval of stripe plan
         */
        [DoNotNotify]
        [MapTo("recurring_interval")]
        public string RecurringInterval { get; set; }

        /*
         * Field: RecurringIntervalCount
         * Interval count of stripe
         */
        [DoNotNotify]
        [MapTo("recurring_interval_count")]
        public int RecurringIntervalCount { get; set; }
    }
}
