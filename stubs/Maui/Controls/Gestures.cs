// Stand-in for the gesture recognizers of Microsoft.Maui.Controls: command and handlers kept.
namespace Microsoft.Maui.Controls;

using System.Windows.Input;

public interface IGestureRecognizer { }
public abstract class GestureRecognizer : Element, IGestureRecognizer { }

public class TappedEventArgs : EventArgs
{
    public TappedEventArgs(object? parameter) => Parameter = parameter;
    public object? Parameter { get; }
}

public sealed class TapGestureRecognizer : GestureRecognizer
{
    public static readonly BindableProperty CommandProperty = BP.Of<TapGestureRecognizer, ICommand>(nameof(Command));
    public static readonly BindableProperty CommandParameterProperty = BP.Of<TapGestureRecognizer, object>(nameof(CommandParameter));
    public static readonly BindableProperty NumberOfTapsRequiredProperty = BP.Of<TapGestureRecognizer, int>(nameof(NumberOfTapsRequired), 1);
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty)!; set => SetValue(NumberOfTapsRequiredProperty, value); }
    public event EventHandler<TappedEventArgs>? Tapped;

    // Internal in MAUI; public here so that a test can tap.
    public void SendTapped(View sender)
    {
        if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
    }
}
