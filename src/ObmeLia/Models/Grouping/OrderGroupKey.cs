using ObmeLia.Enums;

namespace ObmeLia.Models.Grouping;

/// <summary>
/// Составной ключ для группировки заказов по статусу.
/// </summary>
public class OrderGroupKey
{
    public string GroupName { get; set; }
    public OrderStatus State { get; set; }
}
