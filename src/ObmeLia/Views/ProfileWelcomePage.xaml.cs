/*
 * Builds the profile welcome page, binds its view model and gives PosPopup and LogOutNegPopup
 * their helpers from it.
 */
using ObmeLia.ViewModels;
using ObmeLia.Views.Base;

namespace ObmeLia.Views;

public partial class ProfileWelcomePage : BaseContentPage
{
    public ProfileWelcomePage(ProfileWelcomeViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        PosPopup.SetPopupHelper(viewModel.PopupHelper);
        LogOutNegPopup.SetPopupHelper(viewModel.LogOutNegPopupHelper);
    }
}
