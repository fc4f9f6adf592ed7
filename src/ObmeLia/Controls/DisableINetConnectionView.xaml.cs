/*
 * A MAUI content view whose constructor only builds its XAML-declared layout.
 */
namespace ObmeLia.Controls;

public partial class DisableINetConnectionView : global::Microsoft.Maui.Controls.ContentView
{
	public DisableINetConnectionView()
	{
		InitializeComponent();
	}
}
