/*
 * Shows an order's details page and builds, in code, the row shown for each device kit in its
 * list. The constructor binds the page to its view model, hides the navigation back button and
 * gives the DeviceKitsLayout list a template whose factory creates one grid per item. Each row
 * binds its content to the item it shows. Its tap command comes from the page's
 * OrderDetailsViewModel, with the row's item passed as the parameter. Colours and styles are read
 * from the application resources, and font sizes depend on whether the device is a phone.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using ObmeLia.Controls;
using ObmeLia.Helpers;
using ObmeLia.ViewModels.Account;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Account;

public partial class OrderDetailsPage : BaseContentPage
{
    public OrderDetailsPage(OrderDetailsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        #pragma warning disable BDI1005
        NavigationPage.SetHasBackButton(this, false);
        #pragma warning restore BDI1005
        // The DataTemplate calls CreateView once per item, so one template instance yields a
        // separate view tree for every device kit.
        BindableLayout.SetItemTemplate(DeviceKitsLayout, new DataTemplate(new OrderItemTemplate().CreateView));
    }

    private sealed partial class OrderItemTemplate
    {
        /// <summary>
        /// Bindings without an explicit source resolve against the BindingContext the layout gives
        /// the returned grid, which is the item being shown.
        /// </summary>
        internal object CreateView()
        {
            // Column 0 holds the image across both rows. Column 1 stacks the name over the
            // description. Column 2 stacks the quantity over the price.
            var cell = new Grid
            {
                StyleId = "ContentViewCell",
                Padding = new Thickness(0, 10),
                BackgroundColor = Colors.Transparent,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                ColumnSpacing = 16,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                RowSpacing = 8
            };

            // FindAncestorBindingContext walks up the visual tree to the first ancestor whose
            // BindingContext is an OrderDetailsViewModel. The command therefore comes from the
            // page's view model rather than from the item.
            cell.SetBinding(CommandExtension.CommandProperty,
                new Binding("OpenDeviceKitDetailsCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(OrderDetailsViewModel))));
            // The parameter is the cell's own BindingContext, so the command receives the device
            // kit this row displays.
            cell.SetBinding(CommandExtension.CommandParameterProperty, new Binding("BindingContext", source: cell));

            var imageFrame = new Border
            {
                Padding = new Thickness(12),
                HorizontalOptions = LayoutOptions.Start,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(imageFrame, 0);
            // Spanning both rows lets the image frame sit beside the name and description
            // together.
            Grid.SetRowSpan(imageFrame, 2);
            Grid.SetColumn(imageFrame, 0);
            // Resource values are looked up once, when the cell is built, and set as plain values,
            // so later changes to the application resources do not reach existing rows.
            imageFrame.SetValue(VisualElement.BackgroundColorProperty, FindResource("TextContrast"));
            imageFrame.SetValue(Border.StrokeProperty, FindResource("TextContrast"));

            var image = new Image
            {
                HeightRequest = 52,
                WidthRequest = 52,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // The image source comes from the item's MainImageURL.
            image.SetBinding(Image.SourceProperty, new Binding("MainImageURL"));
            imageFrame.Content = image;
            cell.Children.Add(imageFrame);

            var nameLabel = new Label
            {
                FontSize = IdiomFontSize(14, 22),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetValue(VisualElement.StyleProperty, FindResource("Label600Style"));
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            nameLabel.SetValue(Label.TextColorProperty, FindResource("White"));
            cell.Children.Add(nameLabel);

            var descriptionLabel = new Label
            {
                FontSize = IdiomFontSize(10, 16),
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(descriptionLabel, 1);
            Grid.SetColumn(descriptionLabel, 1);
            descriptionLabel.SetValue(VisualElement.StyleProperty, FindResource("Label400Style"));
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("ShortDescription"));
            descriptionLabel.SetValue(Label.TextColorProperty, FindResource("White"));
            cell.Children.Add(descriptionLabel);

            var quantityLabel = new Label
            {
                FontSize = IdiomFontSize(14, 22),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(quantityLabel, 0);
            Grid.SetColumn(quantityLabel, 2);
            quantityLabel.SetValue(VisualElement.StyleProperty, FindResource("Label400Style"));
            // The quantity is bound as preformatted text, so its format is decided by the item.
            quantityLabel.SetBinding(Label.TextProperty, new Binding("QuantityString"));
            quantityLabel.SetValue(Label.TextColorProperty, FindResource("White"));
            cell.Children.Add(quantityLabel);

            var priceLabel = new CurrencyLabel
            {
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(priceLabel, 1);
            Grid.SetColumn(priceLabel, 2);
            priceLabel.SetBinding(CurrencyLabel.CurrencySymbolProperty, new Binding("CurrencySymbol"));
            // The price uses the same phone or other sizing as the name: 14 on a phone and 22
            // elsewhere.
            priceLabel.SetValue(CurrencyLabel.FontSizeProperty, IdiomFontSize(14, 22));
            priceLabel.SetBinding(CurrencyLabel.PriceProperty, new Binding("Price"));
            priceLabel.SetValue(CurrencyLabel.StyleProperty, FindResource("Label600Style"));
            priceLabel.SetValue(CurrencyLabel.TextColorProperty, FindResource("White"));
            cell.Children.Add(priceLabel);

            return cell;
        }

        /// <summary>
        /// Picks the first size only for the Phone idiom. For example, IdiomFontSize(10, 16) gives
        /// 10 on a phone and 16 on a tablet or desktop.
        /// </summary>
        private static double IdiomFontSize(double phone, double other)
            => DeviceInfo.Idiom == DeviceIdiom.Phone ? phone : other;

        private static object FindResource(string key)
        {
            // Stays null when there is no current application, because the null-conditional call
            // is skipped. It also stays null when the key is absent, since TryGetValue then
            // outputs the default value.
            object value = null;
            Application.Current?.Resources.TryGetValue(key, out value);
            return value;
        }
    }
}
