/*
 * Defines the Realm-persisted shapes for device kits and server orders, with every member stored
 * under the snake_case name given by MapTo. A kit holds lists of properties and images, and can
 * link to one ServerOrderRealm. That order links to one shipping address and lists its items. Only
 * the kit and order classes declare primary keys, so only they can be found by Id.
 */
using PropertyChanged;
using ObmeLia.Models.RealmModels;
using Realms;

namespace ObmeLia.Models;

#region Kit

/// <summary>
/// Preserve keeps all members of the class from being trimmed away, because Realm reads and writes
/// them without direct calls.
/// </summary>
[Preserve(true, false)]
public class DeviceKitRealm : RealmObject
{
    /// <summary>
    /// Primary key: Realm refuses to add a second kit with the same Id unless the add is an update.
    /// DoNotNotify keeps the PropertyChanged weaver from raising change events for this property.
    /// </summary>
    [MapTo("id"), PrimaryKey, DoNotNotify]
    public string? Id { get; set; }

    [MapTo("name"), DoNotNotify]
    public string? Name { get; set; }


    [MapTo("description"), DoNotNotify]
    public string? Description { get; set; }

    [MapTo("currency"), DoNotNotify]
    public string? Currency { get; set; }


    [MapTo("short_description"), DoNotNotify]
    public string? ShortDescription { get; set; }


    [MapTo("price"), DoNotNotify]
    public decimal? Price { get; set; }


    [MapTo("old_price"), DoNotNotify]
    public int? OldPrice { get; set; }


    /// <summary>
    /// Getter-only because Realm supplies and owns the list. The null! initializer only quiets the
    /// compiler, so add items to the returned list instead of assigning a new one.
    /// </summary>
    [MapTo("properties")]
    public IList<DevicePropertyRealm> Properties { get; } = null!;


    [MapTo("images")]
    public IList<DeviceImageRealm> Images { get; } = null!;

    /// <summary>
    /// Setting this to null removes only the link, not the stored order.
    /// </summary>
    [MapTo("server_order"), DoNotNotify]
    public ServerOrderRealm? ServerOrder { get; set; }
}

[Preserve(true, false)]
public class DevicePropertyRealm : RealmObject
{
    [MapTo("name"), DoNotNotify]
    public string? Name { get; set; }


	
    [MapTo("value"), DoNotNotify]
    public string Value { get; set; } = null!;
}

#endregion 

#region Order

[Preserve(true, false)]
public class ServerOrderRealm : RealmObject
{
    [MapTo("id"), PrimaryKey, DoNotNotify]
    public string? Id { get; set; }

    [MapTo("number"), DoNotNotify]
    public string? Number { get; set; }

    [MapTo("total"), DoNotNotify]
    public decimal Total { get; set; }

    [MapTo("currency"), DoNotNotify]
    public string? Currency { get; set; }

    [MapTo("status"), DoNotNotify]
    public int Status { get; set; }

    [MapTo("due_date"), DoNotNotify]
    public int DueDate { get; set; }

    [MapTo("created_at"), DoNotNotify]
    public int CreatedAt { get; set; }

    [MapTo("shipping_started_at"), DoNotNotify]
    public int? ShippingStartedAt { get; set; }

    [MapTo("paid_at"), DoNotNotify]
    public int? PaidAt { get; set; }

    [MapTo("canceled_at"), DoNotNotify]
    public int? CanceledAt { get; set; }

    [MapTo("completed_at"), DoNotNotify]
    public int? CompletedAt { get; set; }

    [MapTo("shipping_address"), DoNotNotify]
    public ShippingAddressRealm? ShippingAddress { get; set; }

    [MapTo("invoice_url"), DoNotNotify]
    public string? InvoiceUrl { get; set; }

    [MapTo("tracking_number"), DoNotNotify]
    public string? TrackingNumber { get; set; }

    [MapTo("tax_percentage"), DoNotNotify]
    public decimal? TaxPercentage { get; set; }

    [MapTo("tax_amount"), DoNotNotify]
    public decimal? TaxAmount { get; set; }

    [MapTo("shipping_amount"), DoNotNotify]
    public decimal? ShippingAmount { get; set; }

    [MapTo("discount_percentage"), DoNotNotify]
    public decimal? DiscountPercentage { get; set; }

    [MapTo("discount_amount"), DoNotNotify]
    public decimal? DiscountAmount { get; set; }

    /// <summary>
    /// Realm manages this list like the kit's lists, so fill it in place rather than replacing it.
    /// </summary>
    [MapTo("items")]
    public IList<OrderDeviceKitRealm> Items { get; } = null!;
}

/// <summary>
/// Has no primary key, so an address is reached through ServerOrderRealm.ShippingAddress rather
/// than looked up by key.
/// </summary>
[Preserve(true, false)]
public class ShippingAddressRealm : RealmObject
{
    [MapTo("country"), DoNotNotify]
    public string? Country { get; set; }

    [MapTo("city"), DoNotNotify]
    public string? City { get; set; }

    [MapTo("address"), DoNotNotify]
    public string? Address { get; set; }

    [MapTo("zip"), DoNotNotify]
    public string? Zip { get; set; }
}

#endregion
