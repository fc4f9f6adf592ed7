using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ObmeLia.Controls;
using ObmeLia.Controls.AnimationPopups;
using ObmeLia.Controls.State;
using ObmeLia.ViewModels.Shop;
using ObmeLia.Views.Base;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;

namespace ObmeLia.Views.Shop;

public partial class OrderPage : BaseContentPage
{
	public OrderPage(OrderViewModel viewModel)
	{
		Resources.Add("OrderItemTemplate", LoadDataTemplate());
		InitializeComponent();
		BindingContext = viewModel;

		PosPopup.SetPopupHelper(viewModel.PositivePopupHelper);
		NegPopup.SetPopupHelper(viewModel.NegativePopupHelper);
	}

        private DataTemplate LoadDataTemplate() => new(delegate
        {
            Grid grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                RowDefinitions = 
				{
				    new RowDefinition(GridLength.Auto),
				    new RowDefinition(GridLength.Auto)
                }, ColumnSpacing = 16, RowSpacing = 8, Padding = new Thickness(0.0, 10.0)
            };
            grid.BackgroundColor = Colors.Transparent;
            Border border = new Border();
            border.SetValue(Grid.RowProperty, 0);
            border.SetValue(Grid.RowSpanProperty, 2);
            border.SetValue(Grid.ColumnProperty, 0);
            border.Padding = new Thickness(12.0);
            border.SetValue(VisualElement.BackgroundColorProperty, Application.Current.Resources["TextContrast"]);
            border.HorizontalOptions = LayoutOptions.Start;
            border.SetValue(Border.StrokeProperty, Application.Current.Resources["TextContrast"]);
            border.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
            {
                CornerRadius = new CornerRadius(12.0, 12.0, 12.0, 12.0)
            };
            border.VerticalOptions = LayoutOptions.End;
            Image image = new Image();
            image.HeightRequest = 52.0;
            image.HorizontalOptions = LayoutOptions.Start;
            image.SetBinding(Image.SourceProperty, new Binding("MainImageURL"));
            image.VerticalOptions = LayoutOptions.Center;
            image.WidthRequest = 52.0;
            border.Content = image;
            grid.Add(border);
            Label label = new Label();
            label.SetValue(Grid.RowProperty, 0);
            label.SetValue(Grid.ColumnProperty, 1);
            label.SetValue(Label.FontSizeProperty, (double)new OnIdiom<double> { Phone = 14.0, Default = 22.0 });
            label.Style = (Style)Application.Current.Resources["Label600Style"];
            label.SetBinding(Label.TextProperty, new Binding("Name"));
            label.SetValue(Label.TextColorProperty, Application.Current.Resources["White"]);
            label.VerticalOptions = LayoutOptions.End;
            grid.Add(label);
            Label label2 = new Label();
            label2.SetValue(Grid.RowProperty, 1);
            label2.SetValue(Grid.ColumnProperty, 1);
            label2.SetValue(Label.FontSizeProperty, (double)new OnIdiom<double> { Phone = 10.0, Default = 16.0 });
            label2.Style = (Style)Application.Current.Resources["Label400Style"];
            label2.SetBinding(Label.TextProperty, new Binding("ShortDescription"));
            label2.SetValue(Label.TextColorProperty, Application.Current.Resources["White"]);
            label2.VerticalOptions = LayoutOptions.Start;
            grid.Add(label2);
            Label label3 = new Label();
            label3.SetValue(Grid.RowProperty, 0);
            label3.SetValue(Grid.ColumnProperty, 2);
            label3.SetValue(Label.FontSizeProperty, (double)new OnIdiom<double> { Phone = 14.0, Default = 22.0 });
            label3.HorizontalOptions = LayoutOptions.End;
            label3.Style = (Style)Application.Current.Resources["Label400Style"];
            label3.SetBinding(Label.TextProperty, new Binding("QuantityString"));
            label3.SetValue(Label.TextColorProperty, Application.Current.Resources["White"]);
            label3.VerticalOptions = LayoutOptions.End;
            grid.Add(label3);
            CurrencyLabel currencyLabel = new CurrencyLabel();
            currencyLabel.SetValue(Grid.RowProperty, 1);
            currencyLabel.SetValue(Grid.ColumnProperty, 2);
            currencyLabel.SetBinding(CurrencyLabel.CurrencySymbolProperty, new Binding("CurrencySymbol"));
            currencyLabel.SetValue(CurrencyLabel.FontSizeProperty, (double)new OnIdiom<double> { Phone = 14.0, Default = 22.0 });
            currencyLabel.SetBinding(CurrencyLabel.PriceProperty, new Binding("Price"));
            currencyLabel.SetValue(CurrencyLabel.StyleProperty, Application.Current.Resources["Label600Style"]);
            currencyLabel.SetValue(CurrencyLabel.TextColorProperty, Application.Current.Resources["White"]);
            currencyLabel.VerticalOptions = LayoutOptions.Start;
            grid.Add(currencyLabel);
            return grid;
        });
}
