/*
 * Builds a product-details page in code, bound to a view model's DeviceKit for name, prices,
 * discount, description, images and properties. The device idiom is read once: phones get one
 * column with the gallery above the details, while other idioms get two columns with the gallery
 * in the left column. InitializeComponent stacks a background, the content grid, both tab bars and
 * an offline overlay that a trigger shows when IsInternetConnectionOff matches "True". Styles and
 * colors come from application resources through SetStaticResource.
 */
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using ObmeLia.ApplicationResources;
using ObmeLia.Controls;
using ObmeLia.Converters;
using ObmeLia.ViewModels.Account;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Account;

public partial class ProductDetailsPage : BaseContentPage
{
    private Grid MainGrid;
    /// <summary>
    /// Each gallery has its own indicator, and only one gallery is visible for a given idiom.
    /// </summary>
    private Microsoft.Maui.Controls.IndicatorView SideIndicatorView;
    private Microsoft.Maui.Controls.IndicatorView TopIndicatorView;

    public ProductDetailsPage()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        bool isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;

        var textToBooleanConverter = new TextToBooleanConverter();
        Resources = new ResourceDictionary
        {
            { "ObjectToBooleanConverter", new ObjectToBooleanConverter() },
            { "TextToBooleanConverter", textToBooleanConverter }
        };

        SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, false);
        BackgroundColor = Colors.Transparent;
        Shell.SetBackButtonBehavior(this, new BackButtonBehavior { IsVisible = false });

        var rootGrid = new Grid
        {
            Margin = DeviceInfo.Platform == DevicePlatform.iOS ? new Thickness(0, -48, 0, -34) : new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        rootGrid.Children.Add(new BlurredEllipseView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        });

        MainGrid = new Grid
        {
            Padding = isPhone ? new Thickness(16, 0, 16, 80) : new Thickness(90, 0, 16, 0),
            MaximumWidthRequest = 946,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            },
            RowSpacing = 20,
            VerticalOptions = LayoutOptions.Fill
        };

        var navigationBar = new NavigationBar();
        navigationBar.SetBinding(NavigationBar.TitleProperty, "DeviceKit.Name");
        navigationBar.SetBinding(NavigationBar.BackButtonCommandProperty, "BackCommand");
        navigationBar.SetValue(NavigationBar.IsArrowVisibleProperty, true);
        Grid.SetRow(navigationBar, 0);
        MainGrid.Children.Add(navigationBar);

        var scrollView = new ScrollView
        {
            Margin = isPhone ? new Thickness(0) : new Thickness(-20, 0),
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            VerticalScrollBarVisibility = DeviceInfo.Platform == DevicePlatform.WinUI
                ? ScrollBarVisibility.Default
                : ScrollBarVisibility.Never
        };
        Grid.SetRow(scrollView, 1);

        var contentGrid = new Grid
        {
            Padding = isPhone ? new Thickness(0) : new Thickness(20, 0),
            ColumnDefinitions = isPhone
                ? new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star))
                : new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star)),
            ColumnSpacing = 48
        };

        // Gallery shown beside the details on larger screens
        SideIndicatorView = new Microsoft.Maui.Controls.IndicatorView
        {
            HorizontalOptions = LayoutOptions.Center,
            IndicatorSize = 9,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(SideIndicatorView, 1);
        SetStaticResource(SideIndicatorView, Microsoft.Maui.Controls.IndicatorView.IndicatorColorProperty, "SurfaceSurfaceHigh");
        SetStaticResource(SideIndicatorView, Microsoft.Maui.Controls.IndicatorView.SelectedIndicatorColorProperty, "CoreNeutral200");

        var sideCarousel = new CarouselView
        {
            IndicatorView = SideIndicatorView,
            VerticalOptions = LayoutOptions.Fill,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
            ItemTemplate = new DataTemplate(LoadTabletImageTemplate)
        };
        Grid.SetRow(sideCarousel, 0);
        sideCarousel.SetBinding(ItemsView.ItemsSourceProperty, "DeviceKit.Images");

        var sideGalleryGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            },
            RowSpacing = 0,
            VerticalOptions = LayoutOptions.Fill
        };
        sideGalleryGrid.Children.Add(sideCarousel);
        sideGalleryGrid.Children.Add(SideIndicatorView);

        var sideGallery = new Border
        {
            Margin = new Thickness(0, 24, 0, 0),
            Padding = new Thickness(12, 0, 12, 10),
            HeightRequest = 220,
            HorizontalOptions = LayoutOptions.Fill,
            IsVisible = !isPhone,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(24) },
            VerticalOptions = LayoutOptions.Start,
            Content = sideGalleryGrid
        };
        Grid.SetColumn(sideGallery, 0);
        SetStaticResource(sideGallery, VisualElement.BackgroundColorProperty, "TextContrast");
        SetStaticResource(sideGallery, Border.StrokeProperty, "TextContrast");
        contentGrid.Children.Add(sideGallery);

        var detailsLayout = new VerticalStackLayout
        {
            Padding = new Thickness(0, 0, 0, 10)
        };
        Grid.SetColumn(detailsLayout, isPhone ? 0 : 1);

        // Gallery shown above the details on phones
        TopIndicatorView = new Microsoft.Maui.Controls.IndicatorView
        {
            HorizontalOptions = LayoutOptions.Center,
            IndicatorSize = 9,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(TopIndicatorView, 1);
        SetStaticResource(TopIndicatorView, Microsoft.Maui.Controls.IndicatorView.IndicatorColorProperty, "SurfaceSurfaceHigh");
        SetStaticResource(TopIndicatorView, Microsoft.Maui.Controls.IndicatorView.SelectedIndicatorColorProperty, "CoreNeutral200");

        var topCarousel = new CarouselView
        {
            IndicatorView = TopIndicatorView,
            VerticalOptions = LayoutOptions.Fill,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
            ItemTemplate = new DataTemplate(LoadPhoneImageTemplate)
        };
        Grid.SetRow(topCarousel, 0);
        topCarousel.SetBinding(ItemsView.ItemsSourceProperty, "DeviceKit.Images");

        var topGalleryGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            },
            RowSpacing = 0,
            VerticalOptions = LayoutOptions.Fill
        };
        topGalleryGrid.Children.Add(topCarousel);
        topGalleryGrid.Children.Add(TopIndicatorView);

        var topGallery = new Border
        {
            Padding = new Thickness(12, 0, 12, 10),
            HeightRequest = 220,
            HorizontalOptions = LayoutOptions.Fill,
            IsVisible = isPhone,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(24) },
            VerticalOptions = LayoutOptions.End,
            Content = topGalleryGrid
        };
        SetStaticResource(topGallery, VisualElement.BackgroundColorProperty, "TextContrast");
        SetStaticResource(topGallery, Border.StrokeProperty, "TextContrast");
        detailsLayout.Children.Add(topGallery);

        var nameLabel = new Label
        {
            Margin = isPhone ? new Thickness(0, 24, 0, 0) : new Thickness(0),
            FontSize = 26
        };
        SetStaticResource(nameLabel, VisualElement.StyleProperty, "Label600Style");
        nameLabel.SetBinding(Label.TextProperty, "DeviceKit.Name");
        SetStaticResource(nameLabel, Label.TextColorProperty, "White");
        detailsLayout.Children.Add(nameLabel);

        var priceLayout = new HorizontalStackLayout
        {
            Margin = new Thickness(0, 10, 0, 0),
            Spacing = 8
        };

        var priceLabel = new CurrencyLabel();
        priceLabel.SetBinding(CurrencyLabel.CurrencySymbolProperty, "DeviceKit.CurrencySymbol");
        priceLabel.SetValue(CurrencyLabel.FontSizeProperty, isPhone ? 18d : 32d);
        priceLabel.SetBinding(CurrencyLabel.PriceProperty, "DeviceKit.Price");
        SetStaticResource(priceLabel, CurrencyLabel.StyleProperty, "Label500Style");
        SetStaticResource(priceLabel, CurrencyLabel.TextColorProperty, "White");
        priceLayout.Children.Add(priceLabel);

        var oldPriceLabel = new CurrencyLabel();
        oldPriceLabel.SetBinding(CurrencyLabel.CurrencySymbolProperty, "DeviceKit.CurrencySymbol");
        oldPriceLabel.SetValue(CurrencyLabel.FontSizeProperty, isPhone ? 14d : 22d);
        oldPriceLabel.SetBinding(CurrencyLabel.PriceProperty, "DeviceKit.OldPrice");
        SetStaticResource(oldPriceLabel, CurrencyLabel.StyleProperty, "Label400Style");
        SetStaticResource(oldPriceLabel, CurrencyLabel.TextColorProperty, "TextSecondaryColor");
        oldPriceLabel.SetValue(CurrencyLabel.TextDecorationsProperty, TextDecorations.Strikethrough);
        priceLayout.Children.Add(oldPriceLabel);

        var discountLabel = new Label
        {
            FontSize = isPhone ? 12 : 18
        };
        discountLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("DeviceKit.DiscountLabel", converter: textToBooleanConverter));
        SetStaticResource(discountLabel, VisualElement.StyleProperty, "Label400Style");
        discountLabel.SetBinding(Label.TextProperty, "DeviceKit.DiscountLabel");
        SetStaticResource(discountLabel, Label.TextColorProperty, "CoreSemanticSuccess300");

        var discountBadge = new Border
        {
            Padding = new Thickness(4),
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
            VerticalOptions = LayoutOptions.Center,
            Content = discountLabel
        };
        SetStaticResource(discountBadge, VisualElement.BackgroundColorProperty, "CoreSemanticSuccess500");
        SetStaticResource(discountBadge, Border.StrokeProperty, "CoreSemanticSuccess500");
        priceLayout.Children.Add(discountBadge);
        detailsLayout.Children.Add(priceLayout);

        var descriptionLabel = new Label
        {
            Margin = new Thickness(0, 16, 0, 0),
            FontSize = isPhone ? 14 : 22
        };
        SetStaticResource(descriptionLabel, VisualElement.StyleProperty, "Label400Style");
        descriptionLabel.SetBinding(Label.TextProperty, "DeviceKit.Description");
        SetStaticResource(descriptionLabel, Label.TextColorProperty, "TextSecondaryColor");
        detailsLayout.Children.Add(descriptionLabel);

        var detailsTitleLabel = new Label
        {
            Margin = new Thickness(0, 32, 0, 0),
            FontSize = isPhone ? 10 : 16
        };
        SetStaticResource(detailsTitleLabel, VisualElement.StyleProperty, "Label500Style");
        detailsTitleLabel.Text = AppResources.Details;
        SetStaticResource(detailsTitleLabel, Label.TextColorProperty, "TextSecondaryColor");
        detailsLayout.Children.Add(detailsTitleLabel);

        var separator = new BoxView
        {
            Margin = new Thickness(0, 12, 0, 0),
            HeightRequest = 1,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.End
        };
        SetStaticResource(separator, VisualElement.BackgroundColorProperty, "SeparatorColor");
        detailsLayout.Children.Add(separator);

        var propertiesLayout = new StackLayout();
        propertiesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "DeviceKit.Properties");
        BindableLayout.SetItemTemplate(propertiesLayout, CreatePropertyTemplate());
        detailsLayout.Children.Add(propertiesLayout);

        contentGrid.Children.Add(detailsLayout);
        scrollView.Content = contentGrid;
        MainGrid.Children.Add(scrollView);
        rootGrid.Children.Add(MainGrid);

        rootGrid.Children.Add(new CustomTabBar
        {
            IsVisible = isPhone,
            VerticalOptions = LayoutOptions.End
        });

        rootGrid.Children.Add(new CustomTabBarWinUI
        {
            IsVisible = !isPhone
        });

        var offlineTrigger = new DataTrigger(typeof(DisableINetConnectionView))
        {
            Binding = new Binding("IsInternetConnectionOff"),
            Value = "True"
        };
        offlineTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });

        var offlineView = new DisableINetConnectionView
        {
            HorizontalOptions = LayoutOptions.Fill,
            IsVisible = false,
            VerticalOptions = LayoutOptions.Fill
        };
        offlineView.Triggers.Add(offlineTrigger);
        rootGrid.Children.Add(offlineView);

        Content = rootGrid;
    }

    /// <summary>
    /// Both carousels build their items the same way, each image bound to an item's ImageURL.
    /// </summary>
    private object LoadTabletImageTemplate() => LoadPhoneImageTemplate();

    private object LoadPhoneImageTemplate()
    {
        var image = new Image { Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
        image.SetBinding(Image.SourceProperty, "ImageURL");
        return image;
    }

    /// <summary>
    /// Each property row shows Name and Value in two columns, with a separator line below.
    /// </summary>
    private DataTemplate CreatePropertyTemplate()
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

            var nameLabel = new Label
            {
                FontSize = DeviceInfo.Idiom == DeviceIdiom.Phone ? 14 : 22,
                Style = (Style)FindResource("Label600Style"),
                TextColor = (Color)FindResource("White")
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            grid.Add(nameLabel, 0);

            var valueLabel = new Label
            {
                FontSize = DeviceInfo.Idiom == DeviceIdiom.Phone ? 14 : 22,
                Style = (Style)FindResource("Label400Style"),
                TextColor = (Color)FindResource("White"),
                VerticalOptions = LayoutOptions.Start
            };
            valueLabel.SetBinding(Label.TextProperty, new Binding("Value"));
            grid.Add(valueLabel, 1);

            var line = new BoxView
            {
                BackgroundColor = (Color)FindResource("SeparatorColor"),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End
            };

            return new VerticalStackLayout { grid, line };
        });
    }

    private object FindResource(string key)
    {
        // Keys not in the page's own dictionary are read from the application's resources.
        return Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
    }

    private static void SetStaticResource(BindableObject target, BindableProperty property, string key)
    {
        // When Application.Current is null, the comparison with true fails, so a missing
        // application or key leaves the property unchanged.
        if (Application.Current?.Resources.TryGetValue(key, out var value) == true)
        {
            target.SetValue(property, value);
        }
    }
}
