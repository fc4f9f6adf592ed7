/*
 * Observable shopping cart that holds device kits and exposes their summed price as a text Total
 * for binding.
 */
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public partial class CartModel : ObservableObject
{
    public ObservableCollection<DeviceKit> CartDeviceKits { get; set; } = new();

    [ObservableProperty]
    private string _total;

    public CartModel()
    {
        UpdateTotal();
    }

    /// <summary>
    /// Recomputes Total from the current kits; nothing in this class reacts to collection changes,
    /// so callers must invoke it after editing CartDeviceKits.
    /// </summary>
    public void UpdateTotal()
    {
        if (CartDeviceKits != null && CartDeviceKits.Count > 0)
        {
            // Kits without a price are skipped, and a quantity of zero or less counts as one: 10
            // with quantity 0 plus 5 with quantity 3 gives 25.
            var total = CartDeviceKits
                .Where(x => x.Price.HasValue)
                .Sum(x => x.Price.Value * (x.Quantity > 0 ? x.Quantity : 1));

            Total = total.ToString();
        }
        else
        {
            Total = "0";
        }
    }
}
