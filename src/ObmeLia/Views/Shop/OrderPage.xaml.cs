/*
 * Builds the order page: it registers a code-built item template in the page resources, loads the
 * markup, binds the page to the order view model and passes that view model's popup helpers to the
 * two popups. Each item the template produces is a two-row grid with the product image on the
 * left, name and short description in the middle, and quantity and price on the right. Colors and
 * styles come from application resources.
 */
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
		// The template is added before InitializeComponent so it is already in the page's
		// resources while the page's markup is loaded.
		Resources.Add("OrderItemTemplate", CreateOrderItemTemplate());
		InitializeComponent();
		BindingContext = viewModel;

		// PosPopup and NegPopup are set by InitializeComponent, so these calls must come after it.
		PosPopup.SetPopupHelper(viewModel.PositivePopupHelper);
		NegPopup.SetPopupHelper(viewModel.NegativePopupHelper);
	}

        /// <summary>
        /// The delegate runs once for each item the template realizes. Bindings are relative to
        /// that item's binding context.
        /// </summary>
        private DataTemplate CreateOrderItemTemplate() => new(delegate
        {
            // Columns are image (Auto), text (Star, taking the remaining width) and quantity/price
            // (Auto). The two Auto rows let the middle text sit on either side of the row
            // boundary.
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
            // The border spans both rows in column 0, so the image box is as tall as the two text
            // rows together.
            Border border = new Border();
            border.SetValue(Grid.RowProperty, 0);
            border.SetValue(Grid.RowSpanProperty, 2);
            border.SetValue(Grid.ColumnProperty, 0);
            border.Padding = new Thickness(12.0);
            // Colors are fetched once with SetValue rather than as dynamic resources. Items
            // already created keep the value they got. The stroke uses the same color as the fill,
            // so no separate edge shows.
            border.SetValue(VisualElement.BackgroundColorProperty, Application.Current.Resources["TextContrast"]);
            border.HorizontalOptions = LayoutOptions.Start;
            border.SetValue(Border.StrokeProperty, Application.Current.Resources["TextContrast"]);
            border.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
            {
                CornerRadius = new CornerRadius(12.0, 12.0, 12.0, 12.0)
            };
            border.VerticalOptions = LayoutOptions.End;
            // The image is fixed at 52 by 52 and sits inside the border's 12 padding, giving a
            // 76-unit box.
            Image image = new Image();
            image.HeightRequest = 52.0;
            image.HorizontalOptions = LayoutOptions.Start;
            image.SetBinding(Image.SourceProperty, new Binding("MainImageURL"));
            image.VerticalOptions = LayoutOptions.Center;
            image.WidthRequest = 52.0;
            border.Content = image;
            grid.Add(border);
            // The name is pinned to the bottom of row 0 and the description to the top of row 1,
            // so the two lines meet at the row boundary.
            Label nameLabel = new Label();
            nameLabel.SetValue(Grid.RowProperty, 0);
            nameLabel.SetValue(Grid.ColumnProperty, 1);
            // The cast to double picks the value for the current idiom: 14 on a phone, 22
            // otherwise.
            nameLabel.SetValue(Label.FontSizeProperty, (double)new OnIdiom<double> { Phone = 14.0, Default = 22.0 });
            nameLabel.Style = (Style)Application.Current.Resources["Label600Style"];
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            nameLabel.SetValue(Label.TextColorProperty, Application.Current.Resources["White"]);
            nameLabel.VerticalOptions = LayoutOptions.End;
            grid.Add(nameLabel);
            Label descriptionLabel = new Label();
            descriptionLabel.SetValue(Grid.RowProperty, 1);
            descriptionLabel.SetValue(Grid.ColumnProperty, 1);
            descriptionLabel.SetValue(Label.FontSizeProperty, (double)new OnIdiom<double> { Phone = 10.0, Default = 16.0 });
            descriptionLabel.Style = (Style)Application.Current.Resources["Label400Style"];
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("ShortDescription"));
            descriptionLabel.SetValue(Label.TextColorProperty, Application.Current.Resources["White"]);
            descriptionLabel.VerticalOptions = LayoutOptions.Start;
            grid.Add(descriptionLabel);
            // The quantity shows QuantityString as given. It is right-aligned in the Auto column.
            Label quantityLabel = new Label();
            quantityLabel.SetValue(Grid.RowProperty, 0);
            quantityLabel.SetValue(Grid.ColumnProperty, 2);
            quantityLabel.SetValue(Label.FontSizeProperty, (double)new OnIdiom<double> { Phone = 14.0, Default = 22.0 });
            quantityLabel.HorizontalOptions = LayoutOptions.End;
            quantityLabel.Style = (Style)Application.Current.Resources["Label400Style"];
            quantityLabel.SetBinding(Label.TextProperty, new Binding("QuantityString"));
            quantityLabel.SetValue(Label.TextColorProperty, Application.Current.Resources["White"]);
            quantityLabel.VerticalOptions = LayoutOptions.End;
            grid.Add(quantityLabel);
            // The price is set from the Price and CurrencySymbol bindings and placed below the
            // quantity in column 2.
            CurrencyLabel currencyLabel = new CurrencyLabel();
            currencyLabel.SetValue(Grid.RowProperty, 1);
            currencyLabel.SetValue(Grid.ColumnProperty, 2);
            currencyLabel.SetBinding(CurrencyLabel.CurrencySymbolProperty, new Binding("CurrencySymbol"));
            currencyLabel.SetValue(CurrencyLabel.FontSizeProperty, (double)new OnIdiom<double> { Phone = 14.0, Default = 22.0 });
            currencyLabel.SetBinding(CurrencyLabel.PriceProperty, new Binding("Price"));
            // The style is set through SetValue on CurrencyLabel.StyleProperty, unlike the labels
            // above, which assign Style directly.
            currencyLabel.SetValue(CurrencyLabel.StyleProperty, Application.Current.Resources["Label600Style"]);
            currencyLabel.SetValue(CurrencyLabel.TextColorProperty, Application.Current.Resources["White"]);
            currencyLabel.VerticalOptions = LayoutOptions.Start;
            grid.Add(currencyLabel);
            return grid;
        });
}
