/*
 * Builds the personal page, binds its view model and gives PosPopup that view model's PopupHelper.
 */
using ObmeLia.ViewModels.Account;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Account;

public partial class PersonalPage : BaseContentPage
{
    public PersonalPage(PersonalViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        PosPopup.SetPopupHelper(viewModel.PopupHelper);
    }
}
