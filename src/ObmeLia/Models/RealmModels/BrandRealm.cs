/*
 * Realm object for a brand, keyed by id, with its name, icon and list of BrandModelRealm models.
 */
using Realms;
using System.Collections.Generic;

namespace ObmeLia.Models.RealmModels
{
    [Preserve(AllMembers = true)]
    public partial class BrandRealm: RealmObject
    {
        [MapTo("id")]
            [PrimaryKey]
            public string Id { get; set; }  
            
            [MapTo("name")]
            public string Name { get; set; }
        [MapTo("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// Getter-only because Realm owns the list; callers add or remove models instead of
        /// assigning a new list.
        /// </summary>
        [MapTo("models")]
        public IList<BrandModelRealm> Models { get; }
    }

}
