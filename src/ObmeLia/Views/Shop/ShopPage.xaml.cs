using ObmeLia.Views.Base;

namespace ObmeLia.Views.Shop;

public partial class ShopPage : BaseContentPage
{
    private sealed partial class ShopSection
    {
        internal sealed partial class ShopSectionItem
        {
            public ShopSectionItem()
            {
            }
        }
    }
}
