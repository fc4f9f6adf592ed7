/*
 * Defines a reusable MAUI view whose style, name, price, progress flag and command parameter can
 * be set or bound from a page. Each CLR property is a thin wrapper over GetValue and SetValue on
 * its static BindableProperty, which is what lets bindings, styles and triggers drive the value.
 * The constructor loads the paired XAML layout through InitializeComponent.
 */
using ObmeLia.Converters;
using ObmeLia.ViewModels.Drives;

namespace ObmeLia.Controls;

public partial class RoutineButton : ContentView
{
    public static readonly BindableProperty ButtonStyleProperty =
        BindableProperty.Create(nameof(ButtonStyle), typeof(Style), typeof(RoutineButton));

    public static readonly BindableProperty LabelStyleProperty =
        BindableProperty.Create(nameof(LabelStyle), typeof(Style), typeof(RoutineButton));

    /// <summary>
    /// Defaults to false, so the view reads as not in progress until a binding or setter changes
    /// it.
    /// </summary>
    public static readonly BindableProperty IsRoutineProgressProperty =
        BindableProperty.Create(nameof(IsRoutineProgress), typeof(bool), typeof(RoutineButton), false,
            propertyChanged: OnIsRoutineProgressChanged);

    public static readonly BindableProperty NameProperty =
        BindableProperty.Create(nameof(Name), typeof(string), typeof(RoutineButton));

    /// <summary>
    /// The value is stored boxed; the getter unboxes it to int, and 0 is returned before anything
    /// is set.
    /// </summary>
    public static readonly BindableProperty PriceProperty =
        BindableProperty.Create(nameof(Price), typeof(int), typeof(RoutineButton), 0);

    /// <summary>
    /// Typed as object so any value can pass through, and the getter returns it without a cast.
    /// </summary>
    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(RoutineButton));

    public Style ButtonStyle
    {
        get => (Style)GetValue(ButtonStyleProperty);
        set => SetValue(ButtonStyleProperty, value);
    }

    public Style LabelStyle
    {
        get => (Style)GetValue(LabelStyleProperty);
        set => SetValue(LabelStyleProperty, value);
    }

    public bool IsRoutineProgress
    {
        get => (bool)GetValue(IsRoutineProgressProperty);
        set => SetValue(IsRoutineProgressProperty, value);
    }

    private static void OnIsRoutineProgressChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }

    public string Name
    {
        get => (string)GetValue(NameProperty);
        set => SetValue(NameProperty, value);
    }

    public int Price
    {
        get => (int)GetValue(PriceProperty);
        set => SetValue(PriceProperty, value);
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    /// <summary>
    /// InitializeComponent builds the children declared in the paired XAML, so they exist only
    /// after this call.
    /// </summary>
    public RoutineButton()
    {
        InitializeComponent();
    }
}
