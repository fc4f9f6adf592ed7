using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

using ObmeLia.Controls;
using ObmeLia.ViewModels.Shop;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Shop;

public partial class ShopPage : BaseContentPage {

    public ShopPage() {
        InitializeComponent();
    }

    private DataTemplate CreateOptionTemplate() {
        return new DataTemplate(() => {
            bool isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;
            bool isWindows = DeviceInfo.Platform == DevicePlatform.WinUI;

            var cell = new Border {
                StyleId = "ContentViewCell",
                Margin = new Thickness(5, 0),
                Padding = new Thickness(16, 12),
                HorizontalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Start
            };
            cell.SetValue(VisualElement.BackgroundColorProperty, FindResource("SurfaceSurfacemain"));
            cell.SetValue(Border.StrokeProperty, FindResource("SeparatorColor"));

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("ChooseOptionCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ShopViewModel))));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            cell.GestureRecognizers.Add(tap);

            var selectedTrigger = new DataTrigger(typeof(Border)) {
                Binding = new Binding("IsSelected"),
                Value = true
            };
            selectedTrigger.Setters.Add(new Setter { Property = Border.StrokeProperty, Value = FindResource("ControlsBorderActive") });
            selectedTrigger.Setters.Add(new Setter { Property = Border.StrokeThicknessProperty, Value = 2d });
            cell.Triggers.Add(selectedTrigger);

            var grid = new Grid {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(16)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)),
                ColumnSpacing = 12,
                HeightRequest = 44
            };

            var coinsImage = new Image {
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Fill,
                Source = ImageSource.FromFile("coins_small_blue.png"),
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 16
            };
            Grid.SetColumn(coinsImage, 0);
            grid.Children.Add(coinsImage);

            var amountLabel = new Label {
                Margin = new Thickness(4, 0, 0, 0),
                FontSize = isPhone ? 16 : 24,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(amountLabel, 1);
            amountLabel.SetValue(VisualElement.StyleProperty, FindResource("Label600Style"));
            amountLabel.SetBinding(Label.TextProperty, new Binding("Amount", stringFormat: "{0:#,0}"));
            grid.Children.Add(amountLabel);

            var discountBadge = new Border {
                HeightRequest = isPhone ? 20 : 30,
                HorizontalOptions = LayoutOptions.Fill,
                IsVisible = false,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(isPhone ? 10 : 15) },
                StrokeThickness = 0,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(discountBadge, 2);
            discountBadge.SetValue(VisualElement.BackgroundColorProperty, FindResource("CoreSemanticSuccess300"));
            discountBadge.SetValue(Border.StrokeProperty, FindResource("SurfaceHigh"));

            var discountTrigger = new DataTrigger(typeof(Border)) {
                Binding = new Binding("Discount", converter: FindResource("ObjectToBooleanConverter") as IValueConverter),
                Value = true
            };
            discountTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            discountBadge.Triggers.Add(discountTrigger);

            var discountGrid = new Grid {
                Padding = new Thickness(10, 0),
                HeightRequest = isPhone ? 20 : 30
            };

            var discountLabel = new Label {
                FontSize = isPhone ? 10 : 14,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            discountLabel.SetValue(VisualElement.StyleProperty, FindResource("Label600Style"));
            discountLabel.SetBinding(Label.TextProperty, new Binding("Discount", stringFormat: "-{0}% off"));
            discountLabel.SetValue(Label.TextColorProperty, FindResource("TextContrast"));
            discountGrid.Children.Add(discountLabel);

            discountBadge.Content = discountGrid;
            grid.Children.Add(discountBadge);

            var localPriceLabel = new Label {
                FontSize = isPhone ? 16 : 24,
                HorizontalOptions = LayoutOptions.Start,
                IsVisible = !isWindows,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(localPriceLabel, 3);
            localPriceLabel.SetValue(VisualElement.StyleProperty, FindResource("Label400Style"));
            localPriceLabel.SetBinding(Label.TextProperty, new Binding("LocalPrice", stringFormat: "{0:F2}"));
            grid.Children.Add(localPriceLabel);

            var currencyLabel = new CurrencyLabel();
            Grid.SetColumn(currencyLabel, 3);
            currencyLabel.SetBinding(CurrencyLabel.CurrencySymbolProperty, new Binding("CurrencySymbol"));
            currencyLabel.SetValue(CurrencyLabel.FontSizeProperty, isPhone ? 16d : 24d);
            currencyLabel.SetValue(VisualElement.IsVisibleProperty, isWindows);
            currencyLabel.SetBinding(CurrencyLabel.PriceProperty, new Binding("Price", stringFormat: "{0:F2}"));
            currencyLabel.SetValue(CurrencyLabel.StyleProperty, FindResource("Label400Style"));
            currencyLabel.SetValue(CurrencyLabel.TextColorProperty, FindResource("White"));
            grid.Children.Add(currencyLabel);

            var selectionImage = new Image {
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Start,
                Source = ImageSource.FromFile("radiobutton.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24
            };
            Grid.SetColumn(selectionImage, 4);

            var selectionTrigger = new DataTrigger(typeof(Image)) {
                Binding = new Binding("IsSelected"),
                Value = true
            };
            selectionTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("radiobutton_selected.png") });
            selectionImage.Triggers.Add(selectionTrigger);
            grid.Children.Add(selectionImage);

            cell.Content = grid;
            return cell;
        });
    }

    private object FindResource(string key) {
        if (Resources != null && Resources.TryGetValue(key, out var pageValue)) {
            return pageValue;
        }
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue)) {
            return appValue;
        }
        return null;
    }
}
