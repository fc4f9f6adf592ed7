// Stand-in for Microsoft.Maui.LifecycleEvents: the Windows window events are recorded; no native window exists here.
namespace Microsoft.Maui.LifecycleEvents;

using Microsoft.Maui.Hosting;

public interface ILifecycleBuilder { }
public interface IWindowsLifecycleBuilder { }

sealed class LifecycleBuilder : ILifecycleBuilder, IWindowsLifecycleBuilder
{
    public readonly List<Delegate> Events = new();
}

public static class LifecycleExtensions
{
    public static MauiAppBuilder ConfigureLifecycleEvents(this MauiAppBuilder builder, Action<ILifecycleBuilder>? configureDelegate)
    {
        // The builder is dropped after this call, so OnWindowCreated delegates never run; MAUI
        // calls them as each window opens.
        configureDelegate?.Invoke(new LifecycleBuilder());
        return builder;
    }

    public static ILifecycleBuilder AddWindows(this ILifecycleBuilder builder, Action<IWindowsLifecycleBuilder> configureDelegate)
    {
        configureDelegate((LifecycleBuilder)builder);
        return builder;
    }

    public static IWindowsLifecycleBuilder OnWindowCreated(this IWindowsLifecycleBuilder builder, Action<Microsoft.UI.Xaml.Window> del)
    {
        ((LifecycleBuilder)builder).Events.Add(del);
        return builder;
    }
}
