/*
 * Realm object for one brand model, keyed by Id, with name, description, manual flag and part
 * model id, each stored under its MapTo column name.
 */
using Realms;

namespace ObmeLia.Models.RealmModels
{
    [Preserve(AllMembers = true)]
    public partial class BrandModelRealm: RealmObject
    {
        [MapTo("Id")]
        [PrimaryKey]
            public string Id { get; set; }  
            
        [MapTo("name")]
        public string Name { get; set; }
        [MapTo("description")]
        public string Description { get; set; }

        [MapTo("hasmanual")]
        public bool HasManual { get; set; }
        /// <summary>
        /// Holds the part model id as a plain string, not a Realm link.
        /// </summary>
        [MapTo("part_model_id")]
        public string PartModelId { get; set; }
    }

}
