/*
 * Stores one device's model and firmware details as a Realm record, with each property saved under
 * the snake_case name given by its MapTo attribute.
 */
using Realms;

namespace ObmeLia.Models.RealmModels
{
    public class DeviceModelRealm : RealmObject
    {
        /// <summary>
        /// Id is the primary key, so Realm keeps only one record for each Id.
        /// </summary>
        [PrimaryKey]
        [MapTo("id")]
        public string Id { get; set; }

        [MapTo("model_id")]
        public string ModelId { get; set; }

        [MapTo("model_name")]
        public string ModelName { get; set; }

        [MapTo("model_icon")]
        public string ModelIcon { get; set; }

        [MapTo("firmware_version")]
        public string FirmwareVersion { get; set; }

        [MapTo("firmware_deprecated")]
        public bool IsFirmwareDeprecated { get; set; }

        [MapTo("firmware_min_app_version")]
        public string FirmwareMinAppVersion { get; set; }
    }
}
