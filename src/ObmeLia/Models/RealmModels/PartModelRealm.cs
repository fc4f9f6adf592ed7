using PropertyChanged;
using Realms;
using System.Collections.Generic;

namespace ObmeLia.Models.RealmModels
{
    /*
     * Class: PartModelRealm
     * Realm database model for the list of diagnostic parts and the routines list they contain
     */
    public class PartModelRealm : RealmObject
    {
        /*
         * Field: Name
         * Name for diagnostic part
         */
        [PrimaryKey]
        [DoNotNotify]
        [MapTo("name")]
        public string Name { get; set; }

        /*
         * Field: Routines
         * Routines for diagnostic part
         */
        [MapTo("routines")]
        public IList<string> Routines { get; }

        /*
         * Field: BrandName
         * Brand Name for diagnostic part
         */
        [DoNotNotify]
        [MapTo("brand_name")]
        public string BrandName { get; set; }


        /// <summary>
        /// [Ignored] keeps this list out of the Realm schema and holds resolved RoutineModel
        /// objects. The persisted Routines list has only a getter because Realm supplies it.
        /// </summary>
        [Ignored]
        public IList<RoutineModel> RoutinesUI { get; } = new List<RoutineModel>();
    }
}
