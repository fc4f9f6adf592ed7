/*
 * Builds the car model details page, binds its view model and wires ConnectionLostNegPopup to that
 * view model's matching helper.
 */
using ObmeLia.ViewModels.Drives;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Drives;

public partial class CarModelDetailsPage : BaseContentPage
{
    public CarModelDetailsPage(CarModelDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        ConnectionLostNegPopup.SetPopupHelper(viewModel.ConnectionLostNegPopupHelper);
    }
}
