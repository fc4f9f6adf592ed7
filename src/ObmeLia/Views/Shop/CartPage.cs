/*
 * Builds the whole cart screen in code, with no XAML. A root grid layers a blurred background, a
 * main column holding a navigation bar and scrolling content, a tab bar for each idiom, and an
 * offline overlay. A state container swaps between an "Items" view and a "NoItems" view as the
 * bound CartState changes. Each cart row is produced by CartItemTemplate.CreateView through a
 * DataTemplate. Sizes switch between phone and other idioms through ByIdiom.
 */
using CommunityToolkit.Maui.Layouts;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Mvvm.Nucleus;
using Mvvm.Nucleus.Maui;
using ObmeLia.ApplicationResources;
using ObmeLia.Controls;
using ObmeLia.MarkupExtensions;
using ObmeLia.Views.Base;
using Microsoft.Maui.Controls.Internals;
using ObmeLia.Helpers;
using ObmeLia.ViewModels.Shop;
using System.Diagnostics;

namespace ObmeLia.Views.Shop;

public partial class CartPage : ObmeLia.Views.Base.BaseContentPage
{
    /// <summary>
    /// Assigned in InitializeComponent; holds the navigation bar and the scroll view, and its width
    /// request is capped at 726.
    /// </summary>
    private Grid MainGrid;

    public CartPage(CartViewModel viewModel)
    {
        Debug.WriteLine($"{nameof(CartViewModel)} is being instantiated!");
        // The view model becomes the inherited binding context for every binding created in
        // InitializeComponent, such as CartState, CartDeviceKits, CheckoutCommand and BackCommand.
        BindingContext = viewModel;
        InitializeComponent();
    }

    private sealed partial class CartItemTemplate
    {
        /// <summary>
        /// The DataTemplate calls this for each row it realizes, so every call returns a new Border
        /// whose binding context is one cart item. The row is a three-column grid with the image on
        /// the left, the name and details in the middle, and the remove icon on the right.
        /// </summary>
        internal object CreateView()
        {
            // Decides font sizes and whether the quantity picker sits beside the price or below
            // it.
            bool isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;

            var cell = new Border
            {
                Padding = new Thickness(3),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
            };
            // Each cell gets its own name scope, so the name "ContentViewCell" can be registered
            // once per row without clashing with other rows.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            ((INameScope)nameScope).RegisterName("ContentViewCell", cell);
            cell.StyleId = "ContentViewCell";
            // GetResource returns null when the key is missing, which leaves the color unset.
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
            // The image spans the rows, so the name and the details grid both sit to its right.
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
            // The cell's context is the item, so the remove command is found on the nearest
            // ancestor whose binding context is a CartViewModel.
            removeButton.SetBinding(CommandExtension.CommandProperty,
                new Binding("RemoveItemCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CartViewModel))));
            // The parameter is the cell's BindingContext, which is the item itself, so the view
            // model receives the item to remove.
            removeButton.SetBinding(CommandExtension.CommandParameterProperty, new Binding("BindingContext", source: cell));
            layout.Children.Add(removeButton);

            // On a phone there is one star column and the picker moves to the second row, under
            // the price. Other idioms add an Auto column that holds the picker beside the price.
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
            // Spanning columns 1 and 2 lets the details run underneath the remove icon.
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
            // Binding to "." hands the picker the whole item. Quantity is bound separately and
            // held between 0 and 99.
            quantityPicker.SetBinding(QuantityPicker.DeviceKitProperty, new Binding("."));
            quantityPicker.SetValue(QuantityPicker.MaxQuantityProperty, 99);
            quantityPicker.SetValue(QuantityPicker.MinQuantityProperty, 0);
            quantityPicker.SetBinding(QuantityPicker.QuantityProperty, new Binding("Quantity"));
            detailsGrid.Children.Add(quantityPicker);

            layout.Children.Add(detailsGrid);
            cell.Content = layout;
            return cell;
        }

        /// <summary>
        /// Looks only in application resources, because the template is not part of the page. It
        /// returns null when there is no Application or the key is missing.
        /// </summary>
        private static object GetResource(string key) =>
            Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
    }

    /// <summary>
    /// Children are added in stacking order: the blur is at the back and the offline view is last,
    /// on top. On iOS the safe area is turned off and negative margins stretch the content to the
    /// screen edges. The offline view stays hidden until IsInternetConnectionOff fires its trigger.
    /// </summary>
    private void InitializeComponent()
    {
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
            Padding = ByIdiom(new Thickness(16, 0, 16, 80), new Thickness(90, 0, 16, 0)),
            MaximumWidthRequest = 726,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            },
            RowSpacing = 20,
            VerticalOptions = LayoutOptions.Fill
        };

        var navigationBar = new NavigationBar();
        navigationBar.SetValue(NavigationBar.TitleProperty, AppResources.Cart);
        Grid.SetRow(navigationBar, 0);
        navigationBar.SetBinding(NavigationBar.BackButtonCommandProperty, "BackCommand");
        navigationBar.SetValue(NavigationBar.IsArrowVisibleProperty, true);
        MainGrid.Children.Add(navigationBar);

        var scrollView = new ScrollView
        {
            Margin = ByIdiom(new Thickness(0), new Thickness(-20, 0)),
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            VerticalScrollBarVisibility = DeviceInfo.Platform == DevicePlatform.WinUI ? ScrollBarVisibility.Default : ScrollBarVisibility.Never
        };
        Grid.SetRow(scrollView, 1);

        var stateGrid = new Grid
        {
            Padding = new Thickness(20, 0, 20, 10),
            VerticalOptions = LayoutOptions.Fill
        };
        stateGrid.SetBinding(StateContainer.CurrentStateProperty, "CartState");

        // Cart with items
        var itemsLayout = new VerticalStackLayout();
        itemsLayout.SetValue(StateView.StateKeyProperty, "Items");

        var cartItems = new CollectionView
        {
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                HorizontalItemSpacing = 6,
                VerticalItemSpacing = 10
            },
            ItemTemplate = new DataTemplate(new CartItemTemplate().CreateView)
        };
        cartItems.SetBinding(ItemsView.ItemsSourceProperty, "CartDeviceKits");
        itemsLayout.Children.Add(cartItems);

        var separator = new BoxView
        {
            Margin = new Thickness(0, 20),
            HeightRequest = 1,
            HorizontalOptions = LayoutOptions.Fill
        };
        separator.SetValue(VisualElement.BackgroundColorProperty, FindResource("SeparatorColor"));
        itemsLayout.Children.Add(separator);

        var totalGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            }
        };

        var totalLabel = new Label
        {
            FontSize = ByIdiom(14d, 22d),
            HorizontalOptions = LayoutOptions.Start,
            Text = AppResources.Total
        };
        Grid.SetColumn(totalLabel, 0);
        totalLabel.SetValue(VisualElement.StyleProperty, FindResource("Label400Style"));
        totalLabel.SetValue(Label.TextColorProperty, FindResource("White"));
        totalGrid.Children.Add(totalLabel);

        var totalPrice = new CurrencyLabel();
        Grid.SetColumn(totalPrice, 1);
        totalPrice.Margin = new Thickness(0, 5, 0, 0);
        totalPrice.SetBinding(CurrencyLabel.CurrencySymbolProperty, "CurrencySymbol");
        totalPrice.SetValue(CurrencyLabel.FontSizeProperty, ByIdiom(16d, 24d));
        totalPrice.HorizontalOptions = LayoutOptions.End;
        totalPrice.SetBinding(CurrencyLabel.PriceProperty, "CartModel.Total");
        totalPrice.SetValue(CurrencyLabel.StyleProperty, FindResource("Label600Style"));
        totalPrice.SetValue(CurrencyLabel.TextColorProperty, FindResource("White"));
        totalGrid.Children.Add(totalPrice);

        itemsLayout.Children.Add(totalGrid);

        var checkoutButton = new Button
        {
            Margin = new Thickness(0, 36, 0, 0),
            CornerRadius = ByIdiom(28, 40),
            FontFamily = GetSemiBoldFontFamily(),
            FontSize = ByIdiom(16d, 24d),
            HeightRequest = ByIdiom(56d, 80d),
            Text = AppResources.Checkout,
            TextColor = Colors.White
        };
        checkoutButton.SetValue(VisualElement.BackgroundColorProperty, FindResource("CoreSemanticAccent300"));
        checkoutButton.SetBinding(Button.CommandProperty, "CheckoutCommand");
        itemsLayout.Children.Add(checkoutButton);

        var subscriptionBorder = new Border
        {
            Margin = new Thickness(0, 36, 0, 0),
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
            VerticalOptions = LayoutOptions.End
        };
        subscriptionBorder.SetValue(VisualElement.BackgroundColorProperty, FindResource("SurfaceSurfacemain"));
        subscriptionBorder.SetValue(Border.StrokeProperty, FindResource("SurfaceDividerLight"));

        var subscriptionGrid = new Grid();

        subscriptionGrid.Children.Add(new Image
        {
            Margin = new Thickness(0, 0, 0, -30),
            HeightRequest = 180,
            HorizontalOptions = LayoutOptions.End,
            Source = ImageSource.FromFile("half_auto.png"),
            VerticalOptions = LayoutOptions.End,
            WidthRequest = 180
        });

        var subscriptionStack = new VerticalStackLayout
        {
            Padding = new Thickness(16, 16, 16, 24),
            Spacing = ByIdiom(10d, 16d)
        };

        var needSubscriptionLabel = new Label
        {
            FontSize = ByIdiom(18d, 28d),
            HorizontalOptions = LayoutOptions.Start,
            Text = AppResources.NeedSubscription
        };
        needSubscriptionLabel.SetValue(VisualElement.StyleProperty, FindResource("Label500Style"));
        needSubscriptionLabel.SetValue(Label.TextColorProperty, FindResource("White"));
        subscriptionStack.Children.Add(needSubscriptionLabel);

        var disksLabel = new Label
        {
            FontSize = ByIdiom(12d, 18d),
            HorizontalOptions = LayoutOptions.Start,
            LineHeight = 1.5,
            Text = AppResources.DisksDoNotWorkWithout
        };
        disksLabel.SetValue(VisualElement.StyleProperty, FindResource("Label400Style"));
        disksLabel.SetValue(Label.TextColorProperty, FindResource("TextTextDisabled"));
        subscriptionStack.Children.Add(disksLabel);

        var subscriptionsButton = new Button
        {
            Margin = new Thickness(0, 6, 0, 0),
            Padding = new Thickness(20, 0),
            CornerRadius = ByIdiom(16, 28),
            FontFamily = GetSemiBoldFontFamily(),
            FontSize = ByIdiom(14d, 22d),
            HeightRequest = ByIdiom(32d, 56d),
            HorizontalOptions = LayoutOptions.Start,
            MinimumHeightRequest = ByIdiom(32d, 56d),
            Text = AppResources.ViewSubscriptions,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.End
        };
        subscriptionsButton.SetValue(VisualElement.BackgroundColorProperty, FindResource("CoreSemanticAccent300"));
        subscriptionsButton.SetBinding(Button.CommandProperty, "GoToSubscriptionsCommand");
        subscriptionStack.Children.Add(subscriptionsButton);

        subscriptionGrid.Children.Add(subscriptionStack);
        subscriptionBorder.Content = subscriptionGrid;
        itemsLayout.Children.Add(subscriptionBorder);

        StateContainer.GetStateViews(stateGrid).Add(itemsLayout);

        // Empty cart
        var emptyLayout = new VerticalStackLayout
        {
            Padding = new Thickness(0, 0, 0, 48),
            Spacing = 8,
            VerticalOptions = LayoutOptions.Center
        };
        emptyLayout.SetValue(StateView.StateKeyProperty, "NoItems");

        emptyLayout.Children.Add(new Image
        {
            HeightRequest = 100,
            HorizontalOptions = LayoutOptions.Center,
            Source = ImageSource.FromFile("shopping_cart.png"),
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 100
        });

        var cartEmptyLabel = new Label
        {
            Margin = new Thickness(0, 4, 0, 0),
            FontSize = ByIdiom(19d, 32d),
            HorizontalOptions = LayoutOptions.Center,
            Text = AppResources.CartEmpty,
            VerticalOptions = LayoutOptions.Center
        };
        cartEmptyLabel.SetValue(VisualElement.StyleProperty, FindResource("Label600Style"));
        emptyLayout.Children.Add(cartEmptyLabel);

        var cartEmptyDescLabel = new Label
        {
            FontSize = ByIdiom(14d, 18d),
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            LineHeight = 1.5,
            Text = AppResources.CartEmptyDesc,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 300
        };
        cartEmptyDescLabel.SetValue(VisualElement.StyleProperty, FindResource("Label400Style"));
        cartEmptyDescLabel.SetValue(Label.TextColorProperty, FindResource("TextSecondaryColor"));
        emptyLayout.Children.Add(cartEmptyDescLabel);

        var backToShopButton = new Button
        {
            Margin = new Thickness(0, 28, 0, 0),
            CornerRadius = ByIdiom(28, 40),
            FontFamily = GetSemiBoldFontFamily(),
            FontSize = ByIdiom(16d, 24d),
            HeightRequest = ByIdiom(56d, 80d),
            Text = AppResources.BackToShop,
            TextColor = Colors.White,
            WidthRequest = 343
        };
        backToShopButton.SetValue(VisualElement.BackgroundColorProperty, FindResource("CoreSemanticAccent300"));
        backToShopButton.SetBinding(Button.CommandProperty, "BackCommand");
        emptyLayout.Children.Add(backToShopButton);

        StateContainer.GetStateViews(stateGrid).Add(emptyLayout);

        scrollView.Content = stateGrid;
        MainGrid.Children.Add(scrollView);
        rootGrid.Children.Add(MainGrid);

        rootGrid.Children.Add(new CustomTabBar
        {
            IsVisible = ByIdiom(true, false),
            VerticalOptions = LayoutOptions.End
        });

        rootGrid.Children.Add(new CustomTabBarWinUI
        {
            IsVisible = ByIdiom(false, true)
        });

        var offlineView = new DisableINetConnectionView
        {
            HorizontalOptions = LayoutOptions.Fill,
            IsVisible = false,
            VerticalOptions = LayoutOptions.Fill
        };
        var offlineTrigger = new DataTrigger(typeof(DisableINetConnectionView))
        {
            Binding = new Binding("IsInternetConnectionOff"),
            Value = "True"
        };
        offlineTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
        offlineView.Triggers.Add(offlineTrigger);
        rootGrid.Children.Add(offlineView);

        Content = rootGrid;
    }

    /// <summary>
    /// For example, ByIdiom(14d, 22d) gives 14 on a phone and 22 on any other idiom. Being generic,
    /// it serves thicknesses, numbers and flags alike.
    /// </summary>
    private static T ByIdiom<T>(T phone, T other) => DeviceInfo.Idiom == DeviceIdiom.Phone ? phone : other;

    /// <summary>
    /// Turns the markup extension into a font family name for weight 600 by calling ProvideValue
    /// directly, without a service provider.
    /// </summary>
    private static string GetSemiBoldFontFamily()
    {
        var extension = new FontFamilyFromWeightExtension
        {
            FontFamily = "GolosText",
            FontWeight = ObmeLia.MarkupExtensions.FontWeight.W600
        };
        return ((IMarkupExtension<string>)extension).ProvideValue(null!);
    }

    /// <summary>
    /// Checks the page's own resources first, then the application's, and returns null if neither
    /// has the key.
    /// </summary>
    private object? FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        return null;
    }
}
