/*
 * Shows the help form, binds its view model, wires its two popups and checks text lengths as the
 * user types. Each text handler sets its own field's warning flag on the view model and, once
 * IsSoftCheck is on, recomputes IsValid from both flags, so either field can set or clear it.
 */
using ObmeLia.ViewModels.Help;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using ObmeLia.Constants;

namespace ObmeLia.Views.Help;

using ObmeLia.Views.Base;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics;
using System.Text.Json;
using Microsoft.Maui.Layouts;

/// <summary>
/// Interaction logic for HelpPage.xaml
/// </summary>
public partial class HelpPage : BaseContentPage
{
    #region Constructor =============================================================================================
    public HelpPage(HelpViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
        
        PosPopup.SetPopupHelper(viewModel.PosPopupHelper);
        NegPopup.SetPopupHelper(viewModel.NegPopupHelper);
    }
    #endregion Constructor ===========================================================================================

    
    private void ShortTitleEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (BindingContext is not HelpViewModel viewModel) return;

        // A null NewTextValue gives a null length, and null compared with the limit is false, so
        // an emptied field clears the warning; only text longer than the limit sets it.
        viewModel.HasShortTitleWarnings = e.NewTextValue?.Length > Constants.Constants.MaxHelpTitleChars;

        if (!viewModel.IsSoftCheck) return;
        viewModel.IsValid = !viewModel.HasFeedbackWarnings && !viewModel.HasShortTitleWarnings; 
    }

    private void FeedbackEditor_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (BindingContext is not HelpViewModel viewModel) return;

        viewModel.HasFeedbackWarnings = e.NewTextValue?.Length > Constants.Constants.MaxHelpFeedbackChars;

        if (!viewModel.IsSoftCheck) return;
        viewModel.IsValid = !viewModel.HasFeedbackWarnings && !viewModel.HasShortTitleWarnings;
    }
}
