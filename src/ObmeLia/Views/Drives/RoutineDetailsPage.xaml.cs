/*
 * Binds the page to its injected view model and gives the page's two popups that model's positive
 * and negative popup helpers.
 */
using System.Diagnostics.CodeAnalysis;
using ObmeLia.ViewModels.Drives;

namespace ObmeLia.Views.Drives
{
    public partial class RoutineDetailsPage : Base.BaseContentPage
    {
        public RoutineDetailsPage(RoutineDetailsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            
            // Must follow InitializeComponent, which creates PosPopup and NegPopup.
            PosPopup.SetPopupHelper(viewModel.PositivePopupHelper);
            NegPopup.SetPopupHelper(viewModel.NegativePopupHelper);
        }
    }
}
