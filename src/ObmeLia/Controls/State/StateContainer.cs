/*
 * Shows the first condition whose Is text equals State's string form, and looks again whenever
 * State changes or a condition is added or removed.
 */
using System.Collections.ObjectModel;

namespace ObmeLia.Controls.State;

/// <summary>Shows the Content of the condition whose Is equals State.ToString().</summary>
[ContentProperty(nameof(Conditions))]
public class StateContainer : ContentView
{
    public static readonly BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(object), typeof(StateContainer),
        propertyChanged: (b, o, n) => ((StateContainer)b).ShowState());

    public object State
    {
        get => GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    public IList<StateCondition> Conditions { get; }

    public StateContainer()
    {
        var conditions = new ObservableCollection<StateCondition>();
        // XAML fills Conditions after construction, so each addition re-runs the match.
        conditions.CollectionChanged += (_, _) => ShowState();
        Conditions = conditions;
    }

    /// <summary>
    /// Shows nothing when no condition matches. A null State matches only a condition whose Is is
    /// null, and among duplicates the earliest wins.
    /// </summary>
    void ShowState() => Content = Conditions?.FirstOrDefault(c => c.Is == State?.ToString())?.Content;
}
