/*
 * Code-behind that lets the paired XAML resource dictionary be constructed from code.
 */
using Microsoft.Maui.Controls;

namespace ObmeLia.Resources.Styles
{
	public partial class Colors : ResourceDictionary
	{
		public Colors()
		{
			// Loads the XAML markup, so its resources exist once construction finishes.
			InitializeComponent();
		}
	}
}
