/*
 * Realm object pairing one device model with the list of part models it is configured with; it
 * declares no primary key.
 */
using Realms;
using System.Collections.Generic;

namespace ObmeLia.Models.RealmModels
{
    [Preserve(AllMembers = true)]
    public partial class ConfigurationModelRealm : RealmObject
    {
        [MapTo("device")]
        public DeviceModelRealm Device { get; set; }

        [MapTo("part_models")]
        public IList<PartModelRealm> PartModels { get; }
    }

}
