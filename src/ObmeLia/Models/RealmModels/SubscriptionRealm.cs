using PropertyChanged;
using Realms;

namespace ObmeLia.Models.RealmModels
{
    /*
     * Class: SubscriptionRealm
     * Realm database model for User Subscriptions List
     */
    public class SubscriptionRealm : RealmObject
    {
        /*
         * Field: Id
         * ID of subscription
         */
        [PrimaryKey]
        [DoNotNotify]
        [MapTo("id")]
        public string Id { get; set; }

        /*
         * Field: PackageId
         * Package ID of subscription
         */
        [DoNotNotify]
        [MapTo("package_id")]
        public string PackageId { get; set; }

        /*
         * Field: Status
         * Status of subscription
         */
        [DoNotNotify]
        [MapTo("status")]
        public int Status { get; set; }

        /*
         * Field: CreatedAt
         * Subscription creation time
         */
        [DoNotNotify]
        [MapTo("created_at")]
        public int CreatedAt { get; set; }

        /*
         * Field: Platform
         * Platform on which the subscription is made
         */
        [DoNotNotify]
        [MapTo("platform")]
        public string Platform { get; set; }

        /*
         * Field: PlanId
         * Plan ID of subscription
         */
        [DoNotNotify]
        [MapTo("plan_id")]
        public string PlanId { get; set; }
    }
}
