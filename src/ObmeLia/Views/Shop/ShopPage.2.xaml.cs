using ObmeLia.Views.Base;

namespace ObmeLia.Views.Shop;

public partial class ShopPage : BaseContentPage
{
}
