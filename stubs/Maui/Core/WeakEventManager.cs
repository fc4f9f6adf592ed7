// Stand-in for Microsoft.Maui.WeakEventManager: handlers kept by event name and raised in order.
namespace Microsoft.Maui;

using System.Runtime.CompilerServices;

public class WeakEventManager
{
    /// <summary>
    /// Handlers are held by strong references here, so subscribers stay alive; MAUI's manager keeps
    /// only weak references to handler targets.
    /// </summary>
    readonly Dictionary<string, List<Delegate>> _handlers = new();

    public void AddEventHandler(Delegate? handler, [CallerMemberName] string eventName = "")
    {
        if (handler == null) return;
        lock (_handlers)
        {
            if (!_handlers.TryGetValue(eventName, out var list)) _handlers[eventName] = list = new();
            list.Add(handler);
        }
    }

    public void RemoveEventHandler(Delegate? handler, [CallerMemberName] string eventName = "")
    {
        if (handler == null) return;
        lock (_handlers) if (_handlers.TryGetValue(eventName, out var list)) list.Remove(handler);
    }

    public void HandleEvent(object? sender, object? args, string eventName)
    {
        Delegate[] copy;
        lock (_handlers) copy = _handlers.TryGetValue(eventName, out var list) ? list.ToArray() : [];
        foreach (var h in copy)
            if (h is EventHandler eh) eh(sender, args as EventArgs ?? EventArgs.Empty);
            else h.DynamicInvoke(sender, args);
    }
}
