/*
 * Builds the firmware update page, makes the given view model its binding context, and hands each
 * of its two popup controls a helper taken from that view model.
 */
using ObmeLia.Controls.State;
using ObmeLia.ViewModels.Drives;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Drives;

public partial class FirmwareUpdatePage : BaseContentPage
{
    public FirmwareUpdatePage(FirmwareUpdateViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        // This runs after InitializeComponent, which creates the named popup controls; the
        // positive popup gets PopupHelper and the negative one gets NegativePopupHelper.
        PosPopup.SetPopupHelper(viewModel.PopupHelper);
        NegPopup.SetPopupHelper(viewModel.NegativePopupHelper);
    }
}
