/*
 * Holds a grid button's display value, selected flag and a command parameter as bindable
 * properties; InitializeComponent loads the markup.
 */
namespace ObmeLia.Controls;

/// <summary>A button of a routine's grid control; a tap runs the routines page's ChangeGridSelectionCommand.</summary>
public partial class RoutineGridItem : ContentView
{
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(RoutineGridItem));
    /// <summary>
    /// Starts unselected.
    /// </summary>
    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(RoutineGridItem), false);
    /// <summary>
    /// Typed as object, so a binding can supply a parameter of any type.
    /// </summary>
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(RoutineGridItem));

    public string Value
    {
        get => (string)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public RoutineGridItem()
    {
        InitializeComponent();
    }
}
