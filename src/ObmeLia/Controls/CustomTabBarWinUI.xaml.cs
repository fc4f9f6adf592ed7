/*
 * Tab bar whose tap handler briefly pulses the tapped view, then asks the bound view model to
 * switch to the tab given as the gesture parameter.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using ObmeLia.Enums;
using ObmeLia.ViewModels.Base;

namespace ObmeLia.Controls
{
    public partial class CustomTabBarWinUI : ContentView
    {
        public CustomTabBarWinUI()
        {
            InitializeComponent();
        }

        private async void OnTabTapped(object sender, TappedEventArgs e)
        {
            if (sender is not View view)
                return;

            // Taps lacking a TabItemEnum parameter or a BaseViewModel context do nothing, not even
            // animate.
            if (e.Parameter is TabItemEnum tabItem && BindingContext is BaseViewModel viewModel)
            {
                // Each step takes 100 ms, so the switch begins about 200 ms after the tap.
                await view.ScaleTo(1.2, 100);
                await view.ScaleTo(1, 100);
                await viewModel.SwitchTab(tabItem);
            }
        }
    }
}
