// Stand-in for Mvvm.Nucleus.Maui: views and view models registered in DI, shell and global routes, view models told of every navigation.
namespace Mvvm.Nucleus.Maui;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

public interface IInitializable
{
    void Init(IDictionary<string, object> navigationParameters);
    void Refresh(IDictionary<string, object> navigationParameters);
}

public interface INavigatedAware
{
    void OnNavigatedTo(IDictionary<string, object> navigationParameters);
    void OnNavigatedFrom(IDictionary<string, object> navigationParameters);
    void OnNavigatingFrom(IDictionary<string, object> navigationParameters);
}

public interface IPageLifecycleAware
{
    void OnAppearing();
    void OnDisappearing();
    void OnFirstAppearing();
}

public interface IApplicationLifecycleAware
{
    void OnSleep();
    void OnResume();
}

public interface INavigationService
{
    Task NavigateAsync<TView>(IDictionary<string, object>? navigationParameters = null, bool isAnimated = true);
    Task NavigateToRouteAsync(string route, IDictionary<string, object>? navigationParameters = null, bool isAnimated = true);
    Task NavigateBackAsync(IDictionary<string, object>? navigationParameters = null, bool isAnimated = true);
}

public sealed class DependencyOptions
{
    internal readonly Dictionary<Type, Type> ViewModels = new();
    internal readonly Dictionary<Type, string> ShellRoutes = new();
    internal readonly IServiceCollection Services;
    internal DependencyOptions(IServiceCollection services) => Services = services;

    public void RegisterShellView<TView, TViewModel>(string absoluteRoute) where TView : Page where TViewModel : class
    {
        if (!absoluteRoute.StartsWith("//")) throw new ArgumentException("A shell route must be absolute (start with //).", nameof(absoluteRoute));
        Register<TView, TViewModel>();
        ShellRoutes[typeof(TView)] = absoluteRoute;
    }

    public void RegisterView<TView, TViewModel>() where TView : Page where TViewModel : class
    {
        Register<TView, TViewModel>();
        Shell.GlobalRoutes[typeof(TView).Name] = typeof(TView);
    }

    void Register<TView, TViewModel>() where TView : Page where TViewModel : class
    {
        Services.AddTransient<TView>();
        Services.AddTransient<TViewModel>();
        ViewModels[typeof(TView)] = typeof(TViewModel);
    }
}

public sealed class NucleusMvvmOptions
{
    internal Action<DependencyOptions>? Register;
    internal readonly List<Action<IServiceProvider>> Initialized = new(), AppStart = new();
    /// <summary>
    /// Of these settings only AddQueryParametersToDictionary is read in this stub; the animation,
    /// deconstruct and ignore-navigation settings have no effect here, while Nucleus applies them
    /// to its navigation.
    /// </summary>
    public bool AddQueryParametersToDictionary { get; set; }
    public bool AlwaysDisableNavigationAnimation { get; set; }
    public bool UseShellNavigationQueryParameters { get; set; }
    public bool UseDeconstructPageOnDestroy { get; set; }
    public bool UseDeconstructPopupOnDestroy { get; set; }
    public bool IgnoreNavigationWhenInProgress { get; set; }
    public int IgnoreNavigationWithinMilliseconds { get; set; }
    public void RegisterTypes(Action<DependencyOptions> registrations) => Register += registrations;
    public void OnInitialized(Action<IServiceProvider> action) => Initialized.Add(action);
    public void OnAppStart(Action<IServiceProvider> action) => AppStart.Add(action);
}

sealed class NavigationService(IServiceProvider services, DependencyOptions registry) : INavigationService
{
    static Shell Shell => Shell.Current ?? throw new InvalidOperationException("The app has no shell yet.");

    public Task NavigateAsync<TView>(IDictionary<string, object>? navigationParameters = null, bool isAnimated = true)
        => Shell.GoToAsync(registry.ShellRoutes.TryGetValue(typeof(TView), out var route) ? route : typeof(TView).Name, isAnimated, navigationParameters);

    public Task NavigateToRouteAsync(string route, IDictionary<string, object>? navigationParameters = null, bool isAnimated = true)
        => Shell.GoToAsync(route, isAnimated, navigationParameters);

    public Task NavigateBackAsync(IDictionary<string, object>? navigationParameters = null, bool isAnimated = true)
        => Shell.GoToAsync("..", isAnimated, navigationParameters);

    internal Page CreatePage(Type viewType)
    {
        var page = (Page)services.GetRequiredService(viewType);
        if (registry.ViewModels.TryGetValue(viewType, out var vmType) && !vmType.IsInstanceOfType(page.BindingContext))
            page.BindingContext = services.GetRequiredService(vmType);
        return page;
    }

    readonly HashSet<Page> _appeared = new();

    internal void OnNavigated(Shell.NavigationStep step, bool addSource)
    {
        var parameters = step.Parameters;
        if (addSource) parameters["ShellNavigationSource"] = step.Source.ToString();
        foreach (var gone in step.Removed.Append(step.From).Distinct())
        {
            if (gone == null || gone == step.To) continue;
            if (gone.BindingContext is INavigatedAware n) { n.OnNavigatingFrom(parameters); n.OnNavigatedFrom(parameters); }
            if (gone.BindingContext is IPageLifecycleAware l) l.OnDisappearing();
            if (step.Removed.Contains(gone)) _appeared.Remove(gone);
        }
        if (step.From == step.To && !step.IsNew) return;
        var vm = step.To.BindingContext;
        var first = _appeared.Add(step.To);
        if (vm is IInitializable i) { if (first) i.Init(parameters); else i.Refresh(parameters); }
        if (vm is INavigatedAware a) a.OnNavigatedTo(parameters);
        if (vm is IPageLifecycleAware p) { if (first) p.OnFirstAppearing(); p.OnAppearing(); }
    }
}

public static class NucleusMauiAppBuilderExtensions
{
    public static MauiAppBuilder UseNucleusMvvm<TApp, TShell>(this MauiAppBuilder builder, Action<NucleusMvvmOptions> options)
        where TApp : Application where TShell : Shell
    {
        var o = new NucleusMvvmOptions();
        options(o);
        var registry = new DependencyOptions(builder.Services);
        o.Register?.Invoke(registry);
        builder.Services.AddSingleton<TApp>();
        builder.Services.AddSingleton<Application>(sp => sp.GetRequiredService<TApp>());
        builder.Services.AddSingleton<TShell>();
        builder.Services.AddSingleton(registry);
        builder.Services.AddSingleton<NavigationService>(sp => new NavigationService(sp, registry));
        builder.Services.AddSingleton<INavigationService>(sp => sp.GetRequiredService<NavigationService>());
        builder.StartSteps.Add((mauiApp, app) =>
        {
            var sp = mauiApp.Services;
            foreach (var a in o.Initialized) a(sp);
            var nav = sp.GetRequiredService<NavigationService>();
            var shell = sp.GetRequiredService<TShell>();
            shell.PageFactory = nav.CreatePage;
            shell.NavigationStepTaken = step => nav.OnNavigated(step, o.AddQueryParametersToDictionary);
            app.MainPage = shell;
            shell.Handler = new Microsoft.Maui.ElementHandler(new Microsoft.Maui.MauiContext(sp));
            shell.ShowFirst();
        });
        builder.StartedSteps.Add((mauiApp, app) => { foreach (var a in o.AppStart) a(mauiApp.Services); });
        return builder;
    }
}
