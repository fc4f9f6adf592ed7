using Microsoft.Maui.Devices;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Account;

public partial class ProductDetailsPage : BaseContentPage
{
	private DataTemplate LoadDataTemplate()
	{
		return new DataTemplate(() =>
		{

            var grid = new Grid
            {
                Padding = new Thickness(0, 16),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var label1 = new Label
            {
                FontSize = DeviceInfo.Idiom == DeviceIdiom.Phone ? 14 : 22,
                Style = (Style)FindResource("Label600Style"),
                TextColor = (Color)FindResource("White")
            };
            label1.SetBinding(Label.TextProperty, new Binding("Name"));
            grid.Add(label1, 0);

            var label2 = new Label
            {
                FontSize = DeviceInfo.Idiom == DeviceIdiom.Phone ? 14 : 22,
                Style = (Style)FindResource("Label400Style"),
                TextColor = (Color)FindResource("White"),
                VerticalOptions = LayoutOptions.Start
            };
            label2.SetBinding(Label.TextProperty, new Binding("Value"));
            grid.Add(label2, 1);

            var line = new BoxView
            {
                BackgroundColor = (Color)FindResource("SeparatorColor"),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End
            };

            var layout = new VerticalStackLayout { grid, line };
            
            return layout;
		});
	}

	private object FindResource(string key)
	{
		return Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
	}
}
