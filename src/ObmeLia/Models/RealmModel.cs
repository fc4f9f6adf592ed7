using PropertyChanged;
using Realms;

namespace ObmeLia.Models;

#region Kit

[Preserve(true, false)]
public class DeviceKitRealm : RealmObject
{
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


    [MapTo("properties")]
    public IList<DevicePropertyRealm> Properties { get; } = null!;


    [MapTo("images")]
    public IList<DeviceImageRealm> Images { get; } = null!;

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
