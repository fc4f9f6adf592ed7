/*
 * Initializes the page, binds the given view model, and hands PosPopup the view model's popup
 * helper.
 */
namespace ObmeLia.Views;

public partial class VerifyEmailPage : Base.BaseContentPage
{
	public VerifyEmailPage(ViewModels.VerifyEmailViewModel viewModel)
	{
		InitializeComponent();
		
		BindingContext = viewModel;
		
		PosPopup.SetPopupHelper(viewModel.PopupHelper);
	}
}
