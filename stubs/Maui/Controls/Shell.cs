// Stand-in for Microsoft.Maui.Controls.Shell: routes, one page stack per tab, GoToAsync with Navigating/Navigated and the page lifecycle.
namespace Microsoft.Maui.Controls;

using System.Windows.Input;

public enum ShellNavigationSource { Unknown, Push, Pop, PopToRoot, Insert, Remove, ShellItemChanged, ShellSectionChanged, ShellContentChanged }
public enum FlyoutBehavior { Disabled, Flyout, Locked }

public sealed class ShellNavigationState
{
    public ShellNavigationState(string location) => Location = new Uri(location, UriKind.RelativeOrAbsolute);
    public Uri Location { get; }
    public static implicit operator ShellNavigationState(string location) => new(location);
}

public class ShellNavigatingEventArgs : EventArgs
{
    public ShellNavigatingEventArgs(ShellNavigationState? current, ShellNavigationState target, ShellNavigationSource source, bool canCancel)
    { Current = current; Target = target; Source = source; CanCancel = canCancel; }
    public ShellNavigationState? Current { get; }
    public ShellNavigationState Target { get; }
    public ShellNavigationSource Source { get; }
    public bool CanCancel { get; }
    public bool Cancelled { get; private set; }
    public void Cancel() { if (CanCancel) Cancelled = true; }
}

public class ShellNavigatedEventArgs : EventArgs
{
    public ShellNavigatedEventArgs(ShellNavigationState? previous, ShellNavigationState current, ShellNavigationSource source)
    { Previous = previous; Current = current; Source = source; }
    public ShellNavigationState? Previous { get; }
    public ShellNavigationState Current { get; }
    public ShellNavigationSource Source { get; }
}

public class BackButtonBehavior : BindableObject
{
    /// <summary>
    /// Plain properties here, so a Binding on them never takes effect, unlike MAUI, where
    /// IsVisible, IsEnabled and Command are bindable properties.
    /// </summary>
    public bool IsVisible { get; set; } = true;
    public bool IsEnabled { get; set; } = true;
    public ICommand? Command { get; set; }
}

public abstract class BaseShellItem : Element
{
    public string? Route { get; set; }
    public string? Title { get; set; }
}

[ContentProperty(nameof(Content))]
public class ShellContent : BaseShellItem
{
    public DataTemplate? ContentTemplate { get; set; }
    public object? Content { get; set; }
    /// <summary>
    /// Pages are stacked per content here, unlike MAUI, which keeps the navigation stack on the
    /// ShellSection that holds the contents.
    /// </summary>
    internal readonly List<(string Route, Page Page)> Stack = new();
}

[ContentProperty(nameof(Items))]
public class ShellSection : BaseShellItem
{
    IList<ShellContent>? _items;
    public IList<ShellContent> Items => _items ??= new ElementList<ShellContent>(this);
    public static implicit operator ShellSection(ShellContent content) { var s = new ShellSection(); s.Items.Add(content); return s; }
}

public class Tab : ShellSection { }

[ContentProperty(nameof(Items))]
public class ShellItem : BaseShellItem
{
    IList<ShellSection>? _items;
    public IList<ShellSection> Items => _items ??= new ElementList<ShellSection>(this);
    public static implicit operator ShellItem(ShellContent content) { var i = new ShellItem(); i.Items.Add(content); return i; }
    public static implicit operator ShellItem(ShellSection section) { var i = new ShellItem(); i.Items.Add(section); return i; }
}

public class TabBar : ShellItem { }
public class FlyoutItem : ShellItem { }

[ContentProperty(nameof(Items))]
public class Shell : Page
{
    public static readonly BindableProperty BackButtonBehaviorProperty = BindableProperty.CreateAttached("BackButtonBehavior", typeof(BackButtonBehavior), typeof(Shell), null);
    public static readonly BindableProperty FlyoutItemIsVisibleProperty = BindableProperty.CreateAttached("FlyoutItemIsVisible", typeof(bool), typeof(Shell), true);
    public static readonly BindableProperty NavBarIsVisibleProperty = BindableProperty.CreateAttached("NavBarIsVisible", typeof(bool), typeof(Shell), true);
    public static readonly BindableProperty TabBarIsVisibleProperty = BindableProperty.CreateAttached("TabBarIsVisible", typeof(bool), typeof(Shell), true);
    public static void SetBackButtonBehavior(BindableObject obj, BackButtonBehavior? behavior) => obj.SetValue(BackButtonBehaviorProperty, behavior);
    public static void SetFlyoutItemIsVisible(BindableObject obj, bool isVisible) => obj.SetValue(FlyoutItemIsVisibleProperty, isVisible);
    public static void SetNavBarIsVisible(BindableObject obj, bool value) => obj.SetValue(NavBarIsVisibleProperty, value);
    public static void SetTabBarIsVisible(BindableObject obj, bool value) => obj.SetValue(TabBarIsVisibleProperty, value);

    public static Shell? Current => Application.Current?.MainPage as Shell;

    IList<ShellItem>? _items;
    public IList<ShellItem> Items => _items ??= new ElementList<ShellItem>(this);
    public FlyoutBehavior FlyoutBehavior { get; set; } = FlyoutBehavior.Flyout;
    public ShellNavigationState? CurrentState { get; private set; }
    public Page? CurrentPage => _current?.Stack.LastOrDefault().Page;
    public event EventHandler<ShellNavigatingEventArgs>? Navigating;
    public event EventHandler<ShellNavigatedEventArgs>? Navigated;

    // Set by the navigation library: how a page is made for a type, what runs around a navigation, which route a page type has.
    internal Func<Type, Page> PageFactory = t => (Page)Activator.CreateInstance(t)!;
    internal static readonly Dictionary<string, Type> GlobalRoutes = new();
    internal Action<NavigationStep>? NavigationStepTaken;

    ShellContent? _current;

    internal sealed record NavigationStep(Page? From, Page To, bool IsNew, IReadOnlyList<Page> Removed, ShellNavigationSource Source, IDictionary<string, object> Parameters);

    public Task GoToAsync(ShellNavigationState state) => GoToAsync(state, true, null);
    public Task GoToAsync(ShellNavigationState state, bool animate) => GoToAsync(state, animate, null);
    public Task GoToAsync(ShellNavigationState state, IDictionary<string, object>? parameters) => GoToAsync(state, true, parameters);

    /// <summary>
    /// The animate argument is ignored, and the whole navigation, events included, runs before the
    /// completed task is returned, unlike MAUI, whose navigation can animate and finish later.
    /// </summary>
    public Task GoToAsync(ShellNavigationState state, bool animate, IDictionary<string, object>? parameters)
    {
        var location = state.Location.OriginalString;
        var query = location.IndexOf('?');
        // The query string is dropped, so only the parameters dictionary reaches
        // NavigationStepTaken, unlike MAUI, which hands query values to the target page.
        if (query >= 0) location = location[..query];
        var target = _current;
        List<string> keep, push;
        if (location.StartsWith("//"))
        {
            var segments = location[2..].Split('/', StringSplitOptions.RemoveEmptyEntries);
            (target, var used) = FindContent(segments);
            if (target == null) throw new ArgumentException($"Global routes currently cannot be the only page on the stack, so absolute routing to global routes is not supported. Unable to figure out the route for: {location}", nameof(state));
            var wanted = segments.Skip(used).ToList();
            var existing = target.Stack.Skip(1).Select(e => e.Route).ToList();
            var common = 0;
            while (common < wanted.Count && common < existing.Count && wanted[common] == existing[common]) common++;
            keep = existing.Take(common).ToList();
            push = wanted.Skip(common).ToList();
        }
        else
        {
            if (target == null) throw new InvalidOperationException("The shell shows no page yet.");
            var parts = location.Split('/', StringSplitOptions.RemoveEmptyEntries);
            var current = target.Stack.Skip(1).Select(e => e.Route).ToList();
            var pops = parts.TakeWhile(p => p == "..").Count();
            keep = current.Take(Math.Max(0, current.Count - pops)).ToList();
            push = parts.Skip(pops).ToList();
        }
        foreach (var r in push)
            if (!GlobalRoutes.ContainsKey(r)) throw new ArgumentException($"unable to figure out route for: {r}", nameof(state));

        // A switch to any other content is reported as ShellSectionChanged, and Insert or Remove
        // never occur, while MAUI tells ShellItemChanged, ShellSectionChanged and
        // ShellContentChanged apart.
        var source = target != _current ? ShellNavigationSource.ShellSectionChanged
            : push.Count > 0 ? ShellNavigationSource.Push
            : keep.Count == 0 && target!.Stack.Count > (location.StartsWith("//") ? 1 : 2) ? ShellNavigationSource.PopToRoot
            : ShellNavigationSource.Pop;
        var newLocation = "//" + string.Join('/', RouteOf(target!).Concat(keep).Concat(push));
        var args = new ShellNavigatingEventArgs(CurrentState, newLocation, source, true);
        Navigating?.Invoke(this, args);
        if (args.Cancelled) return Task.CompletedTask;

        var from = CurrentPage;
        var removed = target!.Stack.Skip(1 + keep.Count).Select(e => e.Page).ToList();
        if (target.Stack.Count > 0) target.Stack.RemoveRange(1 + keep.Count, target.Stack.Count - 1 - keep.Count);
        var isNew = push.Count > 0;
        if (target.Stack.Count == 0) { target.Stack.Add((target.Route ?? "", MakeRoot(target))); isNew = true; }
        foreach (var r in push) { var p = PageFactory(GlobalRoutes[r]); p.Parent = target; target.Stack.Add((r, p)); }
        _current = target;
        var to = CurrentPage!;
        var previous = CurrentState;
        CurrentState = newLocation;

        if (from != to)
        {
            from?.SendDisappearing();
            from?.SendNavigatedFrom(to);
        }
        var parametersCopy = new Dictionary<string, object>(parameters ?? new Dictionary<string, object>());
        NavigationStepTaken?.Invoke(new NavigationStep(from, to, isNew, removed, source, parametersCopy));
        if (from != to)
        {
            to.SendNavigatedTo(from);
            to.SendAppearing();
        }
        Navigated?.Invoke(this, new ShellNavigatedEventArgs(previous, CurrentState, source));
        return Task.CompletedTask;
    }

    // Shows the first content, as a starting shell does.
    internal void ShowFirst()
    {
        var first = Contents().FirstOrDefault().Content;
        if (first == null) return;
        GoToAsync("//" + string.Join('/', RouteOf(first)));
    }

    Page MakeRoot(ShellContent content)
    {
        var page = content.Content as Page ?? (content.ContentTemplate?.TemplateType is { } t ? PageFactory(t) : content.ContentTemplate?.CreateContent() as Page)
            ?? throw new InvalidOperationException($"The shell content '{content.Route}' has no page.");
        content.Content = page;
        page.Parent = content;
        return page;
    }

    IEnumerable<(ShellContent Content, List<string> Route)> Contents()
        => from item in Items from section in item.Items from content in section.Items select (content, RouteOf(content));

    static List<string> RouteOf(ShellContent content)
    {
        var route = new List<string>();
        for (Element? e = content; e is BaseShellItem b; e = e.Parent)
            if (!string.IsNullOrEmpty(b.Route)) route.Insert(0, b.Route!);
        return route;
    }

    (ShellContent?, int) FindContent(string[] segments)
    {
        ShellContent? best = null; var used = 0;
        foreach (var (content, route) in Contents())
        {
            var n = route.Count;
            if (n == 0 || n > segments.Length || n <= used || !route.SequenceEqual(segments.Take(n))) continue;
            best = content; used = n;
        }
        return (best, used);
    }
}
