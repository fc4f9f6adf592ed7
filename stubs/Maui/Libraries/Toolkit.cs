// Stand-in for CommunityToolkit.Maui as the app uses it: touch and tint behaviors and the state layout's attached properties, stored only.
namespace CommunityToolkit.Maui.Behaviors
{
    using System.Windows.Input;
    using Microsoft.Maui.Controls;

    /// <summary>
    /// Only stores values; taps never run Command or scale the view, unlike the toolkit.
    /// </summary>
    public class TouchBehavior : Behavior<VisualElement>
    {
        public ICommand? Command { get; set; }
        public object? CommandParameter { get; set; }
        public double PressedScale { get; set; } = 1;
    }

    public class IconTintColorBehavior : Behavior<View>
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));
        public Color? TintColor { get => (Color?)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
    }
}

namespace CommunityToolkit.Maui.Layouts
{
    using Microsoft.Maui.Controls;

    public static class StateContainer
    {
        public static readonly BindableProperty CurrentStateProperty = BindableProperty.CreateAttached("CurrentState", typeof(string), typeof(StateContainer), null);
        public static readonly BindableProperty StateViewsProperty = BindableProperty.CreateAttached("StateViews", typeof(IList<View>), typeof(StateContainer), null,
            defaultValueCreator: _ => new List<View>());
        /// <summary>
        /// Only stores the state; the toolkit also shows the matching state views.
        /// </summary>
        public static void SetCurrentState(BindableObject b, string? value) => b.SetValue(CurrentStateProperty, value);
        public static IList<View> GetStateViews(BindableObject b) => (IList<View>)b.GetValue(StateViewsProperty)!;
    }

    public static class StateView
    {
        public static readonly BindableProperty StateKeyProperty = BindableProperty.CreateAttached("StateKey", typeof(string), typeof(StateView), null);
        public static void SetStateKey(BindableObject b, string? value) => b.SetValue(StateKeyProperty, value);
    }
}
