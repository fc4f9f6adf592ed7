/*
 * Code-behind for a page with a login form and a second sign form. The constructor binds the
 * injected view model and passes its popup helper to the NegPopup control. The text-change
 * handlers recompute warning flags on the view model only after its soft-check flags are set, so
 * no warnings show before then. Eye-icon taps show or mask a password field and swap its icon.
 */
using ObmeLia.Helpers;
using ObmeLia.Controls;
using ObmeLia.Views.Base;
using ObmeLia.ViewModels;

namespace ObmeLia.Views;

public partial class LoginPage : BaseContentPage
{
    public LoginPage(LoginViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        // Gives the popup control the same PopupHelper the view model uses.
        NegPopup.SetPopupHelper(viewModel.PopupHelper);
    }

    private void EmailEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (BindingContext is not LoginViewModel vm) return;
        if (!vm.IsSoftCheck) return;

        // Validates the email held in the view model, not e.NewTextValue; an invalid email sets
        // the login warning, a valid one clears it.
        vm.HasLoginWarnings = !vm.Credentials.Email.IsValidEmail();
    }

    private void EyeImageTapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
        // The icon is picked from the state before the toggle: a masked field becomes visible and
        // gets eye_opened.png.
        EyeImage.Source = PassEntry.IsPassword ? "eye_opened.png" : "eye_closed.png";
        PassEntry.IsPassword = !PassEntry.IsPassword;
    }

    private void SignEmailEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (e.NewTextValue == null) return;
        if (BindingContext is not LoginViewModel vm) return;
        if (!vm.IsSignSoftCheck) return;

        // Editing the email clears its warning without validating it.
        vm.HasSignEmailWarnings = false;
        // All-valid only when the email, password and confirm-password warnings are all false; the
        // name warning is not part of this check.
        vm.IsSignAllValid = vm is { HasSignPasswordWarnings: false, HasSignEmailWarnings: false, HasSignConfirmPasswordWarnings: false };
    }

    private void SignPasswordEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (e.NewTextValue == null) return;
        if (BindingContext is not LoginViewModel vm) return;
        if (!vm.IsSignSoftCheck) return;

        // Whitespace-only counts as empty; the flag and the message visibility use the same test.
        vm.HasSignPasswordWarnings = string.IsNullOrWhiteSpace(vm.SignCredentials.Password);
        vm.IsSignPasswordWarningMessageVisible = string.IsNullOrWhiteSpace(vm.SignCredentials.Password);
    }

    private void SignEyeImageTapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
        SignEyeImage.Source = SignPassEntry.IsPassword ? "eye_opened.png" : "eye_closed.png";
        SignPassEntry.IsPassword = !SignPassEntry.IsPassword;
    }

    private void ConfirmSignEyeImageTapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
        ConfirmSignEyeImage.Source = SignConfirmPassEntry.IsPassword ? "eye_opened.png" : "eye_closed.png";
        SignConfirmPassEntry.IsPassword = !SignConfirmPassEntry.IsPassword;
    }

    private void SignConfirmPasswordEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (e.NewTextValue == null) return;
        if (BindingContext is not LoginViewModel vm) return;
        if (!vm.IsSignSoftCheck) return;

        vm.HasSignConfirmPasswordWarnings = string.IsNullOrWhiteSpace(vm.SignCredentials.ConfirmPassword);
        vm.IsSignConfirmPasswordWarningMessageVisible = string.IsNullOrWhiteSpace(vm.SignCredentials.ConfirmPassword);
    }

    private void NameEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (e.NewTextValue == null) return;
        if (BindingContext is not LoginViewModel vm) return;
        if (!vm.IsSignSoftCheck) return;

        vm.HasNameWarnings = string.IsNullOrWhiteSpace(vm.SignCredentials.Name);
        vm.IsNameWarningMessageVisible = string.IsNullOrWhiteSpace(vm.SignCredentials.Name);
    }
    
    private void PasswordEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (BindingContext is not LoginViewModel vm) return;
        if (!vm.IsSoftCheck) return;

        // With an empty email, HasLoginWarnings is left as it was.
        if (!string.IsNullOrWhiteSpace(vm.Credentials.Email))
            vm.HasLoginWarnings = string.IsNullOrWhiteSpace(vm.Credentials.Password);
    }
}
