namespace ObmeLia.Controls.State;

/// <summary>One state of a StateContainer: the Content shown when the container's State is Is.</summary>
[ContentProperty(nameof(Content))]
public class StateCondition : View
{
    public static readonly BindableProperty IsProperty = BindableProperty.Create(nameof(Is), typeof(string), typeof(StateCondition));
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(StateCondition));

    public string Is
    {
        get => (string)GetValue(IsProperty);
        set => SetValue(IsProperty, value);
    }

    public View Content
    {
        get => (View)GetValue(ContentProperty);
        set => SetValue(ContentProperty, value);
    }
}
