using ObmeLia.Enums;

namespace ObmeLia.Models.Grouping;

/// <summary>
/// Составной ключ для группировки устройств по статусу.
/// </summary>
public class DeviceStatusKey
{
    public string GroupName { get; set; }
    public DeviceStatusState State { get; set; }
}
