using PropertyChanged;
using Realms;
using System;

namespace ObmeLia.Models.RealmModels
{
    /*
     * Class: OrderDeviceKitRealm
     * Realm database model for storing device kit order data.
     */
    public class OrderDeviceKitRealm : RealmObject
    {
        [PrimaryKey]
        [DoNotNotify]
        public string Id { get; set; } = Guid.NewGuid().ToString();


        // Which device kit type was ordered?
        [DoNotNotify]
        [MapTo("device_kit_id")]
        public string DeviceKitId { get; set; }

        // How many device kits were ordered?
        [DoNotNotify]
        [MapTo("quantity")]
        public int Quantity { get; set; }

        // Price of the ordered device kit
        [DoNotNotify]
        [MapTo("price")]
        public decimal Price { get; set; }


        public OrderDeviceKitRealm()
        {
        }
    }

}
