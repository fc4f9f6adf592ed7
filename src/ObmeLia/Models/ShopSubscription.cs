/*
 * Shop entry with a name, description, month count and image, without JSON mappings.
 */
namespace ObmeLia.Models;

public class ShopSubscription
{
    public string? Name { get; set; }

    public string? Description { get; set; }

    public int Months { get; set; }

    public string? Image { get; set; }
}
