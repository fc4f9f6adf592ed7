// Stand-in for Microsoft.Maui.Hosting: MauiAppBuilder over a real service collection, and MauiApp with its provider and a start as a platform makes it.
namespace Microsoft.Maui.Hosting;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

public interface IFontCollection
{
    IFontCollection AddFont(string filename, string? alias = null);
}

public interface IMauiInitializeService
{
    void Initialize(IServiceProvider services);
}

public interface IMauiHandlersCollection : IList<ServiceDescriptor> { }

sealed class FontCollection : List<(string File, string? Alias)>, IFontCollection
{
    /// <summary>
    /// Only records the pair; MAUI registers the embedded font file so its alias can be used in the
    /// UI.
    /// </summary>
    public IFontCollection AddFont(string filename, string? alias = null) { Add((filename, alias)); return this; }
}

sealed class HandlersCollection : List<ServiceDescriptor>, IMauiHandlersCollection { }

public sealed class MauiAppBuilder
{
    internal MauiAppBuilder() { }
    public IServiceCollection Services { get; } = new ServiceCollection();
    internal readonly List<Action<MauiApp, Application>> StartSteps = new(), StartedSteps = new();
    readonly FontCollection _fonts = new();
    readonly HandlersCollection _handlers = new();

    public MauiAppBuilder ConfigureFonts(Action<IFontCollection>? configureDelegate) { configureDelegate?.Invoke(_fonts); return this; }
    /// <summary>
    /// Registrations made here are kept but never used to create handlers, unlike MAUI.
    /// </summary>
    public MauiAppBuilder ConfigureMauiHandlers(Action<IMauiHandlersCollection>? configureDelegate) { configureDelegate?.Invoke(_handlers); return this; }

    public MauiApp Build()
    {
        Services.AddSingleton<IFontCollection>(_fonts);
        return new MauiApp(Services.BuildServiceProvider(), StartSteps, StartedSteps);
    }
}

public sealed class MauiApp : IDisposable
{
    readonly List<Action<MauiApp, Application>> _start, _started;
    internal MauiApp(ServiceProvider services, List<Action<MauiApp, Application>> start, List<Action<MauiApp, Application>> started)
    {
        Services = services; _start = start; _started = started;
        foreach (var service in services.GetServices<IMauiInitializeService>()) service.Initialize(services);
    }
    public IServiceProvider Services { get; }
    public static MauiAppBuilder CreateBuilder() => new();

    // What a platform does at launch: makes the Application, lets the libraries open its window, then starts it.
    public Application Start()
    {
        var app = Services.GetRequiredService<Application>();
        foreach (var step in _start) step(this, app);
        if (app.MainPage != null) app.MainPage.Handler = new ElementHandler(new MauiContext(Services));
        app.SendStart();
        foreach (var step in _started) step(this, app);
        return app;
    }

    public void Dispose() => (Services as IDisposable)?.Dispose();
}
