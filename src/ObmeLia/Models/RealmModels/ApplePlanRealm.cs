/*
 * Realm object keyed by the string Id, storing AdTag under the column name ad_tag.
 */
using Realms;

namespace ObmeLia.Models.RealmModels
{
    [Preserve(AllMembers = true)]
    public partial class ApplePlanRealm : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }
        [MapTo("ad_tag")]
        public string AdTag { get; set; }
    }

}
