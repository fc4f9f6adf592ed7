// Stand-in for the host platform (what Windows or Android does for the app): starts the REST service stand-in,
// points the app's settings at it and at a data folder (the first argument, else a new one), builds the app with
// MauiProgram.CreateMauiApp(), starts it as a platform would, then prints the page that is shown.
using DriveService;
using Microsoft.Maui.Controls;
using ObmeLia;

var data = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "obmelia-host", Guid.NewGuid().ToString("N"));
Directory.CreateDirectory(data);
Environment.SetEnvironmentVariable("OBMELIA_DATA_DIR", data);
Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);

await using var server = await ServerHost.StartAsync(0);
Environment.SetEnvironmentVariable("OBMELIA_API_URL", server.BaseUrl);

using var app = MauiProgram.CreateMauiApp();
app.Start();

Console.WriteLine($"data folder: {data}");
Console.WriteLine($"shown: {Shell.Current?.CurrentPage?.GetType().Name} ({Shell.Current?.CurrentState?.Location})");
