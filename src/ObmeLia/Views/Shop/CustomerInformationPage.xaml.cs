/*
 * Builds the customer information page, binds its view model and gives NegPopup that view model's
 * NegativePopupHelper.
 */
using ObmeLia.ViewModels.Shop;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Shop;

public partial class CustomerInformationPage : BaseContentPage
{
    public CustomerInformationPage(CustomerInformationViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        NegPopup.SetPopupHelper(viewModel.NegativePopupHelper);
    }
}
