namespace ObmeLia.Core;

/// <summary>
/// The app's service locator. It resolves from the app's one container (the built MauiApp's services), so a
/// service is the same instance whether a view model gets it injected or resolves it here.
/// </summary>
public static class IoCProvider
{
    private static IServiceProvider? _provider;
    private static IServiceProvider? _appServices;

    public static IServiceProvider ConfigureServices() => new AppServiceProvider();

    public static void BuildService(IServiceProvider provider) => _provider = provider;

    public static T Resolve<T>() where T : notnull => _provider!.GetRequiredService<T>();

    internal static void UseAppServices(IServiceProvider services) => _appServices = services;

    private sealed class AppServiceProvider : IServiceProvider
    {
        public object? GetService(Type serviceType) =>
            (_appServices ?? throw new InvalidOperationException("The app is not built yet")).GetService(serviceType);
    }
}
