/*
 * Describes a routine record stored in Realm, with its fields saved under snake_case names and
 * left out of change notifications.
 */
using PropertyChanged;
using Realms;


namespace ObmeLia.Models.RealmModels
{
    public class RoutineModelRealm : RealmObject
    {
        /// <summary>
        /// Used as the primary key under the stored name rid, so no two routine records can share a
        /// RoutineId.
        /// </summary>
        [PrimaryKey]
        [DoNotNotify]
        [MapTo("rid")]
        public string RoutineId { get; set; }
        [DoNotNotify]
        [MapTo("name")]
        public string Name { get; set; }
        [DoNotNotify]
        [MapTo("icon")]
        public string Icon { get; set; }
        [DoNotNotify]
        [MapTo("run_button_label")]
        public string RunButtonLabel { get; set; }
        [DoNotNotify]
        [MapTo("short_description")]
        public string ShortDescription { get; set; }
        [DoNotNotify]
        [MapTo("description")]
        public string Description { get; set; }
        [DoNotNotify]
        [MapTo("is_allowed")]
        public bool IsAllowed { get; set; }
        /// <summary>
        /// Stored as one plain string, which this model does not parse.
        /// </summary>
        [DoNotNotify]
        [MapTo("ui_configuration")]
        public string UIConfigurations { get; set; }
    }
}
