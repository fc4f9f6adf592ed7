/*
 * Exercises account creation and login end to end through the started app's view models, with the
 * backend host from TestData answering the requests. The sign-up test fills the sign-up form and
 * is routed to the e-mail verification page. There it fails once with a wrong code, then activates
 * with the code the backend recorded for that address and returns to login. The login test
 * prepares a user with a complete profile in its own data folder, then checks a wrong password and
 * a right one with remember-me.
 */
using Microsoft.Maui.Controls;
using Mvvm.Nucleus.Maui;
using ObmeLia.API.Requests;
using ObmeLia.ViewModels;
using ObmeLia.Views;
using ObmeLia.Views.Drives;
using Xunit;
using static ObmeLia.Tests.TestData;

namespace ObmeLia.Tests;

[Collection("app")]
public class SignInTests
{

    [Fact]
    public async Task SignUpThenActivateWithTheEmailedCode()
    {
        using var app = TestData.StartApp();
        var login = ViewModel<LoginViewModel>();
        // A fresh Guid keeps the address unique on the backend host, which every test shares.
        var email = $"user{Guid.NewGuid():N}@example.com";

        await login.ShowSignUpCommand.ExecuteAsync(null);
        login.SignCredentials.Name = "Test User";
        login.SignCredentials.Email = email;
        login.SignCredentials.Password = login.SignCredentials.ConfirmPassword = "secret123";
        await login.SignUpCommand.ExecuteAsync(null);

        var verify = (VerifyEmailViewModel)Assert.IsType<VerifyEmailPage>(Shown).BindingContext;
        verify.ActivationCode = "000000";
        await verify.ActivateAccountCommand.ExecuteAsync(null);
        Assert.True(verify.IsActivationCodeWarningMessageVisible);

        // The app goes to the background and comes back: the page disappears and appears again.
        ((IPageLifecycleAware)verify).OnDisappearing();
        ((IPageLifecycleAware)verify).OnAppearing();
        verify.ActivationCode = TestData.Backend.LastCodeFor(email);
        await verify.ActivateAccountCommand.ExecuteAsync(null);
        Assert.Contains(TestData.Backend.Store.Users, u => u.Email == email && u.IsActive);
        verify.PopupHelper.OnPrimaryButtonClicked();
        // Closing the success popup leads back to login, and Until polls because that navigation
        // completes asynchronously.
        await Until(() => Shown is LoginPage);
    }

    [Fact]
    public async Task LogInWithRememberMeLandsOnTheDrivesTab()
    {
        var user = new TestData.AppServices();
        var email = await user.SignInAsync();
        await user.Api.UpdateUserAsync(new UpdateUserRequest { Name = "Test User", LegalType = "I", Country = "DE", City = "Berlin", Address = "Hauptstr. 1", Zip = "10115" });
        // With the token cleared, the app started on this folder shows login instead of resuming
        // the session.
        user.Settings.Token = string.Empty;

        using var app = TestData.StartApp(user.Folder);
        var login = (LoginViewModel)Assert.IsType<LoginPage>(Shown).BindingContext;
        login.Credentials.Email = email;
        login.Credentials.Password = "wrong-password";
        await login.LoginCommand.ExecuteAsync(null);
        Assert.IsType<LoginPage>(Shown);

        login.Credentials.Password = "secret123";
        login.IsRememberMe = true;
        await login.LoginCommand.ExecuteAsync(null);

        Assert.IsType<DrivesPage>(Shown);
        Assert.True(user.Settings.IsRememberMe);
    }
}
