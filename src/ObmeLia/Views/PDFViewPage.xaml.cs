/*
 * Builds the page from an injected view model, binding it and handing the popup its helper.
 */
namespace ObmeLia.Views;

using ObmeLia.ViewModels;
using ObmeLia.Views.Base;

public partial class PDFViewPage : BaseContentPage
{
    public PDFViewPage(PDFViewViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
        // Must follow InitializeComponent, which creates the XAML-named popup this call
        // configures.
        ConnectionLostNegPopup.SetPopupHelper(viewModel.ConnectionLostNegPopupHelper);
    }
}
