// Stand-in for the item views of Microsoft.Maui.Controls (CollectionView, CarouselView, IndicatorView, item layouts): items and templates are stored.
namespace Microsoft.Maui.Controls;

using System.Collections;
using System.Windows.Input;

/// <summary>
/// Item views here only keep their sources, templates, layouts, selection and colors in bindable
/// properties. No item view is ever built from ItemsSource or ItemTemplate, nothing scrolls, and
/// RemainingItemsThresholdReachedCommand is never executed by this code.
/// </summary>
public enum ItemsLayoutOrientation { Vertical, Horizontal }
public enum SelectionMode { None, Single, Multiple }

public abstract class ItemsLayout : BindableObject
{
    protected ItemsLayout(ItemsLayoutOrientation orientation) => Orientation = orientation;
    public ItemsLayoutOrientation Orientation { get; }
}

public class LinearItemsLayout : ItemsLayout
{
    public LinearItemsLayout(ItemsLayoutOrientation orientation) : base(orientation) { }
    public double ItemSpacing { get; set; }
    public static readonly LinearItemsLayout Vertical = new(ItemsLayoutOrientation.Vertical);
    public static readonly LinearItemsLayout Horizontal = new(ItemsLayoutOrientation.Horizontal);
}

public class GridItemsLayout : ItemsLayout
{
    public GridItemsLayout(ItemsLayoutOrientation orientation) : base(orientation) { }
    public int Span { get; set; } = 1;
    public double HorizontalItemSpacing { get; set; }
    public double VerticalItemSpacing { get; set; }
}

public abstract class ItemsView : View
{
    public static readonly BindableProperty ItemsSourceProperty = BP.Of<ItemsView, IEnumerable>(nameof(ItemsSource));
    public static readonly BindableProperty ItemTemplateProperty = BP.Of<ItemsView, DataTemplate>(nameof(ItemTemplate));
    public static readonly BindableProperty EmptyViewProperty = BP.Of<ItemsView, object>(nameof(EmptyView));
    public static readonly BindableProperty RemainingItemsThresholdProperty = BP.Of<ItemsView, int>(nameof(RemainingItemsThreshold), -1);
    public static readonly BindableProperty RemainingItemsThresholdReachedCommandProperty = BP.Of<ItemsView, ICommand>(nameof(RemainingItemsThresholdReachedCommand));
    public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BP.Of<ItemsView, ScrollBarVisibility>(nameof(VerticalScrollBarVisibility));
    public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BP.Of<ItemsView, ScrollBarVisibility>(nameof(HorizontalScrollBarVisibility));

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public object? EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }
    public int RemainingItemsThreshold { get => (int)GetValue(RemainingItemsThresholdProperty)!; set => SetValue(RemainingItemsThresholdProperty, value); }
    public ICommand? RemainingItemsThresholdReachedCommand { get => (ICommand?)GetValue(RemainingItemsThresholdReachedCommandProperty); set => SetValue(RemainingItemsThresholdReachedCommandProperty, value); }
    public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty)!; set => SetValue(VerticalScrollBarVisibilityProperty, value); }
    public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty)!; set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
}

public class CollectionView : ItemsView
{
    public static readonly BindableProperty ItemsLayoutProperty = BP.Of<CollectionView, ItemsLayout>(nameof(ItemsLayout), LinearItemsLayout.Vertical);
    public static readonly BindableProperty SelectedItemProperty = BP.Of<CollectionView, object>(nameof(SelectedItem), null, BindingMode.TwoWay);
    public static readonly BindableProperty SelectionModeProperty = BP.Of<CollectionView, SelectionMode>(nameof(SelectionMode));
    public ItemsLayout ItemsLayout { get => (ItemsLayout)GetValue(ItemsLayoutProperty)!; set => SetValue(ItemsLayoutProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty)!; set => SetValue(SelectionModeProperty, value); }
}

public class CarouselView : ItemsView
{
    public static readonly BindableProperty ItemsLayoutProperty = BP.Of<CarouselView, LinearItemsLayout>(nameof(ItemsLayout), LinearItemsLayout.Horizontal);
    /// <summary>
    /// Setting IndicatorView only stores it here, whereas MAUI's CarouselView links the indicator
    /// to the carousel when this property changes.
    /// </summary>
    public static readonly BindableProperty IndicatorViewProperty = BP.Of<CarouselView, IndicatorView>(nameof(IndicatorView));
    public LinearItemsLayout ItemsLayout { get => (LinearItemsLayout)GetValue(ItemsLayoutProperty)!; set => SetValue(ItemsLayoutProperty, value); }
    public IndicatorView? IndicatorView { get => (IndicatorView?)GetValue(IndicatorViewProperty); set => SetValue(IndicatorViewProperty, value); }
}

public class IndicatorView : View
{
    public static readonly BindableProperty IndicatorColorProperty = BP.Of<IndicatorView, Color>(nameof(IndicatorColor));
    public static readonly BindableProperty SelectedIndicatorColorProperty = BP.Of<IndicatorView, Color>(nameof(SelectedIndicatorColor));
    public static readonly BindableProperty IndicatorSizeProperty = BP.Of<IndicatorView, double>(nameof(IndicatorSize), 6d);
    public Color IndicatorColor { get => (Color)GetValue(IndicatorColorProperty)!; set => SetValue(IndicatorColorProperty, value); }
    public Color SelectedIndicatorColor { get => (Color)GetValue(SelectedIndicatorColorProperty)!; set => SetValue(SelectedIndicatorColorProperty, value); }
    public double IndicatorSize { get => (double)GetValue(IndicatorSizeProperty)!; set => SetValue(IndicatorSizeProperty, value); }
    public void UpdateIndicators() { }
}

/// <summary>
/// Only stores the attached values, whereas in MAUI setting ItemsSource and ItemTemplate fills the
/// layout's Children with one templated view per item. That never happens here.
/// </summary>
public static class BindableLayout
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(BindableLayout), null);
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(BindableLayout), null);
    public static void SetItemsSource(BindableObject b, IEnumerable? value) => b.SetValue(ItemsSourceProperty, value);
    public static void SetItemTemplate(BindableObject b, DataTemplate? value) => b.SetValue(ItemTemplateProperty, value);
}
