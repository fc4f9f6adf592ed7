// Stand-in for styles, setters, triggers, visual states and behaviors of Microsoft.Maui.Controls: stored, never applied.
namespace Microsoft.Maui.Controls;

/// <summary>
/// Styles, triggers, visual states and behaviors only hold their settings here. Unlike MAUI, no
/// setter is ever applied to an element, and no trigger condition or visual state is watched.
/// </summary>
public sealed class Setter
{
    public BindableProperty? Property { get; set; }
    public object? Value { get; set; }
    public string? TargetName { get; set; }
}

[ContentProperty(nameof(Setters))]
public sealed class Style
{
    public Style(Type targetType) => TargetType = targetType;
    public Type TargetType { get; }
    public Style? BasedOn { get; set; }
    public bool ApplyToDerivedTypes { get; set; }
    public IList<Setter> Setters { get; } = new List<Setter>();
}

public abstract class TriggerBase : BindableObject
{
    protected TriggerBase(Type targetType) => TargetType = targetType;
    public Type TargetType { get; }
    public IList<Setter> Setters { get; } = new List<Setter>();
}

[ContentProperty(nameof(Setters))]
public sealed class DataTrigger : TriggerBase
{
    public DataTrigger(Type targetType) : base(targetType) { }
    public BindingBase? Binding { get; set; }
    public object? Value { get; set; }
}

[ContentProperty(nameof(Setters))]
public sealed class Trigger : TriggerBase
{
    public Trigger(Type targetType) : base(targetType) { }
    public BindableProperty? Property { get; set; }
    public object? Value { get; set; }
}

public abstract class Condition { }

public sealed class BindingCondition : Condition
{
    public BindingBase? Binding { get; set; }
    public object? Value { get; set; }
}

[ContentProperty(nameof(Setters))]
public sealed class MultiTrigger : TriggerBase
{
    public MultiTrigger(Type targetType) : base(targetType) { }
    public IList<Condition> Conditions { get; } = new List<Condition>();
}

[ContentProperty(nameof(Setters))]
public sealed class VisualState
{
    public string? Name { get; set; }
    public Type? TargetType { get; set; }
    public IList<Setter> Setters { get; } = new List<Setter>();
}

[ContentProperty(nameof(States))]
public sealed class VisualStateGroup
{
    public string? Name { get; set; }
    public IList<VisualState> States { get; } = new List<VisualState>();
}

public sealed class VisualStateGroupList : List<VisualStateGroup> { }

public static class VisualStateManager
{
    public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(VisualStateGroupList), typeof(VisualStateManager), null,
        defaultValueCreator: _ => new VisualStateGroupList());
    public static VisualStateGroupList GetVisualStateGroups(VisualElement v) => (VisualStateGroupList)v.GetValue(VisualStateGroupsProperty)!;
    public static void SetVisualStateGroups(VisualElement v, VisualStateGroupList value) => v.SetValue(VisualStateGroupsProperty, value);
}

public abstract class Behavior : BindableObject { }
public abstract class Behavior<T> : Behavior where T : BindableObject { }
