/*
 * Builds the password page, binds its view model and gives PosPopup that view model's PopupHelper.
 */
using ObmeLia.ViewModels.Account;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Account;

public partial class EditPasswordPage : BaseContentPage
{
    public EditPasswordPage(EditPasswordViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        PosPopup.SetPopupHelper(viewModel.PopupHelper);
    }
}
