/*
 * Builds the shop page's item templates in code and connects them to a ShopViewModel. The
 * constructor stores three DataTemplates under resource keys, loads the page markup, sets the view
 * model as binding context and starts its refresh command. Each template factory runs once per
 * cell and binds visible values to that cell's data item. It reaches view-model commands by
 * searching up the visual tree for an ancestor whose binding context is a ShopViewModel. Sizes
 * switch between phone and other idioms through OnIdiom, and named resources are looked up on the
 * page first and then on the application.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using System;
using Color = Microsoft.Maui.Graphics.Color;

using ObmeLia.ApplicationResources;
using ObmeLia.Controls;
using ObmeLia.Helpers;
using ObmeLia.MarkupExtensions;
using ObmeLia.Services;
using ObmeLia.ViewModels.Shop;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Shop;

public partial class ShopPage : BaseContentPage
{
	public ShopPage(ShopViewModel viewModel)
	{
		// Templates are added before InitializeComponent, so they are already in Resources when
		// the page markup loads. The factories only run when a cell is created, so the resource
		// lookups inside them see whatever the page and application hold at that later time.
		Resources.Add("ProductTemplate", CreateProductTemplate());
		Resources.Add("PlanItemTemplate", CreatePlanItemTemplate());
		Resources.Add("OptionTemplate", CreateOptionTemplate());
		InitializeComponent();
		BindingContext = viewModel;
        // Execute returns void, so the constructor does not wait for the refresh to finish, and
        // the page appears while any asynchronous loading continues.
        viewModel.RefreshPageAsyncCommand.Execute(null);
    }

    /// <summary>
    /// Passing the factory method rather than a built view gives each item its own fresh cell tree.
    /// </summary>
    private DataTemplate CreateProductTemplate() => new DataTemplate(CreateProductCell);

    /// <summary>
    /// Card with five rows: image, name, description, prices, and a bottom row where the buy button
    /// and the cart controls overlap. Only the last row is star-sized, so any spare height falls
    /// there and the End-aligned buttons sit at the bottom of the card.
    /// </summary>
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
        // If a key is in neither dictionary, Resource returns null, and that null is the value set
        // here.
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
        // The path is resolved against the product item, first its MainImage and then that
        // object's ImageURL.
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
        // The image, name and description each get the open-details command, so tapping any of
        // them opens the product; the price row and the buttons do not.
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

        // Holds the current price, the struck-through old price and the discount badge side by
        // side in the first cell of the price grid.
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
        // Price is formatted to two decimals before it reaches the label, so 12.5 arrives as 12.50
        // with the current culture's decimal separator.
        priceLabel.SetBinding(CurrencyLabel.PriceProperty, new Binding("Price", stringFormat: "{0:F2}"));
        priceLabel.SetValue(CurrencyLabel.StyleProperty, Resource("Label500Style"));
        priceLabel.SetValue(CurrencyLabel.TextColorProperty, Resource("White"));
        priceStack.Children.Add(priceLabel);

        var oldPriceLabel = new CurrencyLabel();
        oldPriceLabel.SetBinding(CurrencyLabel.CurrencySymbolProperty, "CurrencySymbol");
        oldPriceLabel.SetValue(CurrencyLabel.FontSizeProperty, OnIdiom(14d, 22d));
        // Visibility of the old price follows OldPrice passed through ObjectToBooleanConverter,
        // and the label is struck through so it reads as the earlier price.
        oldPriceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("OldPrice", converter: Resource("ObjectToBooleanConverter") as IValueConverter));
        oldPriceLabel.SetBinding(CurrencyLabel.PriceProperty, new Binding("OldPrice", stringFormat: "{0:F2}"));
        oldPriceLabel.SetValue(CurrencyLabel.StyleProperty, Resource("Label400Style"));
        oldPriceLabel.SetValue(CurrencyLabel.TextColorProperty, Resource("TextSecondaryColor"));
        oldPriceLabel.SetValue(CurrencyLabel.TextDecorationsProperty, TextDecorations.Strikethrough);
        priceStack.Children.Add(oldPriceLabel);

        var discountLabel = new Label { FontSize = OnIdiom(12d, 14d) };
        discountLabel.SetValue(VisualElement.StyleProperty, Resource("Label400Style"));
        discountLabel.SetBinding(Label.TextProperty, "DiscountLabel");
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
        // The badge's visibility follows the DiscountLabel text passed through
        // TextToBooleanConverter, the same text the label inside it shows.
        discountBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("DiscountLabel", converter: Resource("TextToBooleanConverter") as IValueConverter));
        discountBadge.SetValue(Border.StrokeProperty, Resource("CoreSemanticSuccess500"));
        priceStack.Children.Add(discountBadge);

        priceGrid.Children.Add(priceStack);

        var vatLabel = new Label
        {
            FontSize = OnIdiom(12d, 14d),
            HorizontalOptions = OnIdiom(LayoutOptions.End, LayoutOptions.Start),
            Text = AppResources.VATNoIncluded
        };
        // Row and column of the VAT note are chosen per idiom to go with the two grid shapes
        // defined above.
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
        // The command lives on the page's ShopViewModel, not on the item, so it is found through
        // an ancestor's binding context. The parameter is the cell's binding context, which is the
        // product this card shows.
        buyButton.SetBinding(Button.CommandProperty, new Binding("AddToCartCommand", source: ShopViewModelSource()));
        buyButton.SetBinding(Button.CommandParameterProperty, new Binding("BindingContext", source: cell));
        // Buy button and cart grid share row 4 and both follow ToCartAdded, this one through
        // BoolInverseConverter and the grid directly, so they toggle on the same flag.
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
        // Bound straight to ToCartAdded, so the cart button and quantity picker appear when the
        // product is in the cart.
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
        // The picker receives the whole product item through DeviceKit. Quantity is bound two-way,
        // so changes made in the picker write back to the item's Quantity. The bounds 0 and 99 are
        // set on the picker itself.
        quantityPicker.SetBinding(QuantityPicker.DeviceKitProperty, ".");
        quantityPicker.SetValue(QuantityPicker.MaxQuantityProperty, 99);
        quantityPicker.SetValue(QuantityPicker.MinQuantityProperty, 0);
        quantityPicker.SetBinding(QuantityPicker.QuantityProperty, new Binding("Quantity", BindingMode.TwoWay));
        cartGrid.Children.Add(quantityPicker);

        content.Children.Add(cartGrid);

        cell.Content = content;
        return cell;
    }

    /// <summary>
    /// Uses the attached CommandExtension properties so that views without their own Command
    /// property can run OpenProductDetailsCommand. The parameter binds to the target's own binding
    /// context, inherited from the cell, so the product item is passed.
    /// </summary>
    private static void BindOpenDetails(BindableObject target)
    {
        target.SetBinding(CommandExtension.CommandProperty, new Binding("OpenProductDetailsCommand", source: ShopViewModelSource()));
        target.SetBinding(CommandExtension.CommandParameterProperty, new Binding("."));
    }

    /// <summary>
    /// Creates a new source on each call. FindAncestorBindingContext walks up from the bound
    /// element until an ancestor's binding context is a ShopViewModel, such as the page given its
    /// view model in the constructor.
    /// </summary>
    private static RelativeBindingSource ShopViewModelSource() =>
        new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ShopViewModel));

    /// <summary>
    /// The markup extension is used outside XAML: it is called directly with a null service
    /// provider to get the font family name for GolosText at weight 600.
    /// </summary>
    private static string SemiBoldFontFamily() =>
        ((IMarkupExtension<string>)new FontFamilyFromWeightExtension
        {
            FontFamily = "GolosText",
            FontWeight = MarkupExtensions.FontWeight.W600
        }).ProvideValue(null!);

    /// <summary>
    /// Returns the phone value when the current idiom is Phone, and the other value for tablet,
    /// desktop or anything else. For two double arguments C# picks the non-generic overload at the
    /// end of the class, because it prefers a non-generic method over an equally good generic one.
    /// </summary>
    private static T OnIdiom<T>(T phone, T other) =>
        DeviceInfo.Current.Idiom == DeviceIdiom.Phone ? phone : other;

    /// <summary>
    /// Looks in the page's own Resources first, then in the application's. If neither has the key,
    /// or there is no current application, the result is null, because the failed first lookup
    /// already set value to null.
    /// </summary>
    private object? Resource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        Application.Current?.Resources.TryGetValue(key, out value);
        return value;
    }


    /// <summary>
    /// Each option row is a bordered card with a coin icon, an amount, an optional discount badge,
    /// a price and a radio image. Tapping anywhere on the card runs ChooseOptionCommand with the
    /// option item.
    /// </summary>
    private DataTemplate CreateOptionTemplate() {
        return new DataTemplate(() => {
            // Idiom and platform are read each time a cell is built; they decide the sizes and
            // which price label is shown.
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

            // The recognizer sits on the whole border, so taps on any child reach
            // ChooseOptionCommand, and "." passes the row's own item.
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("ChooseOptionCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ShopViewModel))));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            cell.GestureRecognizers.Add(tap);

            // While the item's IsSelected is true, the border takes the active stroke colour and a
            // thickness of 2. When IsSelected turns false, the trigger restores the values set
            // above.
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
            // Group-separated whole number with no decimals; for example, 12500 becomes 12,500
            // where the culture groups digits with commas.
            amountLabel.SetBinding(Label.TextProperty, new Binding("Amount", stringFormat: "{0:#,0}"));
            grid.Children.Add(amountLabel);

            // Hidden by default. The trigger below makes it visible while Discount passes
            // ObjectToBooleanConverter as true, and the hidden default returns when that stops.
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
            // Discount is placed into a fixed English pattern, so a value of 15 shows as -15% off.
            discountLabel.SetBinding(Label.TextProperty, new Binding("Discount", stringFormat: "-{0}% off"));
            discountLabel.SetValue(Label.TextColorProperty, FindResource("TextContrast"));
            discountGrid.Children.Add(discountLabel);

            discountBadge.Content = discountGrid;
            grid.Children.Add(discountBadge);

            // The local price and the currency label share column 3 and take opposite visibility
            // from isWindows. Windows shows CurrencyLabel with Price and symbol; other platforms
            // show LocalPrice as plain two-decimal text.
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
            // The selected image replaces radiobutton.png only while IsSelected is true; otherwise
            // the unselected source set above applies.
            selectionTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("radiobutton_selected.png") });
            selectionImage.Triggers.Add(selectionTrigger);
            grid.Children.Add(selectionImage);

            cell.Content = grid;
            return cell;
        });
    }

    /// <summary>
    /// Same lookup order as Resource, page then application, with null when neither has the key.
    /// Unlike Resource, it also checks the page's Resources for null before using it.
    /// </summary>
    private object FindResource(string key) {
        if (Resources != null && Resources.TryGetValue(key, out var pageValue)) {
            return pageValue;
        }
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue)) {
            return appValue;
        }
        return null;
    }

    /// <summary>
    /// Plan card: a bordered tile with the plan name and price, plus an ad tag placed over its
    /// lower edge. The whole item is hidden when its price fails the text check.
    /// </summary>
    private DataTemplate CreatePlanItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var root = new Grid
            {
                Padding = new Thickness(0, 5),
                HorizontalOptions = LayoutOptions.Fill
            };

            // A MultiTrigger with a single condition: when TextToBooleanConverter turns Price into
            // false, the root grid is hidden, so the card and its tag disappear together.
            var hiddenWithoutPrice = new MultiTrigger(typeof(Grid));
            hiddenWithoutPrice.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Price", converter: FindResource("TextToBooleanConverter") as IValueConverter),
                Value = false
            });
            hiddenWithoutPrice.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            root.Triggers.Add(hiddenWithoutPrice);

            // BackgroundColor takes the resource only if it is a Color. Stroke takes a Brush as
            // is, wraps a Color in a SolidColorBrush, and otherwise stays null.
            var card = new Border
            {
                StyleId = "ContentViewCell",
                Margin = new Thickness(5),
                Padding = new Thickness(0, 16),
                BackgroundColor = FindResource("SurfaceSurfacemain") as Color,
                HeightRequest = OnIdiom(90, 106),
                HorizontalOptions = LayoutOptions.Fill,
                Stroke = FindResource("SeparatorColor") as Brush ?? (FindResource("SeparatorColor") is Color separator ? new SolidColorBrush(separator) : null),
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 130
            };

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ChoosePlanCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ShopViewModel))));
            // The tap parameter combines two binding contexts: that of the element named
            // SubscriptionsLayout and that of this card, which is the plan item.
            // PlanWithSubscriptionConverter merges the two values for ChoosePlanCommand.
            var commandParameter = new MultiBinding
            {
                Converter = FindResource("PlanWithSubscriptionConverter") as IMultiValueConverter
            };
            // FindByName runs each time a cell is built, which the template defers until after
            // InitializeComponent has registered the page's names.
            commandParameter.Bindings.Add(new Binding("BindingContext", source: FindByName("SubscriptionsLayout")));
            commandParameter.Bindings.Add(new Binding("BindingContext", source: card));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, commandParameter);
            card.GestureRecognizers.Add(tap);

            // The two triggers differ only in IsParentActive. A selected plan under an inactive
            // parent gets the active border colour, and one under an active parent gets the
            // success colour; an unselected plan keeps the separator stroke.
            var selectedTrigger = new MultiTrigger(typeof(Border));
            selectedTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsSelected"), Value = true });
            selectedTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsParentActive"), Value = false });
            selectedTrigger.Setters.Add(new Setter { Property = Border.StrokeProperty, Value = FindResource("ControlsBorderActive") });
            card.Triggers.Add(selectedTrigger);

            var selectedActiveTrigger = new MultiTrigger(typeof(Border));
            selectedActiveTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsSelected"), Value = true });
            selectedActiveTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsParentActive"), Value = true });
            selectedActiveTrigger.Setters.Add(new Setter { Property = Border.StrokeProperty, Value = FindResource("CoreSemanticSuccess300") });
            card.Triggers.Add(selectedActiveTrigger);

            var content = new VerticalStackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 9,
                VerticalOptions = LayoutOptions.Center
            };

            var nameLabel = new Label
            {
                FontSize = OnIdiom(10, 14),
                HorizontalOptions = LayoutOptions.Center,
                Style = FindResource("Label600Style") as Style,
                TextColor = FindResource("TextSecondaryColor") as Color,
                VerticalOptions = LayoutOptions.Center
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("NameOfPlan"));
            content.Children.Add(nameLabel);

            var priceRow = new HorizontalStackLayout
            {
                HorizontalOptions = LayoutOptions.Center
            };

            var priceLabel = new Label
            {
                FontSize = OnIdiom(13, 18),
                HorizontalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = FindResource("Label400Style") as Style,
                TextColor = Colors.White
            };
            priceLabel.SetBinding(Label.TextProperty, new Binding("Price", stringFormat: "{0:F2}"));
            priceRow.Children.Add(priceLabel);
            content.Children.Add(priceRow);

            card.Content = content;
            root.Children.Add(card);

            // Shares the root grid's single cell with the card. End alignment with a negative
            // bottom margin of 8 lets the tag extend 8 units below the bottom of the cell, over
            // the card's lower edge.
            var tagBorder = new Border
            {
                Margin = new Thickness(0, 0, 0, -8),
                BackgroundColor = FindResource("White") as Color,
                HorizontalOptions = LayoutOptions.Center,
                Stroke = FindResource("SurfaceHigh") as Brush ?? (FindResource("SurfaceHigh") is Color surfaceHigh ? new SolidColorBrush(surfaceHigh) : null),
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(13) },
                StrokeThickness = 0,
                VerticalOptions = LayoutOptions.End
            };
            // The tag shows only while TextToBooleanConverter turns AdTag into true.
            tagBorder.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AdTag", converter: FindResource("TextToBooleanConverter") as IValueConverter));

            var tagGrid = new Grid
            {
                Padding = new Thickness(10, 0),
                HeightRequest = 22
            };

            var tagLabel = new Label
            {
                FontSize = OnIdiom(12, 14),
                HorizontalOptions = LayoutOptions.Start,
                Style = FindResource("Label600Style") as Style,
                TextColor = FindResource("TextContrast") as Color,
                VerticalOptions = LayoutOptions.Center
            };
            tagLabel.SetBinding(Label.TextProperty, new Binding("AdTag"));
            tagGrid.Children.Add(tagLabel);

            tagBorder.Content = tagGrid;
            root.Children.Add(tagBorder);

            return root;
        });
    }

    /// <summary>
    /// Chosen over the generic version for double arguments; it reads the static DeviceInfo.Idiom
    /// instead of DeviceInfo.Current.Idiom for the same Phone test.
    /// </summary>
    private static double OnIdiom(double phone, double other)
    {
        return DeviceInfo.Idiom == DeviceIdiom.Phone ? phone : other;
    }
}
