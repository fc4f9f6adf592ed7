/*
 * Code-behind for the password-reset page: it binds the injected view model and gives the page's
 * popup that view model's helper. Text-change handlers refresh the view model's email and password
 * warning flags, and tap handlers toggle masking of both password entries.
 */
using Microsoft.Maui.Controls;
using ObmeLia.ViewModels;
using ObmeLia.Views.Base;

namespace ObmeLia.Views;

public partial class ResetPasswordPage : BaseContentPage
{
    public ResetPasswordPage(ResetPasswordViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
        PosPopup.SetPopupHelper(viewModel.PopupHelper);
    }

    private void EmailEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (BindingContext is not ResetPasswordViewModel viewModel)
            return;

        // Warnings are re-evaluated only while the soft-check flag is on; until then, typing
        // leaves the current warning flags as they are.
        if (!viewModel.IsSoftCheck)
            return;

        viewModel.HasEmailWarnings = !Helpers.StringHelper.IsValidEmail(viewModel.Email);
    }

    private void PasswordEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (BindingContext is not ResetPasswordViewModel viewModel)
            return;

        if (!viewModel.IsPassSoftCheck)
            return;

        viewModel.HasPasswordWarnings = string.IsNullOrWhiteSpace(viewModel.Password);
        // The two flags are computed separately from the same text, so either can be set without
        // the other.
        viewModel.IsTooShortPasswordWarnings = !Helpers.StringHelper.IsValidPass(viewModel.Password);
    }

    private void ConfirmPasswordEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (BindingContext is not ResetPasswordViewModel viewModel)
            return;

        if (!viewModel.IsConfirmPassSoftCheck)
            return;

        viewModel.HasConfirmPasswordWarnings = string.IsNullOrWhiteSpace(viewModel.ConfirmPassword);
    }

    private void EyeImageTapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
        // The icon is picked from the state before the toggle, so a masked entry gets the open-eye
        // image as its text becomes visible.
        EyeImage.Source = PassEntry.IsPassword ? "eye_opened.png" : "eye_closed.png";
        PassEntry.IsPassword = !PassEntry.IsPassword;
    }

    private void ConfirmEyeImageTapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
        ConfirmEyeImage.Source = ConfirmPassEntry.IsPassword ? "eye_opened.png" : "eye_closed.png";
        ConfirmPassEntry.IsPassword = !ConfirmPassEntry.IsPassword;
    }
}
