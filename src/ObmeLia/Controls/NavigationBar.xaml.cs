/*
 * Backs a top bar with a bindable title, back command and arrow visibility; callers place their
 * own views on the right through RightToolbarItems.
 */
using System.Windows.Input;

namespace ObmeLia.Controls;

/// <summary>A page's top bar: back arrow, title and the views added to RightToolbarItems.</summary>
public partial class NavigationBar : ContentView
{
    /// <summary>
    /// Defaults to an empty string rather than null.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(NavigationBar), string.Empty);
    public static readonly BindableProperty BackButtonCommandProperty = BindableProperty.Create(nameof(BackButtonCommand), typeof(ICommand), typeof(NavigationBar));
    /// <summary>
    /// The arrow is visible unless a page sets this to false.
    /// </summary>
    public static readonly BindableProperty IsArrowVisibleProperty = BindableProperty.Create(nameof(IsArrowVisible), typeof(bool), typeof(NavigationBar), true);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public ICommand BackButtonCommand
    {
        get => (ICommand)GetValue(BackButtonCommandProperty);
        set => SetValue(BackButtonCommandProperty, value);
    }

    public bool IsArrowVisible
    {
        get => (bool)GetValue(IsArrowVisibleProperty);
        set => SetValue(IsArrowVisibleProperty, value);
    }

    /// <summary>
    /// Returns the RightToolbar layout's own child list, not a copy, so views added here appear in
    /// the bar at once; RightToolbar exists only after InitializeComponent has run.
    /// </summary>
    public IList<IView> RightToolbarItems => RightToolbar.Children;

    public NavigationBar()
    {
        InitializeComponent();
    }
}
