/*
 * Realm object for a device kit placed in the cart, copying the kit's name, description, currency,
 * image, short description and price.
 */
using Realms;
using System;

namespace ObmeLia.Models.RealmModels
{
    [Preserve(AllMembers = true)]
    public partial class CartDeviceKitRealm:RealmObject
    {
        /// <summary>
        /// Each new instance gets a fresh GUID string as its key unless the caller sets Id.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Points to the source kit; Id identifies only this cart row.
        /// </summary>
        public string DeviceKitId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Currency { get; set; }
        public string? MainImageId { get; set; }
        public string? ShortDescription { get; set; }
        public decimal? Price { get; set; }
    }
}
