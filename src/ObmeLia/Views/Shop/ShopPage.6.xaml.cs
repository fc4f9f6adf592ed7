using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using ObmeLia.ApplicationResources;
using ObmeLia.Controls;
using ObmeLia.Helpers;
using ObmeLia.MarkupExtensions;
using ObmeLia.ViewModels.Shop;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Shop;

public partial class ShopPage : BaseContentPage
{
    public ShopPage()
	{
        BindingContext = new ShopViewModel();
		InitializeComponent();
    }

    private DataTemplate CreateProductTemplate() => new DataTemplate(CreateProductCell);

    private View CreateProductCell()
    {
        var cell = new Border
        {
            Padding = OnIdiom(new Thickness(16, 20, 16, 28), new Thickness(28, 28, 28, 32)),
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Start
        };
        cell.SetValue(VisualElement.BackgroundColorProperty, Resource("SurfaceSurfacemain"));
        cell.SetValue(Border.StrokeProperty, Resource("SurfaceDividerLight"));

        var content = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            },
            RowSpacing = 20
        };

        // Product image
        var image = new Image
        {
            HeightRequest = 140,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 140
        };
        image.SetBinding(Image.SourceProperty, "MainImage.ImageURL");

        var imageFrame = new Border
        {
            Padding = new Thickness(6, 10),
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Start,
            Content = new Grid { Children = { image } }
        };
        imageFrame.SetValue(VisualElement.BackgroundColorProperty, Resource("TextContrast"));
        BindOpenDetails(imageFrame);
        Grid.SetRow(imageFrame, 0);
        content.Children.Add(imageFrame);

        // Product name
        var nameLabel = new Label
        {
            FontSize = OnIdiom(16d, 24d),
            LineBreakMode = LineBreakMode.TailTruncation
        };
        BindOpenDetails(nameLabel);
        nameLabel.SetValue(VisualElement.StyleProperty, Resource("Label600Style"));
        nameLabel.SetBinding(Label.TextProperty, "Name");
        nameLabel.SetValue(Label.TextColorProperty, Resource("White"));
        Grid.SetRow(nameLabel, 1);
        content.Children.Add(nameLabel);

        // Short description
        var descriptionLabel = new Label
        {
            FontSize = OnIdiom(14d, 16d),
            HeightRequest = 80,
            MaxLines = 3
        };
        BindOpenDetails(descriptionLabel);
        descriptionLabel.SetValue(VisualElement.StyleProperty, Resource("Label400Style"));
        descriptionLabel.SetBinding(Label.TextProperty, "ShortDescription");
        descriptionLabel.SetValue(Label.TextColorProperty, Resource("TextSecondaryColor"));
        Grid.SetRow(descriptionLabel, 2);
        content.Children.Add(descriptionLabel);

        // Prices
        var priceGrid = new Grid
        {
            ColumnDefinitions = OnIdiom(
                new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star)),
                new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star))),
            ColumnSpacing = 8,
            HorizontalOptions = LayoutOptions.Fill,
            RowDefinitions = OnIdiom(
                new RowDefinitionCollection(new RowDefinition(GridLength.Star)),
                new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto))),
            RowSpacing = 2
        };
        Grid.SetRow(priceGrid, 3);

        var priceStack = new HorizontalStackLayout
        {
            Spacing = 5,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(priceStack, 0);
        Grid.SetColumn(priceStack, 0);

        var priceLabel = new CurrencyLabel { HorizontalOptions = LayoutOptions.Center };
        priceLabel.SetBinding(CurrencyLabel.CurrencySymbolProperty, "CurrencySymbol");
        priceLabel.SetValue(CurrencyLabel.FontSizeProperty, OnIdiom(18d, 32d));
        priceLabel.SetBinding(CurrencyLabel.PriceProperty, new Binding("Price", stringFormat: "{0:F2}"));
        priceLabel.SetValue(CurrencyLabel.StyleProperty, Resource("Label500Style"));
        priceLabel.SetValue(CurrencyLabel.TextColorProperty, Resource("White"));
        priceStack.Children.Add(priceLabel);

        var oldPriceLabel = new CurrencyLabel();
        oldPriceLabel.SetBinding(CurrencyLabel.CurrencySymbolProperty, "CurrencySymbol");
        oldPriceLabel.SetValue(CurrencyLabel.FontSizeProperty, OnIdiom(14d, 22d));
        oldPriceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("OldPrice", converter: Resource("ObjectToBooleanConverter") as IValueConverter));
        oldPriceLabel.SetBinding(CurrencyLabel.PriceProperty, new Binding("OldPrice", stringFormat: "{0:F2}"));
        oldPriceLabel.SetValue(CurrencyLabel.StyleProperty, Resource("Label400Style"));
        oldPriceLabel.SetValue(CurrencyLabel.TextColorProperty, Resource("TextSecondaryColor"));
        oldPriceLabel.SetValue(CurrencyLabel.TextDecorationsProperty, TextDecorations.Strikethrough);
        priceStack.Children.Add(oldPriceLabel);

        var discountLabel = new Label { FontSize = OnIdiom(12d, 14d) };
        discountLabel.SetValue(VisualElement.StyleProperty, Resource("Label400Style"));
        discountLabel.SetBinding(Label.TextProperty, "DisscountLabel");
        discountLabel.SetValue(Label.TextColorProperty, Resource("CoreSemanticSuccess300"));

        var discountBadge = new Border
        {
            Margin = new Thickness(0, 3, 0, 0),
            Padding = new Thickness(4),
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
            VerticalOptions = LayoutOptions.Center,
            Content = discountLabel
        };
        discountBadge.SetValue(VisualElement.BackgroundColorProperty, Resource("CoreSemanticSuccess500"));
        discountBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("DisscountLabel", converter: Resource("TextToBooleanConverter") as IValueConverter));
        discountBadge.SetValue(Border.StrokeProperty, Resource("CoreSemanticSuccess500"));
        priceStack.Children.Add(discountBadge);

        priceGrid.Children.Add(priceStack);

        var vatLabel = new Label
        {
            FontSize = OnIdiom(12d, 14d),
            HorizontalOptions = OnIdiom(LayoutOptions.End, LayoutOptions.Start),
            Text = AppResources.VATNoIncluded
        };
        Grid.SetRow(vatLabel, OnIdiom(0, 2));
        Grid.SetColumn(vatLabel, OnIdiom(3, 0));
        vatLabel.SetValue(VisualElement.StyleProperty, Resource("Label400Style"));
        vatLabel.SetValue(Label.TextColorProperty, Resource("TextTextDisabled"));
        priceGrid.Children.Add(vatLabel);

        content.Children.Add(priceGrid);

        // Buy button, shown until the product is in the cart
        var buyButton = new Button
        {
            Margin = new Thickness(0, 20, 0, 0),
            CornerRadius = OnIdiom(28, 40),
            FontFamily = SemiBoldFontFamily(),
            FontSize = OnIdiom(16d, 24d),
            HeightRequest = OnIdiom(56d, 80d),
            Text = AppResources.BuyNow,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.End
        };
        Grid.SetRow(buyButton, 4);
        buyButton.SetValue(VisualElement.BackgroundColorProperty, Resource("CoreSemanticAccent300"));
        buyButton.SetBinding(Button.CommandProperty, new Binding("AddToCartCommand", source: ShopViewModelSource()));
        buyButton.SetBinding(Button.CommandParameterProperty, new Binding("BindingContext", source: cell));
        buyButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ToCartAdded", converter: Resource("BoolInverseConverter") as IValueConverter));
        content.Children.Add(buyButton);

        // Cart actions, shown once the product is in the cart
        var cartGrid = new Grid
        {
            Margin = new Thickness(0, 20, 0, 0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.End
        };
        Grid.SetRow(cartGrid, 4);
        cartGrid.SetBinding(VisualElement.IsVisibleProperty, "ToCartAdded");

        var cartButton = new Button
        {
            Padding = new Thickness(20, 5),
            BackgroundColor = Colors.Transparent,
            BorderColor = Colors.White,
            BorderWidth = 1,
            CornerRadius = OnIdiom(16, 26),
            FontFamily = SemiBoldFontFamily(),
            FontSize = OnIdiom(14d, 18d),
            HeightRequest = OnIdiom(32d, 52d),
            HorizontalOptions = LayoutOptions.Start,
            MinimumHeightRequest = OnIdiom(32d, 52d),
            Text = AppResources.GoToCart,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        cartButton.SetBinding(Button.CommandProperty, new Binding("OpenCartCommand", source: ShopViewModelSource()));
        cartButton.SetBinding(Button.CommandParameterProperty, new Binding("BindingContext", source: cell));
        cartGrid.Children.Add(cartButton);

        var quantityPicker = new QuantityPicker { HorizontalOptions = LayoutOptions.End };
        quantityPicker.SetValue(QuantityPicker.ControlHeightRequestProperty, 52d);
        quantityPicker.SetValue(QuantityPicker.ControlWidthRequestProperty, 160d);
        quantityPicker.SetBinding(QuantityPicker.DeviceKitProperty, ".");
        quantityPicker.SetValue(QuantityPicker.MaxQuantityProperty, 99);
        quantityPicker.SetValue(QuantityPicker.MinQuantityProperty, 0);
        quantityPicker.SetBinding(QuantityPicker.QuantityProperty, new Binding("Quantity", BindingMode.TwoWay));
        cartGrid.Children.Add(quantityPicker);

        content.Children.Add(cartGrid);

        cell.Content = content;
        return cell;
    }

    private static void BindOpenDetails(BindableObject target)
    {
        target.SetBinding(CommandExtension.CommandProperty, new Binding("OpenProductDetailsCommand", source: ShopViewModelSource()));
        target.SetBinding(CommandExtension.CommandParameterProperty, new Binding("."));
    }

    private static RelativeBindingSource ShopViewModelSource() =>
        new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ShopViewModel));

    private static string SemiBoldFontFamily() =>
        ((IMarkupExtension<string>)new FontFamilyFromWeightExtension
        {
            FontFamily = "GolosText",
            FontWeight = MarkupExtensions.FontWeight.W600
        }).ProvideValue(null!);

    private static T OnIdiom<T>(T phone, T other) =>
        DeviceInfo.Current.Idiom == DeviceIdiom.Phone ? phone : other;

    private object? Resource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        Application.Current?.Resources.TryGetValue(key, out value);
        return value;
    }
}
