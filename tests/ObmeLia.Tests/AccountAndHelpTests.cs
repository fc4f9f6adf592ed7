/*
 * Runs the app's account, password, language, drive-unassign, logout, feedback and log-sharing
 * flows end to end through their view models, then checks both what the view models show and what
 * the Store of the server holds afterwards. Most tests begin with OnTabAsync, which signs a user
 * in, fills in a complete profile on the server, lets a callback change that user's Store record,
 * logs in again, marks the user remembered and starts the app on one tab. The other tests start
 * the app without a remembered user and go through the login page. Asynchronous work is awaited
 * with Until on a condition, not with fixed delays. SelectALanguage puts the culture back to
 * English at its end, because later tests compare English text.
 */
using DriveService;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
using Mvvm.Nucleus.Maui;
using ObmeLia.Enums;
using ObmeLia.Interfaces;
using ObmeLia.ViewModels;
using ObmeLia.ViewModels.Account;
using ObmeLia.ViewModels.Base;
using ObmeLia.ViewModels.Help;
using ObmeLia.Views;
using ObmeLia.Views.Account;
using ObmeLia.Views.Drives;
using LocalizationResourceManager.Maui;
using ObmeLia.ViewModels.Drives;
using Xunit;
using static ObmeLia.Tests.TestData;

namespace ObmeLia.Tests;

/// <summary>
/// xUnit does not run tests of the same collection in parallel. Sharing "app" with DeviceTests
/// keeps these tests from overlapping on static state that they read, such as Launcher.Opened,
/// FilePicker.Picked and Share.LastRequest.
/// </summary>
[Collection("app")]
public class AccountAndHelpTests
{


    /// <summary>A remembered user with a complete profile (prepared on the server first), the app started and a tab opened as the tab bar does.</summary>
    static async Task<(MauiApp App, T ViewModel, User User)> OnTabAsync<T>(TabItemEnum tab, Func<TestData.AppServices, User, Task> prepare = null)
    {
        var signedIn = new TestData.AppServices();
        var email = await signedIn.SignInAsync();
        // These are the fields that Store.IsReadyToPay requires (name, country, city, address,
        // zip). LegalType "I" makes Store.VatStatus null, so the VAT rate is the catalogue's rate
        // for DE.
        await signedIn.Api.UpdateUserAsync(new() { Name = "Test User", LegalType = "I", Country = "DE", City = "Berlin", Address = "Hauptstr. 1", Zip = "10115" });
        var user = TestData.Backend.Store.UserByEmail(email);
        // The callback runs after the profile update and before the second login. Whatever it adds
        // to the Store's User (balance, orders, subscriptions, a registered device) is therefore
        // in place when the app first loads the account.
        if (prepare != null) await prepare(signedIn, user);
        await signedIn.Api.LoginAsync(email, "secret123");
        // Setting IsRememberMe on the settings whose folder is handed to StartApp next is what
        // makes this a remembered user. Tests that skip this step, such as
        // CompleteTheProfileThenLandOnTheDrivesTab, find the LoginViewModel first.
        signedIn.Settings.IsRememberMe = true;
        var app = TestData.StartApp(signedIn.Folder);
        await ViewModel<BaseViewModel>().SwitchTab(tab);
        // The caller owns the returned MauiApp and disposes it with using. The returned User is
        // the Store's own object, so server-side changes can be read on it directly.
        return (app, ViewModel<T>(), user);
    }

    /// <summary>Another tab and back, as a user may do in the middle of a task: the tab keeps its page.</summary>
    static async Task AwayAndBackAsync(TabItemEnum tab)
    {
        // Help is the tab used for "away". Passing Help as the tab would leave both switches on
        // the same tab.
        await ViewModel<BaseViewModel>().SwitchTab(TabItemEnum.Help);
        await ViewModel<BaseViewModel>().SwitchTab(tab);
    }

    [Fact]
    public async Task TheAccountOverviewShowsTheUserBalanceAndCounts()
    {
        var (app, account, user) = await OnTabAsync<AccountViewModel>(TabItemEnum.Account, (_, user) =>
        {
            user.Balance = 42;
            user.Orders.Add(new Order { Id = "o1", Number = "10001", Items = [], Currency = "EUR", InvoiceUrl = "", ShippingAddress = new("DE", "Berlin", "Hauptstr. 1", null, "10115") });
            // Both subscriptions use the first catalogue package, so the active one also adds that
            // package's routines to Store.AllowedRoutines for this user.
            var package = TestData.Backend.Store.Catalogue.RoutinePackages[0].Id;
            // s1 is paid and not set to cancel, so Subscription.StatusAt gives 2 (Active) at any
            // time. s2 is paid with CancelAtPeriodEnd set and CurrentPeriodEnd left at 0, so
            // StatusAt(now) gives 4 (Expired) for any now of 0 or more. This is why the expected
            // count below is "1", not "2".
            user.Subscriptions.Add(new Subscription { Id = "s1", PackageId = package, PlanId = "p1", Currency = "EUR", Paid = true, CurrentPeriodEnd = long.MaxValue });
            user.Subscriptions.Add(new Subscription { Id = "s2", PackageId = package, PlanId = "p1", Currency = "EUR", Paid = true, CancelAtPeriodEnd = true });
            return Task.CompletedTask;
        });
        using var _ = app;

        // The asserts wait until OnTabAsync's seeded data appears as a non-null OrdersCount;
        // reading any earlier would race the account load.
        await Until(() => account.OrdersCount != null);
        Assert.Equal(("Test User", user.Email), (account.UserName, account.Email));
        Assert.Equal(42, account.Balance);
        Assert.Equal("1", account.OrdersCount);
        Assert.Equal("1", account.SubscriptionsCount);
    }

    [Fact]
    public async Task PersonalDataIsSavedOnTheServer()
    {
        var (app, account, user) = await OnTabAsync<AccountViewModel>(TabItemEnum.Account);
        using var _ = app;

        await account.OpenPersonalCommand.ExecuteAsync(null);
        var personal = (PersonalViewModel)Assert.IsType<PersonalPage>(Shown).BindingContext;
        await Until(() => personal.Address != null);
        // The switch away and back comes before the edit, so the edit goes to the personal
        // instance taken earlier. The save below only lands on the server if the tab kept that
        // same page and view model.
        await AwayAndBackAsync(TabItemEnum.Account);
        personal.Address.City = "Hamburg";
        await personal.SaveCommand.ExecuteAsync(null);
        // Saving shows a popup. Pressing its primary button is followed by the wait for
        // AccountPage.
        personal.PopupHelper.OnPrimaryButtonClicked();

        await Until(() => Shown is AccountPage);
        // user is the Store's record, so the saved city is visible on it without another request.
        Assert.Equal("Hamburg", user.City);
    }

    [Fact]
    public async Task PersonalDataCannotBeLeftWithAnEmptyCity()
    {
        var (app, account, _) = await OnTabAsync<AccountViewModel>(TabItemEnum.Account);
        using var __ = app;

        await account.OpenPersonalCommand.ExecuteAsync(null);
        var personal = ViewModel<PersonalViewModel>();
        await Until(() => personal.Address != null);
        personal.Address.City = "";
        // Back is gated on a complete address, not only Save: with City empty the PersonalPage
        // stays shown, and once City is filled again Back returns to AccountPage.
        await personal.BackCommand.ExecuteAsync(null);
        Assert.IsType<PersonalPage>(Shown);

        personal.Address.City = "Berlin";
        await personal.BackCommand.ExecuteAsync(null);
        Assert.IsType<AccountPage>(Shown);
    }

    [Fact]
    public async Task ChangePasswordWithTheEmailedCode()
    {
        var (app, account, user) = await OnTabAsync<AccountViewModel>(TabItemEnum.Account);
        using var _ = app;
        // This code is taken before the page opens, so the wait below can tell when the
        // change-password flow has made a new code for this e-mail.
        var activationCode = TestData.Backend.LastCodeFor(user.Email);

        await account.ChangePassCommand.ExecuteAsync(null);
        var edit = (EditPasswordViewModel)Assert.IsType<EditPasswordPage>(Shown).BindingContext;
        await AwayAndBackAsync(TabItemEnum.Account);
        await Until(() => TestData.Backend.LastCodeFor(user.Email) != activationCode);
        // This code is expected not to match, so the request shows the code warning and stays on
        // the code step.
        edit.ActivationCode = "000000";
        await edit.RequestChangePasswordCommand.ExecuteAsync(null);
        Assert.True(edit.IsActivationCodeWarningMessageVisible);
        // Store.UseCode removes a code only when it matches, so the failed attempt above leaves
        // the newest code usable here.
        edit.ActivationCode = TestData.Backend.LastCodeFor(user.Email);
        await edit.RequestChangePasswordCommand.ExecuteAsync(null);
        Assert.Equal(EditPassState.ChangePassword, edit.DataState);
        edit.Password = edit.ConfirmPassword = "newsecret1";
        await edit.ChangePasswordCommand.ExecuteAsync(null);
        edit.PopupHelper.OnPrimaryButtonClicked();

        await Until(() => Shown is AccountPage);
        // A separate AppServices logs in with the new password. Success therefore shows that the
        // server holds the new password, not just the app's own state.
        Assert.True((await new TestData.AppServices().Api.LoginAsync(user.Email, "newsecret1")).IsSuccess);
    }

    [Fact]
    public async Task SelectALanguage()
    {
        var (app, account, _) = await OnTabAsync<AccountViewModel>(TabItemEnum.Account);
        // The data folder is read while the first app is running. A second app is started on the
        // same folder after the first is disposed, to check that the language choice was stored.
        var folder = Environment.GetEnvironmentVariable("OBMELIA_DATA_DIR");
        using (app)
        {
            await account.OpenLanguageCommand.ExecuteAsync(null);
            var language = (LanguageViewModel)Assert.IsType<LanguagePage>(Shown).BindingContext;
            await Until(() => language.Languages != null);
            await language.SelectLanguageCommand.ExecuteAsync(language.Languages.Single(l => l.LanguageCode == "nb-NO"));

            Assert.True(language.SelectedLanguage.IsSelected);
            Assert.Equal("Norwegian", app.Services.GetRequiredService<ISettingsService>().LanguageEnglishName);
            await account.OpenPersonalCommand.ExecuteAsync(null);
            // The first legal-type option showing Norwegian text shows that the culture change
            // reaches pages opened after it.
            Assert.Equal("Privatperson", ViewModel<PersonalViewModel>().Options[0].Text);
        }

        // A second app on the same folder, started after the first was disposed. Norwegian text
        // here means the choice was saved and restored at start-up.
        using var again = TestData.StartApp(folder);
        await ViewModel<BaseViewModel>().SwitchTab(TabItemEnum.Account);
        await ViewModel<AccountViewModel>().OpenPersonalCommand.ExecuteAsync(null);
        Assert.Equal("Privatperson", ViewModel<PersonalViewModel>().Options[0].Text);
        again.Services.GetRequiredService<ILocalizationResourceManager>().CurrentCulture = new("en"); // for the tests that follow
    }

    [Fact]
    public async Task ContactTermsAndDeleteAccountOpenTheirPages()
    {
        var (app, account, _) = await OnTabAsync<AccountViewModel>(TabItemEnum.Account);
        using var __ = app;

        await account.OpenContactUsCommand.ExecuteAsync(null);
        await account.OpenPrivacyPolicyCommand.ExecuteAsync(null);
        await account.DeleteAccountCommand.ExecuteAsync(null);

        // TakeLast(3) ignores URIs opened earlier in the run. The order of the expected URIs must
        // follow the order of the three commands above.
        Assert.Equal(new[] { Constants.Constants.ContactUsURL, Constants.Constants.TermsAndConditionsURL, Constants.Constants.DeleteAccountURL },
            Launcher.Opened.TakeLast(3));
    }

    [Fact]
    public async Task UnassignTheRegisteredDrive()
    {
        var (app, account, user) = await OnTabAsync<AccountViewModel>(TabItemEnum.Account,
            (signedIn, _) => signedIn.Api.RegisterDeviceAsync("drive-" + Guid.NewGuid().ToString("N"), "1.0"));
        using var _ = app;

        await Until(() => account.UnassignedString != null);
        Assert.True(account.AnyDevices);
        await account.UnassignDeviceCommand.ExecuteAsync(null);
        // Unassigning asks for confirmation, and this press confirms it.
        account.UnassignNegPopupHelper.OnPrimaryButtonClicked();

        await Until(() => !account.AnyDevices);
        // user.Devices is the Store's list, so an empty list shows the server removed the device.
        Assert.Empty(user.Devices);
        await account.SwitchTab(TabItemEnum.Drives);
        // Going to Drives and back makes the account page load again. The disabled button and its
        // short text then reflect the state after the unassign, not the page as it was before.
        await ViewModel<BaseViewModel>().SwitchTab(TabItemEnum.Account);
        await Until(() => account.IsUnassignDeviceDisabled);
        Assert.NotEmpty(account.UnassignedShortString);
    }

    [Fact]
    public async Task LogOutGoesBackToLoginAndForgetsTheUser()
    {
        var (app, account, _) = await OnTabAsync<AccountViewModel>(TabItemEnum.Account);
        using var __ = app;

        await account.LogoutCommand.ExecuteAsync(null);
        account.LogOutNegPopupHelper.OnPrimaryButtonClicked();

        await Until(() => Shown is LoginPage);
        var settings = app.Services.GetRequiredService<ISettingsService>();
        Assert.False(settings.IsRememberMe);
        // Assert.Empty fails on a null string, so logging out must set Token to an empty string,
        // not to null.
        Assert.Empty(settings.Token);
    }

    [Fact]
    public async Task CompleteTheProfileThenLandOnTheDrivesTab()
    {
        var user = new TestData.AppServices();
        // Unlike OnTabAsync, no profile is filled in and the user is not remembered. The app
        // starts on login, and logging in leads to ProfileWelcomePage.
        var email = await user.SignInAsync();
        using var app = TestData.StartApp(user.Folder);
        var login = ViewModel<LoginViewModel>();
        (login.Credentials.Email, login.Credentials.Password) = (email, "secret123");
        await login.LoginCommand.ExecuteAsync(null);
        var welcome = (ProfileWelcomeViewModel)Assert.IsType<ProfileWelcomePage>(Shown).BindingContext;
        await Until(() => welcome.Address != null);
        // The password typed at login must not end up in the preferences file, although login
        // writes settings there.
        Assert.DoesNotContain("secret123", File.ReadAllText(Path.Combine(FileSystem.AppDataDirectory, "preferences.json")));
        // The app goes to the background and comes back: the page disappears and appears again.
        ((IPageLifecycleAware)welcome).OnDisappearing();
        ((IPageLifecycleAware)welcome).OnAppearing();

        welcome.SelectedCountry = welcome.Countries.Single(c => c.Code == "DE");
        (welcome.Address.City, welcome.Address.AddressLine1, welcome.Address.ZipCode) = ("Berlin", "Hauptstr. 1", "10115");
        await welcome.SaveContinueCommand.ExecuteAsync(null);
        welcome.PopupHelper.OnPrimaryButtonClicked();

        await Until(() => Shown is DrivesPage);
        Assert.True(Store.IsReadyToPay(TestData.Backend.Store.UserByEmail(welcome.UserProfile.Email)));

        await ViewModel<BaseViewModel>().SwitchTab(TabItemEnum.Account);
        var account = ViewModel<AccountViewModel>();
        await account.LogoutCommand.ExecuteAsync(null);
        account.LogOutNegPopupHelper.OnPrimaryButtonClicked();
        await Until(() => Shown is LoginPage);
        // Login is the same LoginViewModel instance that was taken at start-up. After logout it
        // must be back in its "Login" state, not on a later step.
        Assert.Equal("Login", login.DataState);
    }

    [Fact]
    public async Task LogOutFromProfileWelcomeShowsTheLoginForm()
    {
        var user = new TestData.AppServices();
        var email = await user.SignInAsync();
        using var app = TestData.StartApp(user.Folder);
        var login = ViewModel<LoginViewModel>();
        (login.Credentials.Email, login.Credentials.Password, login.IsRememberMe) = (email, "secret123", true);
        await login.LoginCommand.ExecuteAsync(null);
        var welcome = (ProfileWelcomeViewModel)Assert.IsType<ProfileWelcomePage>(Shown).BindingContext;

        await welcome.LogoutCommand.ExecuteAsync(null);
        welcome.LogOutNegPopupHelper.OnPrimaryButtonClicked();

        await Until(() => Shown is LoginPage);
        Assert.Equal("Login", login.DataState);
    }

    [Fact]
    public async Task ForgotPasswordSetsANewOneWithTheEmailedCode()
    {
        var email = await new TestData.AppServices().SignInAsync();
        // No folder is passed, so the app does not start with this user's settings. The flow needs
        // only the e-mail of an existing account.
        using var app = TestData.StartApp();

        await ViewModel<LoginViewModel>().ForgotPasswordCommand.ExecuteAsync(null);
        var reset = (ResetPasswordViewModel)Assert.IsType<ResetPasswordPage>(Shown).BindingContext;
        reset.Email = email;
        await reset.SendCodeCommand.ExecuteAsync(null);
        var verify = (VerifyEmailViewModel)Assert.IsType<VerifyEmailPage>(Shown).BindingContext;
        await verify.CreateNewPassCommand.ExecuteAsync(null); // no code entered yet
        Assert.True(verify.IsActivationCodeWarningMessageVisible);
        // SendCode has just made a new code for this e-mail, so the last code made is the one to
        // enter.
        verify.ActivationCode = TestData.Backend.LastCodeFor(email);
        await verify.CreateNewPassCommand.ExecuteAsync(null);

        // Once the code is accepted, VerifyEmailPage is left and the same ResetPasswordViewModel
        // is on screen again, now at its password step.
        Assert.Same(reset, Shown.BindingContext);
        Assert.Equal(ForgotState.ChangePassword, reset.DataState);
        reset.Password = reset.ConfirmPassword = "newsecret1";
        await reset.ChangePasswordCommand.ExecuteAsync(null);
        reset.PopupHelper.OnPrimaryButtonClicked();

        await Until(() => Shown is LoginPage);
        Assert.True((await new TestData.AppServices().Api.LoginAsync(email, "newsecret1")).IsSuccess);
    }

    [Fact]
    public async Task SendFeedbackWithAttachedScreenshots()
    {
        var (app, help, user) = await OnTabAsync<HelpViewModel>(TabItemEnum.Help);
        using var _ = app;
        // Two files of 4 bytes and one of 2,000,000 bytes. The stored feedback is expected to
        // count 2 screenshots, and IsAttachValid turns false after attaching, so the large file is
        // flagged and not sent.
        var shots = new[] { 4, 4, 2_000_000 }.Select(size =>
        {
            var path = Path.Combine(Path.GetTempPath(), $"shot-{Guid.NewGuid():N}.png");
            File.WriteAllBytes(path, new byte[size]);
            return path;
        }).ToList();

        FilePicker.Picked.AddRange(shots);
        await help.AttachFilesCommand.ExecuteAsync(null);
        Assert.False(help.IsAttachValid);
        help.FeedbackModel.ShortTitle = "Cannot connect";
        help.FeedbackModel.Feedback = "The drive is not found.";
        await help.SendFeedbackCommand.ExecuteAsync(null);

        Assert.Contains(TestData.Backend.Store.Feedback, f => f.UserId == user.Id && f.Title == "Cannot connect" && f.Screenshots == 2);
        help.PosPopupHelper.OnPrimaryButtonClicked();
        // Closing the success popup clears the attached files.
        Assert.Empty(help.FeedbackModel.Files);
    }

    [Fact]
    public async Task ShareTheLog()
    {
        var (app, _, _) = await OnTabAsync<HelpViewModel>(TabItemEnum.Help);
        using var __ = app;

        await ViewModel<BaseViewModel>().SwitchTab(TabItemEnum.Drives);
        await ViewModel<DrivesViewModel>().SendLogCommand.ExecuteAsync(null);

        // The app was opened on the Help tab and the log is sent from Drives. The shared file must
        // still hold "Help Page", so the log covers earlier pages too.
        Assert.Contains("Help Page", File.ReadAllText(Share.LastRequest!.File!.FullPath));
    }
}
