/*
 * Builds the account page, binds it to its view model and gives each of its three popups the
 * matching helper from that view model.
 */
using ObmeLia.ViewModels.Account;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Account;

public partial class AccountPage : BaseContentPage
{
    public AccountPage(AccountViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        LogOutNegPopup.SetPopupHelper(viewModel.LogOutNegPopupHelper);
        UnassignNegPopup.SetPopupHelper(viewModel.UnassignNegPopupHelper);
        UnassignUnavailableNegPopup.SetPopupHelper(viewModel.UnassignUnavailableNegPopupHelper);
    }
}
