// Stand-in for Essentials' Launcher, Browser and MainThread: the launch requests are recorded (nothing is
// opened), and the "main thread" runs the action on the calling thread.
namespace Microsoft.Maui.ApplicationModel;

public static class Launcher
{
    public static List<string> Opened { get; } = new();

    public static Task<bool> OpenAsync(string uri) => OpenAsync(new Uri(uri));

    public static Task<bool> OpenAsync(Uri uri)
    {
        lock (Opened) Opened.Add(uri.ToString());
        return Task.FromResult(true);
    }

    public static Task<bool> TryOpenAsync(string uri) => OpenAsync(uri);

    public static Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

public static class Browser
{
    public static Task<bool> OpenAsync(string uri) => Launcher.OpenAsync(uri);

    public static Task<bool> OpenAsync(Uri uri) => Launcher.OpenAsync(uri);
}

public static class MainThread
{
    public static void BeginInvokeOnMainThread(Action action) => action();

    public static Task InvokeOnMainThreadAsync(Action action)
    {
        action();
        return Task.CompletedTask;
    }

    public static Task InvokeOnMainThreadAsync(Func<Task> action) => action();

    public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> action) => action();
}
