using ObmeLia.Services;
using ObmeLia.Utils;
using ObmeLia.ViewModels.Shop;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Shop;

public partial class ShopPage : BaseContentPage
{
	public ShopPage(ShopViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
        viewModel.RefreshPageAsyncCommand.Execute(null);
    }
}
