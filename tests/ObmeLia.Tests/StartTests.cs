/*
 * Checks where the app lands on start-up and how its pages are built. A fresh data folder shows
 * login. A folder prepared by TestData.RememberedUserAsync lands on the drives tab or on the
 * profile welcome page, depending on whether the profile was completed. Tab switching must keep
 * each tab's own pushed page. Every page type deriving from BaseContentPage must resolve from the
 * container together with its view model.
 */
using Microsoft.Maui.Controls;
using Microsoft.Extensions.DependencyInjection;
using ObmeLia.Enums;
using ObmeLia.ViewModels.Account;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views;
using ObmeLia.Views.Account;
using ObmeLia.Views.Base;
using ObmeLia.Views.Drives;
using ObmeLia.Views.Shop;
using Xunit;
using static ObmeLia.Tests.TestData;

namespace ObmeLia.Tests;

[Collection("app")]
public class StartTests
{

    [Fact]
    public void AFreshDataFolderShowsLogin()
    {
        using var app = TestData.StartApp();
        Assert.IsType<LoginPage>(Shown);
    }

    [Fact]
    public async Task ARememberedUserWithACompleteProfileLandsOnTheDrivesTab()
    {
        using var app = TestData.StartApp(await TestData.RememberedUserAsync(completeProfile: true));
        Assert.IsType<DrivesPage>(Shown);
        // The shell route pins which location start-up navigated to, not just the page type.
        Assert.Equal("//Tabs/Drives", Shell.Current.CurrentState.Location.ToString());
    }

    [Fact]
    public async Task ARememberedUserWithoutACompleteProfileLandsOnProfileWelcome()
    {
        using var app = TestData.StartApp(await TestData.RememberedUserAsync(completeProfile: false));
        Assert.IsType<ProfileWelcomePage>(Shown);
    }

    [Fact]
    public async Task EachTabKeepsThePageItWasOn()
    {
        using var app = TestData.StartApp(await TestData.RememberedUserAsync(completeProfile: true));

        await ViewModel<BaseViewModel>().SwitchTab(TabItemEnum.Account);
        Assert.IsType<AccountPage>(Shown);
        await ViewModel<AccountViewModel>().OpenPersonalCommand.ExecuteAsync(null);
        Assert.IsType<PersonalPage>(Shown);

        await ViewModel<BaseViewModel>().SwitchTab(TabItemEnum.Shop);
        Assert.IsType<ShopPage>(Shown);
        // Coming back to Account must show PersonalPage again, so the tab kept its pushed page
        // rather than resetting to AccountPage.
        await ViewModel<BaseViewModel>().SwitchTab(TabItemEnum.Account);

        Assert.IsType<PersonalPage>(Shown);
    }

    [Fact]
    public async Task EveryPageIsCreatedAsNavigationCreatesIt()
    {
        using var app = TestData.StartApp(await TestData.RememberedUserAsync(completeProfile: true));
        var types = typeof(MauiProgram).Assembly.GetTypes();
        var pages = types.Where(t => t.IsSubclassOf(typeof(BaseContentPage))).ToList();

        // Pins the number of page types, so adding or removing a page fails here until the count
        // is updated.
        Assert.Equal(27, pages.Count);
        foreach (var type in pages)
        {
            var page = (Page)app.Services.GetRequiredService(type);
            // Pairs each page with its view model by name, for example DrivesPage with
            // DrivesViewModel; Single throws when no type or several types carry that name.
            var viewModel = app.Services.GetRequiredService(types.Single(t => t.Name == type.Name.Replace("Page", "ViewModel")));
            page.BindingContext = viewModel;
        }
    }
}
