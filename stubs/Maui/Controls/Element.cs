// Stand-in for Microsoft.Maui.Controls.Element, VisualElement and View: property holders linked to their parent.
namespace Microsoft.Maui.Controls;

using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

public abstract class Element : BindableObject, IElement
{
    Element? _parent;
    public Element? Parent { get => _parent; set { if (_parent == value) return; _parent = value; OnParentSet(); OnPropertyChanged(nameof(Parent)); } }
    public string? StyleId { get; set; }
    public IElementHandler? Handler { get; set; }
    protected virtual void OnParentSet() { }

    public object? FindByName(string name)
    {
        for (Element? e = this; e != null; e = e.Parent)
            if (NameScope.GetNameScope(e) is { } scope) return scope.FindByName(name);
        return null;
    }

    protected internal void Adopt(object? child) { if (child is Element e) e.Parent = this; }
    protected internal void Orphan(object? child) { if (child is Element e && e.Parent == this) e.Parent = null; }
}

// A list that sets the Parent of what is put in it.
public class ElementList<T> : System.Collections.ObjectModel.Collection<T>
{
    readonly Element _owner;
    public ElementList(Element owner) => _owner = owner;
    protected override void InsertItem(int index, T item) { base.InsertItem(index, item); _owner.Adopt(item); }
    protected override void SetItem(int index, T item) { _owner.Orphan(this[index]); base.SetItem(index, item); _owner.Adopt(item); }
    protected override void RemoveItem(int index) { _owner.Orphan(this[index]); base.RemoveItem(index); }
    protected override void ClearItems() { foreach (var i in this) _owner.Orphan(i); base.ClearItems(); }
}

public abstract class VisualElement : Element, IAnimatable
{
    static BindableProperty P<T>(string name, object? def = null, BindableProperty.BindingPropertyChangedDelegate? changed = null)
        => BindableProperty.Create(name, typeof(T), typeof(VisualElement), def, propertyChanged: changed);

    public static readonly BindableProperty BackgroundColorProperty = P<Color>(nameof(BackgroundColor));
    public static readonly BindableProperty BackgroundProperty = P<Brush>(nameof(Background));
    public static readonly BindableProperty IsVisibleProperty = P<bool>(nameof(IsVisible), true);
    public static readonly BindableProperty IsEnabledProperty = P<bool>(nameof(IsEnabled), true);
    public static readonly BindableProperty InputTransparentProperty = P<bool>(nameof(InputTransparent));
    /// <summary>
    /// Values outside 0 to 1 are stored as given, while MAUI clamps Opacity into that range.
    /// </summary>
    public static readonly BindableProperty OpacityProperty = P<double>(nameof(Opacity), 1d);
    public static readonly BindableProperty WidthRequestProperty = P<double>(nameof(WidthRequest), -1d);
    public static readonly BindableProperty HeightRequestProperty = P<double>(nameof(HeightRequest), -1d);
    public static readonly BindableProperty MinimumWidthRequestProperty = P<double>(nameof(MinimumWidthRequest), -1d);
    public static readonly BindableProperty MinimumHeightRequestProperty = P<double>(nameof(MinimumHeightRequest), -1d);
    public static readonly BindableProperty MaximumWidthRequestProperty = P<double>(nameof(MaximumWidthRequest), double.PositiveInfinity);
    public static readonly BindableProperty MaximumHeightRequestProperty = P<double>(nameof(MaximumHeightRequest), double.PositiveInfinity);
    public static readonly BindableProperty TranslationXProperty = P<double>(nameof(TranslationX));
    public static readonly BindableProperty TranslationYProperty = P<double>(nameof(TranslationY));
    public static readonly BindableProperty ScaleProperty = P<double>(nameof(Scale), 1d);
    public static readonly BindableProperty RotationProperty = P<double>(nameof(Rotation));
    /// <summary>
    /// Setting Style only stores it and its setters are not applied, unlike MAUI, which applies
    /// them to the element.
    /// </summary>
    public static readonly BindableProperty StyleProperty = P<Style>(nameof(Style));

    public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty)!; set => SetValue(BackgroundColorProperty, value); }
    public Brush Background { get => (Brush)GetValue(BackgroundProperty)!; set => SetValue(BackgroundProperty, value); }
    public bool IsVisible { get => (bool)GetValue(IsVisibleProperty)!; set => SetValue(IsVisibleProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty)!; set => SetValue(IsEnabledProperty, value); }
    public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty)!; set => SetValue(InputTransparentProperty, value); }
    public double Opacity { get => (double)GetValue(OpacityProperty)!; set => SetValue(OpacityProperty, value); }
    public double WidthRequest { get => (double)GetValue(WidthRequestProperty)!; set => SetValue(WidthRequestProperty, value); }
    public double HeightRequest { get => (double)GetValue(HeightRequestProperty)!; set => SetValue(HeightRequestProperty, value); }
    public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty)!; set => SetValue(MinimumWidthRequestProperty, value); }
    public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty)!; set => SetValue(MinimumHeightRequestProperty, value); }
    public double MaximumWidthRequest { get => (double)GetValue(MaximumWidthRequestProperty)!; set => SetValue(MaximumWidthRequestProperty, value); }
    public double MaximumHeightRequest { get => (double)GetValue(MaximumHeightRequestProperty)!; set => SetValue(MaximumHeightRequestProperty, value); }
    public double TranslationX { get => (double)GetValue(TranslationXProperty)!; set => SetValue(TranslationXProperty, value); }
    public double TranslationY { get => (double)GetValue(TranslationYProperty)!; set => SetValue(TranslationYProperty, value); }
    public double Scale { get => (double)GetValue(ScaleProperty)!; set => SetValue(ScaleProperty, value); }
    public double Rotation { get => (double)GetValue(RotationProperty)!; set => SetValue(RotationProperty, value); }
    public Style Style { get => (Style)GetValue(StyleProperty)!; set => SetValue(StyleProperty, value); }

    ResourceDictionary? _resources;
    public ResourceDictionary Resources { get => _resources ??= new(); set => _resources = value; }
    /// <summary>
    /// Plain lists: adding a trigger or behavior does not attach it to the element, as MAUI's
    /// collections do.
    /// </summary>
    public IList<TriggerBase> Triggers { get; } = new List<TriggerBase>();
    public IList<Behavior> Behaviors { get; } = new List<Behavior>();

    /// <summary>
    /// Width and Height start at -1 and no layout here changes them or raises SizeChanged, while
    /// MAUI updates both after each layout.
    /// </summary>
    public double Width { get; internal set; } = -1;
    public double Height { get; internal set; } = -1;
    public event EventHandler? SizeChanged;

    protected virtual void OnSizeAllocated(double width, double height) { }

    public bool IsFocused { get; private set; }
    /// <summary>
    /// Focus only sets IsFocused and always returns true, raising no Focused or Unfocused event;
    /// MAUI asks the platform view and raises those events.
    /// </summary>
    public bool Focus() => IsFocused = true;
    public void Unfocus() => IsFocused = false;
}

public class View : VisualElement, IView
{
    public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View));
    public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
    public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

    public Thickness Margin { get => (Thickness)GetValue(MarginProperty)!; set => SetValue(MarginProperty, value); }
    public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty)!; set => SetValue(HorizontalOptionsProperty, value); }
    public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty)!; set => SetValue(VerticalOptionsProperty, value); }

    IList<IGestureRecognizer>? _gestures;
    public IList<IGestureRecognizer> GestureRecognizers => _gestures ??= new ElementList<IGestureRecognizer>(this);
}

public enum LayoutAlignment { Start, Center, End, Fill }

public readonly struct LayoutOptions
{
    public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
    public LayoutAlignment Alignment { get; }
    public bool Expands { get; }
    public static readonly LayoutOptions Start = new(LayoutAlignment.Start, false);
    public static readonly LayoutOptions Center = new(LayoutAlignment.Center, false);
    public static readonly LayoutOptions End = new(LayoutAlignment.End, false);
    public static readonly LayoutOptions Fill = new(LayoutAlignment.Fill, false);
}
