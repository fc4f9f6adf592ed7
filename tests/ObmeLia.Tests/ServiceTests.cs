/*
 * Calls ApiService and the data layer directly against the test backend, with no pages. It covers
 * sign-up and login tokens, calls with a missing or stale token, server error messages,
 * unreachable or failing service URLs, catalogue loading, the routine fallback to local storage,
 * and the countries and languages that ship with the app. The "app" collection keeps these tests
 * from running in parallel with the other test classes in it.
 */
using System.Net;
using System.Net.Sockets;
using ObmeLia.API;
using ObmeLia.Models;
using ObmeLia.Models.Settings;
using Xunit;

namespace ObmeLia.Tests;

[Collection("app")]
public class ServiceTests
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so each test gets its own AppServices: its
    /// own settings, storage and API.
    /// </summary>
    readonly TestData.AppServices _app = new();

    [Fact]
    public async Task SignUpActivateAndLogInStoreTheProfileAndToken()
    {
        var email = await _app.SignInAsync();

        Assert.StartsWith("Bearer ", _app.Settings.Token);
        Assert.Equal(email, _app.Settings.UserProfile.Email);
        Assert.True(_app.Settings.UserProfile.IsActive);
        Assert.True((await _app.Api.GetUserAsync()).IsSuccess);
    }

    [Fact]
    public async Task CallsWithNoTokenOrAStaleOneFail()
    {
        // No sign-in has happened, so there is no token and the call must fail.
        Assert.False((await _app.Api.GetUserBalanceAsync()).IsSuccess);

        await _app.SignInAsync();
        // A stale token must make calls fail too, with no data returned.
        _app.Settings.Token = "Bearer stale";

        var orders = await _app.Api.GetOrdersAsync();
        Assert.False(orders.IsSuccess);
        Assert.Null(orders.Data);
    }

    [Fact]
    public async Task AnErrorAnswerGivesTheServersMessage()
    {
        await _app.SignInAsync();
        // The first user registers drive-1. The second SignInAsync signs in as another user, who
        // then tries to register the same drive.
        Assert.True((await _app.Api.RegisterDeviceAsync("drive-1", "0.4.3")).IsSuccess);
        await _app.SignInAsync();

        var taken = await _app.Api.RegisterDeviceAsync("drive-1", "0.4.3");

        Assert.False(taken.IsSuccess);
        // The message must be the server's text from the error answer, passed on unchanged.
        Assert.Equal("The device is assigned to another user", taken.Message);
    }

    [Fact]
    public async Task ALoginToAServiceThatIsDownOrAnswersAnHttpErrorFails()
    {
        // Binding port 0 makes the system pick a free port. Stopping the listener leaves that port
        // closed, so a connection to it is refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        // Two failures: nothing listening at the address, and a real backend answering an unknown
        // path with an HTTP error.
        foreach (var url in new[] { $"http://127.0.0.1:{closedPort}/api", TestData.Backend.BaseUrl + "/missing" })
        {
            Environment.SetEnvironmentVariable("OBMELIA_API_URL", url);
            try
            {
                // ApiService is built after the variable is set, so each instance is built with
                // that loop's URL.
                var api = new ApiService(_app.Settings, _app.Log, _app.Storage);
                Assert.False((await api.LoginAsync("user@example.com", "secret123")).IsSuccess);
            }
            finally
            {
                // Restored in finally, so later tests reach the backend even when the assert
                // fails.
                Environment.SetEnvironmentVariable("OBMELIA_API_URL", TestData.Backend.BaseUrl);
            }
        }
    }

    [Fact]
    public async Task AWrongActivationCodeOrPasswordIsRefused()
    {
        // The Guid in "N" format makes the email unique, so the account can always be created.
        var email = $"user{Guid.NewGuid():N}@example.com";
        Assert.True((await _app.Api.CreateUserAsync("Test User", email, "secret123")).IsSuccess);
        Assert.False((await _app.Api.ActivateAccountAsync("000000x")).IsSuccess);
        Assert.False((await _app.Api.LoginAsync(email, "wrong-password")).IsSuccess);
    }

    [Fact]
    public async Task InitializeFillsTheCataloguesAndAllowedRoutinesMarkTheRoutines()
    {
        await _app.SignInAsync();
        await _app.Data.InitializeAsync();

        Assert.False(_app.Settings.IsInitializeAllDataFailed);
        Assert.NotEmpty(_app.Data.Brands.Brands);
        Assert.NotEmpty(_app.Data.PartNumbers.PartNumbers);
        Assert.NotEmpty(_app.Storage.GetAllPackages().SelectMany(p => p.StripePlans));

        var routines = (await _app.Data.GetAllRoutinesAsync()).Data;
        // The routines marked allowed must be exactly those in UserAllowedRoutines. Both lists are
        // sorted, so order does not matter.
        Assert.Equal(_app.Settings.UserAllowedRoutines.OrderBy(r => r), routines.Where(r => r.IsAllowed).Select(r => r.RoutineId).OrderBy(r => r));
        Assert.Contains(routines, r => !r.IsAllowed);

        var partModel = _app.Data.PartModels.PartModels.First();
        // The configuration names the catalogue part model and lists every routine.
        // GetPartModelByID must then return one RoutinesUI entry per routine, each with its UI
        // configurations.
        _app.Data.SetConfiguration(new ConfigurationModel
        {
            PartModels = new List<PartModel> { new() { Name = partModel.Name, Routines = routines.Select(r => r.RoutineId).ToList() } }
        });
        var byId = _app.Data.GetPartModelByID(partModel.Id);
        Assert.Equal(routines.Count, byId.RoutinesUI.Count);
        Assert.All(byId.RoutinesUI, r => Assert.NotNull(r.UIConfigurations));
    }

    [Fact]
    public async Task RoutinesFallBackToTheStoreWhenTheServerFails()
    {
        // One routine with a button control is saved to local storage, and a stale token then
        // makes the server call fail.
        _app.Storage.SaveAllRoutines(new List<RoutineModel>
        {
            new() { RoutineId = "stored", Name = "Stored", UIConfigurations = new() { new RoutineConfiguration { Id = "b", Type = "button", Settings = new ButtonSettings { Label = "Run" } } } }
        });
        _app.Settings.Token = "Bearer stale";

        var routines = await _app.Data.GetAllRoutinesAsync();

        // The call still reports success, returning the stored routine with its ButtonSettings
        // type intact.
        Assert.True(routines.IsSuccess);
        var routine = Assert.Single(routines.Data);
        Assert.IsType<ButtonSettings>(Assert.Single(routine.UIConfigurations).Settings);
    }

    [Fact]
    public async Task CountriesAndLanguagesShipWithTheApp()
    {
        Assert.Contains(await _app.Data.GetCountriesAsync(), c => c.Code == "DE");
        // Exactly one language must be marked selected.
        Assert.Single(await _app.Data.GetLanguagesAsync(), l => l.IsSelected);
    }
}
