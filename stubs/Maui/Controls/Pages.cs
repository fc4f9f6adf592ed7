// Stand-in for the pages, Application and Window of Microsoft.Maui.Controls: lifecycle calls made by the Shell stand-in.
namespace Microsoft.Maui.Controls;

/// <summary>
/// Page lifecycle overrides and events run only through the internal Send methods, each calling its
/// override before its event. Application keeps its main page in a single Window created on the
/// first assignment, and becomes Current when constructed.
/// </summary>
public sealed class NavigatedToEventArgs : EventArgs
{
    public NavigatedToEventArgs(Page? previousPage) => PreviousPage = previousPage;
    public Page? PreviousPage { get; }
}

public sealed class NavigatedFromEventArgs : EventArgs
{
    public NavigatedFromEventArgs(Page? destinationPage) => DestinationPage = destinationPage;
    public Page? DestinationPage { get; }
}

public class Page : VisualElement
{
    public static readonly BindableProperty TitleProperty = BP.Of<Page, string>(nameof(Title));
    public static readonly BindableProperty PaddingProperty = BP.Of<Page, Thickness>(nameof(Padding));
    public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty)!; set => SetValue(PaddingProperty, value); }

    public event EventHandler? Appearing;
    public event EventHandler? Disappearing;
    public event EventHandler<NavigatedToEventArgs>? NavigatedTo;
    public event EventHandler<NavigatedFromEventArgs>? NavigatedFrom;

    protected virtual void OnAppearing() { }
    protected virtual void OnDisappearing() { }
    protected virtual void OnNavigatedTo(NavigatedToEventArgs args) { }
    protected virtual void OnNavigatedFrom(NavigatedFromEventArgs args) { }

    internal void SendAppearing() { OnAppearing(); Appearing?.Invoke(this, EventArgs.Empty); }
    internal void SendDisappearing() { OnDisappearing(); Disappearing?.Invoke(this, EventArgs.Empty); }
    internal void SendNavigatedTo(Page? previous) { var a = new NavigatedToEventArgs(previous); OnNavigatedTo(a); NavigatedTo?.Invoke(this, a); }
    internal void SendNavigatedFrom(Page? destination) { var a = new NavigatedFromEventArgs(destination); OnNavigatedFrom(a); NavigatedFrom?.Invoke(this, a); }
}

[ContentProperty(nameof(Content))]
public class ContentPage : Page
{
    public static readonly BindableProperty ContentProperty = BP.Of<ContentPage, View>(nameof(Content), changed: (b, o, n) => { ((Element)b).Orphan(o); ((Element)b).Adopt(n); });
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
}

public class NavigationPage : Page
{
    public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
    public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
}

public class Window : Element
{
    public Page? Page { get; set; }
}

public class Application : Element
{
    readonly List<Window> _windows = new();
    public Application() => Current = this;
    public static Application? Current { get; set; }

    ResourceDictionary? _resources;
    public ResourceDictionary Resources { get => _resources ??= new(); set => _resources = value; }

    public Page? MainPage
    {
        get => _windows.FirstOrDefault()?.Page;
        set { if (_windows.Count == 0) _windows.Add(new Window()); _windows[0].Page = value; if (value != null) value.Parent = this; }
    }

    public IReadOnlyList<Window> Windows => _windows;

    protected virtual void OnStart() { }
    protected virtual void OnSleep() { }
    protected virtual void OnResume() { }

    internal void SendStart() => OnStart();
}
