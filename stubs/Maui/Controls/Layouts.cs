// Stand-in for the layouts of Microsoft.Maui.Controls: property holders with their children, nothing is measured.
namespace Microsoft.Maui.Controls;

/// <summary>
/// Layouts and content holders only keep their settings and children, and nothing is measured or
/// arranged. Replacing Content on a content holder orphans the old view and adopts the new one.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public sealed class ContentPropertyAttribute : Attribute
{
    public ContentPropertyAttribute(string name) => Name = name;
    public string Name { get; }
}

[ContentProperty(nameof(Children))]
public abstract class Layout : View, IEnumerable<IView>
{
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout));
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty)!; set => SetValue(PaddingProperty, value); }
    IList<IView>? _children;
    public IList<IView> Children => _children ??= new ElementList<IView>(this);
    public void Add(IView child) => Children.Add(child);
    public void Clear() => Children.Clear();
    public IEnumerator<IView> GetEnumerator() => Children.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}

public abstract class StackBase : Layout
{
    public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackBase), 0d);
    public double Spacing { get => (double)GetValue(SpacingProperty)!; set => SetValue(SpacingProperty, value); }
}

public enum StackOrientation { Vertical, Horizontal }

public class StackLayout : StackBase
{
    public StackOrientation Orientation { get; set; }
}

public class VerticalStackLayout : StackBase { }
public class HorizontalStackLayout : StackBase { }

public sealed class RowDefinition : BindableObject
{
    public RowDefinition() { }
    public RowDefinition(GridLength height) => Height = height;
    public GridLength Height { get; set; } = GridLength.Star;
}

public sealed class ColumnDefinition : BindableObject
{
    public ColumnDefinition() { }
    public ColumnDefinition(GridLength width) => Width = width;
    public GridLength Width { get; set; } = GridLength.Star;
}

public sealed class RowDefinitionCollection : List<RowDefinition>
{
    public RowDefinitionCollection() { }
    public RowDefinitionCollection(params RowDefinition[] definitions) : base(definitions) { }
}

public sealed class ColumnDefinitionCollection : List<ColumnDefinition>
{
    public ColumnDefinitionCollection() { }
    public ColumnDefinitionCollection(params ColumnDefinition[] definitions) : base(definitions) { }
}

public class Grid : Layout
{
    /// <summary>
    /// Any int is stored for a cell here. MAUI rejects a negative Row or Column, and a RowSpan or
    /// ColumnSpan below 1, with an ArgumentException.
    /// </summary>
    public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
    public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
    public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
    public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
    public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 0d);
    public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 0d);

    public RowDefinitionCollection RowDefinitions { get; set; } = new();
    public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new();
    public double RowSpacing { get => (double)GetValue(RowSpacingProperty)!; set => SetValue(RowSpacingProperty, value); }
    public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty)!; set => SetValue(ColumnSpacingProperty, value); }

    public void Add(IView view, int column = 0, int row = 0)
    {
        if (view is BindableObject b) { SetColumn(b, column); SetRow(b, row); }
        Children.Add(view);
    }

    public static void SetRow(BindableObject b, int value) => b.SetValue(RowProperty, value);
    public static void SetColumn(BindableObject b, int value) => b.SetValue(ColumnProperty, value);
    public static void SetRowSpan(BindableObject b, int value) => b.SetValue(RowSpanProperty, value);
    public static void SetColumnSpan(BindableObject b, int value) => b.SetValue(ColumnSpanProperty, value);
}

[ContentProperty(nameof(Content))]
public class ContentView : View
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView),
        propertyChanged: (b, o, n) => { ((Element)b).Orphan(o); ((Element)b).Adopt(n); });
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ContentView));
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty)!; set => SetValue(PaddingProperty, value); }
}

public class Frame : ContentView
{
    public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame));
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);
    public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
    public Color BorderColor { get => (Color)GetValue(BorderColorProperty)!; set => SetValue(BorderColorProperty, value); }
    public float CornerRadius { get => (float)GetValue(CornerRadiusProperty)!; set => SetValue(CornerRadiusProperty, value); }
    public bool HasShadow { get => (bool)GetValue(HasShadowProperty)!; set => SetValue(HasShadowProperty, value); }
}

public class RefreshView : ContentView
{
    /// <summary>
    /// Setting IsRefreshing to true only stores the value here. In MAUI it also executes Command,
    /// which this stub never calls.
    /// </summary>
    public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(RefreshView), false, BindingMode.TwoWay);
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand), typeof(RefreshView));
    public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty)!; set => SetValue(IsRefreshingProperty, value); }
    public System.Windows.Input.ICommand? Command { get => (System.Windows.Input.ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
}

[ContentProperty(nameof(Content))]
public class ScrollView : View
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView),
        propertyChanged: (b, o, n) => { ((Element)b).Orphan(o); ((Element)b).Adopt(n); });
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public ScrollOrientation Orientation { get; set; }
    public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }
    public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }
}
