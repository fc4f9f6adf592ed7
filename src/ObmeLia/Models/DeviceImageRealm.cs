/*
 * Stores an id and label pair in a Realm database, keyed by id.
 */
using Realms;

namespace ObmeLia.Models
{
    public class DeviceImageRealm : RealmObject
    {
        [PrimaryKey]
        [MapTo("id")]
        public string Id { get; set; }

        [MapTo("label")]
        public string Label { get; set; }
    }
}
