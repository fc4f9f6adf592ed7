using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using ObmeLia.Controls;
using ObmeLia.Helpers;
using ObmeLia.ViewModels.Shop;
using ObmeLia.Views.Base;
using System.Diagnostics;

namespace ObmeLia.Views.Shop;
public partial class CartPage : BaseContentPage
{
    public CartPage()
    {
        Debug.WriteLine($"{nameof(CartViewModel)} is being instantiated!");
        BindingContext = ViewModel = new CartViewModel();
        InitializeComponent();
    }

    private sealed partial class jg
    {
        internal object LoadDataTemplate()
        {
            bool isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;

            var cell = new Border
            {
                Padding = new Thickness(3),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
            };
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            ((INameScope)nameScope).RegisterName("ContentViewCell", cell);
            cell.StyleId = "ContentViewCell";
            cell.SetValue(VisualElement.BackgroundColorProperty, GetResource("SurfaceSurfacemain"));
            cell.SetValue(Border.StrokeProperty, GetResource("SurfaceDividerLight"));

            var layout = new Grid
            {
                Padding = new Thickness(10, 12),
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                },
                ColumnSpacing = 12,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                },
                RowSpacing = 8,
            };

            var imageFrame = new Border
            {
                Padding = new Thickness(12),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
            };
            Grid.SetRow(imageFrame, 0);
            Grid.SetRowSpan(imageFrame, 3);
            Grid.SetColumn(imageFrame, 0);
            imageFrame.SetValue(VisualElement.BackgroundColorProperty, GetResource("TextContrast"));
            imageFrame.SetValue(Border.StrokeProperty, GetResource("TextContrast"));

            var productImage = new Image
            {
                HeightRequest = 88,
                WidthRequest = 88,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
            };
            productImage.SetBinding(Image.SourceProperty, new Binding("MainImageURL"));
            imageFrame.Content = productImage;
            layout.Children.Add(imageFrame);

            var nameLabel = new Label { FontSize = isPhone ? 14 : 22 };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetValue(VisualElement.StyleProperty, GetResource("Label600Style"));
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            nameLabel.SetValue(Label.TextColorProperty, GetResource("White"));
            layout.Children.Add(nameLabel);

            var removeButton = new Image
            {
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("remove_cartitem.png"),
            };
            Grid.SetColumn(removeButton, 2);
            removeButton.SetBinding(CommandExtension.CommandProperty,
                new Binding("RemoveItemCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CartViewModel))));
            removeButton.SetBinding(CommandExtension.CommandParameterProperty, new Binding("BindingContext", source: cell));
            layout.Children.Add(removeButton);

            var detailsGrid = new Grid
            {
                ColumnDefinitions = isPhone
                    ? new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star))
                    : new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto)),
                ColumnSpacing = 48,
                RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star)),
            };
            Grid.SetRow(detailsGrid, 1);
            Grid.SetColumn(detailsGrid, 1);
            Grid.SetColumnSpan(detailsGrid, 2);

            var priceLabel = new CurrencyLabel();
            Grid.SetRow(priceLabel, 0);
            Grid.SetColumn(priceLabel, 0);
            priceLabel.SetBinding(CurrencyLabel.CurrencySymbolProperty, new Binding("CurrencySymbol"));
            priceLabel.SetValue(CurrencyLabel.FontSizeProperty, isPhone ? 14d : 22d);
            priceLabel.SetBinding(CurrencyLabel.PriceProperty, new Binding("Price"));
            priceLabel.SetValue(CurrencyLabel.StyleProperty, GetResource("Label400Style"));
            priceLabel.SetValue(CurrencyLabel.TextColorProperty, GetResource("White"));
            detailsGrid.Children.Add(priceLabel);

            var quantityPicker = new QuantityPicker();
            Grid.SetRow(quantityPicker, isPhone ? 1 : 0);
            Grid.SetColumn(quantityPicker, 1);
            quantityPicker.SetValue(View.MarginProperty, new Thickness(0, 5, 0, 0));
            quantityPicker.SetValue(QuantityPicker.ControlHeightRequestProperty, 32d);
            quantityPicker.SetValue(QuantityPicker.ControlWidthRequestProperty, 104d);
            quantityPicker.SetBinding(QuantityPicker.DeviceKitProperty, new Binding("."));
            quantityPicker.SetValue(QuantityPicker.MaxQuantityProperty, 99);
            quantityPicker.SetValue(QuantityPicker.MinQuantityProperty, 0);
            quantityPicker.SetBinding(QuantityPicker.QuantityProperty, new Binding("Quantity"));
            detailsGrid.Children.Add(quantityPicker);

            layout.Children.Add(detailsGrid);
            cell.Content = layout;
            return cell;
        }

        private static object GetResource(string key) =>
            Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
    }
}
