using ObmeLia.Views.Base;

namespace ObmeLia.Views.Shop;

/// <summary>
/// ShopPage View
/// </summary>
public partial class ShopPage : BaseContentPage
{
    private sealed partial class ShopContext
    {
        internal sealed partial class ShopEntry
        {
            public ShopEntry()
            {
            }
        }
    }
}
