/*
 * Holds an image string and a running flag as bindable properties; InitializeComponent loads the
 * view's markup.
 */
namespace ObmeLia.Controls;

/// <summary>A spinner around an image, shown while something loads or connects.</summary>
public partial class ConnectionView : ContentView
{
    public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(ConnectionView));
    /// <summary>
    /// Defaults to true, so the view starts in its running state until a binding or setter turns it
    /// off.
    /// </summary>
    public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ConnectionView), true);

    public string Image
    {
        get => (string)GetValue(ImageProperty);
        set => SetValue(ImageProperty, value);
    }

    public bool IsRunning
    {
        get => (bool)GetValue(IsRunningProperty);
        set => SetValue(IsRunningProperty, value);
    }

    public ConnectionView()
    {
        InitializeComponent();
    }
}
