/*
 * Persists a drive's identity, firmware update status, signal strength and state as a Realm
 * record, and ties it to one configuration record through ConfigurationModel.
 */
using System;
using Realms;

namespace ObmeLia.Models.RealmModels
{
    public class DriveModelRealm : RealmObject
    {
        /// <summary>
        /// Primary key: Realm keeps one record per Id, and adding a second record with the same Id
        /// fails unless it is written as an update.
        /// </summary>
        [PrimaryKey]
        [MapTo("id")]
        public string Id { get; set; }

        [MapTo("model_id")]
        public string ModelId { get; set; }

        [MapTo("name")]
        public string Name { get; set; }

        [MapTo("model")]
        public string Model { get; set; }

        [MapTo("version")]
        public string Version { get; set; }

        [MapTo("icon_as_base64")]
        public string IconAsBase64 { get; set; }

        [MapTo("last_known_version")]
        public string LastKnownVersion { get; set; }

        [MapTo("newer_firmware")]
        public string NewerFirmware { get; set; }

        [MapTo("newer_firmware_description")]
        public string NewerFirmwareDescription { get; set; }

        [MapTo("are_flexes_broken")]
        public bool AreFlexesBroken { get; set; }

        [MapTo("is_update_available")]
        public bool IsUpdateAvailable { get; set; }

        [MapTo("is_work_fw_state")]
        public bool IsWorkFWState { get; set; }

        [MapTo("signal_strength")]
        public int SignalStrength { get; set; }

        [MapTo("state")]
        public int State { get; set; }

        /// <summary>
        /// Kept as text, so any sorting on it in Realm queries follows the characters, not the time
        /// order.
        /// </summary>
        [MapTo("update_date")]
        public string UpdateDate { get; set; }

        /// <summary>
        /// Held as a relationship to a ConfigurationModelRealm object, and may be null when none is
        /// set.
        /// </summary>
        [MapTo("configuration_model")]
        public ConfigurationModelRealm ConfigurationModel { get; set; }
    }
}
