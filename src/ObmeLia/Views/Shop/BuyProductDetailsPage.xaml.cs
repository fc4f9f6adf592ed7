/*
 * Builds the product purchase details page from XAML and binds it to the given view model.
 */
using ObmeLia.ViewModels.Shop;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Shop;

public partial class BuyProductDetailsPage : BaseContentPage
{
    public BuyProductDetailsPage(BuyProductDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
