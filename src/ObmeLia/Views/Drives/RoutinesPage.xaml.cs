/*
 * Builds the routines page, binds its view model and wires three popups to its helpers;
 * NotEnoughPopup takes the general PopupHelper.
 */
using ObmeLia.ViewModels.Drives;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Drives;

public partial class RoutinesPage : BaseContentPage
{
    public RoutinesPage(RoutinesViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        NotEnoughPopup.SetPopupHelper(viewModel.PopupHelper);
        RoutineIsLockedNegPopup.SetPopupHelper(viewModel.RoutineIsLockedNegPopupHelper);
        ConnectionLostNegPopup.SetPopupHelper(viewModel.ConnectionLostNegPopupHelper);
    }
}
