/*
 * Builds the drive details page, binds its view model and wires ConnectionLostNegPopup to that
 * view model's helper.
 */
using ObmeLia.ViewModels.Drives;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Drives;

public partial class DriveDetailsPage : BaseContentPage
{
    public DriveDetailsPage(DriveDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        ConnectionLostNegPopup.SetPopupHelper(viewModel.ConnectionLostNegPopupHelper);
    }
}
