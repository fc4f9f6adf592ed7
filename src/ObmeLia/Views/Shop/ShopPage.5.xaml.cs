using ObmeLia.Controls;
using ObmeLia.Services;
using ObmeLia.Services.Crates;
using ObmeLia.ViewModels.Shop;
using ObmeLia.ViewModels.Shop.Buy;
using ObmeLia.ViewModels.Shop.Sell;
using ObmeLia.Views.Shop;
using ObmeLia.Controls.Shop.Buy.Components;
using Color = Microsoft.Maui.Graphics.Color;
using ObmeLia.Services.Helpers;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls.Shapes;
using ObmeLia.Services.Crates.Delivery;
using ObmeLia.Controls.Shop.Buy;
using ToastType = ObmeLia.Views.Shared.ToastType;
using ObmeLia.Models.Ship_Game;
using ObmeLia.Services.Formatting;
using Microsoft.Maui.Controls.PlatformConfiguration.TizenSpecific;
using ObmeLia.Controls.Shop;
using ObmeLia.ViewModels.Shop.Cart;
using ObmeLia.Services.Ui.Nav;
using ObmeLia.Services.Ui.Modals;
using ObmeLia.Ui.Shared.Components;
using ObmeLia.Services.Ui.Layout;
using ObmeLia.Services.Review;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Shop;

public partial class ShopPage : BaseContentPage
{
   private sealed partial class ShopPageState
   {
   }
}
