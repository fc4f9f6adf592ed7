namespace ObmeLia.Core;

public static class AppBuilder
{
    /// <summary>Hands the app's container to <see cref="IoCProvider"/> when the app is built.</summary>
    public static MauiAppBuilder InitializeQuantumApp(MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IMauiInitializeService, ServicesInitializer>();
        return builder;
    }

    private sealed class ServicesInitializer : IMauiInitializeService
    {
        public void Initialize(IServiceProvider services) => IoCProvider.UseAppServices(services);
    }
}
