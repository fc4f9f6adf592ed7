/*
 * Taps on a tab get a short bounce animation, and then the bound view model is asked to switch to
 * that tab.
 */
using ObmeLia.Enums;
using ObmeLia.ViewModels.Base;

namespace ObmeLia.Controls;

public partial class CustomTabBar : ContentView
{
    public CustomTabBar()
	{
		InitializeComponent();
	}

#region Events

    private async void OnTabTapped(object sender, TappedEventArgs e)
    {
        if (sender is not View view)
            return;

        // Get the CommandParameter (the tab enum)
        if (e.Parameter is TabItemEnum tabItem && BindingContext is BaseViewModel viewModel)
        {
            // Each step takes 100 ms and is awaited, so the roughly 200 ms bounce finishes before
            // SwitchTab runs.
            await view.ScaleTo(1.2, 100);
            await view.ScaleTo(1, 100);

            await viewModel.SwitchTab(tabItem);
        }
    }

#endregion
}
