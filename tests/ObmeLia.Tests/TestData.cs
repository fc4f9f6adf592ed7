using DriveService;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using ObmeLia.API;
using ObmeLia.API.Requests;
using ObmeLia.Services;

namespace ObmeLia.Tests;

/// <summary>
/// A fresh data folder for the app (preferences, app data and the store of StorageManager), and the server
/// stand-in, started once on a free port of this machine and shared by every test.
/// </summary>
public static class TestData
{
    /// <summary>
    /// Lazy starts the server once, even when several threads ask at the same time. Port 0 lets the
    /// OS pick a free port, and the API URL is set before any app or ApiService reads it.
    /// </summary>
    static readonly Lazy<ServerHost> Server = new(() =>
    {
        // The Lazy factory cannot be async, so it blocks until the server is up.
        var host = ServerHost.StartAsync(0).GetAwaiter().GetResult();
        Environment.SetEnvironmentVariable("OBMELIA_API_URL", host.BaseUrl);
        return host;
    });

    public static ServerHost Backend => Server.Value;

    /// <summary>The page the started app shows.</summary>
    public static Page Shown => Shell.Current.CurrentPage;

    /// <summary>The view model of the page shown.</summary>
    public static T ViewModel<T>() => (T)Shown.BindingContext;

    /// <summary>Waits for what a page's async start (Init, OnAppearing) or a popup's handler fills in.</summary>
    public static async Task Until(Func<bool> done, int seconds = 30)
    {
        // The deadline is in UTC; once it passes, the assertion fails the test, and until then it
        // polls every 50 ms.
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            Xunit.Assert.True(DateTime.UtcNow < end, "the app did not get there in time");
            await Task.Delay(50);
        }
    }

    /// <summary>
    /// A new GUID folder per call, so no run or test sees another's data.
    /// </summary>
    public static string NewFolder() => UseFolder(Path.Combine(Path.GetTempPath(), "obmelia-tests", Guid.NewGuid().ToString("N")));

    static string UseFolder(string folder)
    {
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("OBMELIA_DATA_DIR", folder);
        // On Linux, .NET places the local application data folder under XDG_DATA_HOME, so paths
        // derived from it also land in the test folder.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        return folder;
    }

    /// <summary>Starts the app as the host does, on the given data folder (a fresh one when none is given).</summary>
    public static MauiApp StartApp(string folder = null)
    {
        // Reading Backend first makes sure the API URL variable is set before the app is created.
        _ = Backend;
        UseFolder(folder ?? NewFolder());
        // The app reads the folder from process-wide variables, which is why tests using it must
        // not run in parallel.
        var app = MauiProgram.CreateMauiApp();
        app.Start();
        return app;
    }

    /// <summary>A data folder where a signed-in user is remembered, with or without a complete profile.</summary>
    public static async Task<string> RememberedUserAsync(bool completeProfile)
    {
        var signedIn = new AppServices();
        await signedIn.SignInAsync();
        if (completeProfile)
            await signedIn.Api.UpdateUserAsync(new UpdateUserRequest { Name = "Test User", LegalType = "I", Country = "DE", City = "Berlin", Address = "Hauptstr. 1", Zip = "10115" });
        // Stored in the folder's preferences, so an app started on this folder skips login.
        signedIn.Settings.IsRememberMe = true;
        return signedIn.Folder;
    }

    /// <summary>The app's services over a fresh data folder, wired as the app's container wires them.</summary>
    public sealed class AppServices
    {
        public string Folder { get; }
        public SettingsService Settings { get; } = new();
        public StorageManager Storage { get; }
        public LogManager Log { get; }
        public ApiService Api { get; }
        public DataManager Data { get; }

        public AppServices()
        {
            // The server and the folder variables come first, so the services created below use
            // them.
            _ = Backend;
            Folder = NewFolder();
            Storage = new StorageManager();
            Log = new LogManager(Settings);
            Api = new ApiService(Settings, Log, Storage);
            Data = new DataManager(Api, Storage, Settings, Log);
        }

        /// <summary>Signs up a new user, activates it with the e-mailed code and logs in.</summary>
        public async Task<string> SignInAsync()
        {
            var email = $"user{Guid.NewGuid():N}@example.com";
            await Api.CreateUserAsync("Test User", email, "secret123");
            await Api.ActivateAccountAsync(Backend.LastCodeFor(email));
            // Throwing here fails the test at sign-in instead of at a later, less clear step.
            if (!(await Api.LoginAsync(email, "secret123")).IsSuccess)
                throw new InvalidOperationException("login failed");
            return email;
        }
    }
}
