/*
 * Saves a plan's name and ad tag as a Realm record keyed by Id.
 */
using Realms;

namespace ObmeLia.Models.RealmModels
{
    public class GooglePlanRealm : RealmObject
    {
        /// <summary>
        /// Id has no MapTo, so it is stored under its own name, Id.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        [MapTo("name")]
        public string Name { get; set; }

        [MapTo("ad_tag")]
        public string AdTag { get; set; }
    }
}
