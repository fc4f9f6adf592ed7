/*
 * Describes one shop product: title, images, description, free-subscription flag, current price
 * and previous price as decimals.
 */
namespace ObmeLia.Models;

public class DriveShopModel
{
    public string? Title { get; set; }

    public string? Image { get; set; }
    
    public string? ImageBrand { get; set; }
    
    public string? Description { get; set; }

    public bool HasFreeSubscriptions { get; set; }

    public decimal Price { get; set; }

    public decimal OldPrice { get; set; }
}
