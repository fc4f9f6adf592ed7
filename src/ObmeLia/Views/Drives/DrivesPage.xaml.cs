/*
 * Builds the code-defined list item layouts for a page listing drives and connects the page to its
 * DrivesViewModel. The view-model constructor makes the model the page's BindingContext, assigns
 * one item template to NewDrivesList and another to ReadyDrivesList, and hands four popups their
 * helpers from the model. Both templates look up colors and styles first in the page's Resources
 * and then in the application's. They size elements by device idiom. Their buttons and header taps
 * run commands found on the ancestor DrivesViewModel and pass the item the card is showing as the
 * parameter.
 */
using CommunityToolkit.Maui.Animations;
using ObmeLia.Services;
using Microsoft.Maui.Controls.Shapes;
using ObmeLia.ApplicationResources;
using ObmeLia.MarkupExtensions;
using ObmeLia.ViewModels.Drives;
using ObmeLia.Views.Base;
using ObmeLia.Helpers;
using ObmeLia.Enums;
using System.Diagnostics.CodeAnalysis;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace ObmeLia.Views.Drives;

/// <summary>
/// Interaction logic for DrivesPage.xaml.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DrivesPage : BaseContentPage
{
    /// <summary>
    /// Only loads the XAML. BindingContext, item templates and popup helpers stay as the XAML
    /// leaves them, so the code-built items below are not used on this path.
    /// </summary>
    public DrivesPage()
    {
        InitializeComponent();
    }

    public DrivesPage(DrivesViewModel viewModel)
    {
        InitializeComponent();
        // The item commands find their target by looking up an ancestor BindingContext of type
        // DrivesViewModel. This assignment is what makes those lookups succeed for items inside
        // this page.
        BindingContext = viewModel;
        // CreateDriveItemTemplate runs once here and returns a template whose lambda builds each
        // card. The ready list instead passes the method itself, so CreateDriveItemView runs once
        // per realized item.
        NewDrivesList.ItemTemplate = CreateDriveItemTemplate();
        ReadyDrivesList.ItemTemplate = new DataTemplate(CreateDriveItemView);

        // Each of the four popups gets its own helper from the view model, so every popup is
        // driven separately.
        PosPopup.SetPopupHelper(viewModel.PositivePopupHelper);
        NegUpdatePopup.SetPopupHelper(viewModel.NegUpdatePopupHelper);
        NegConnectFailedPopup.SetPopupHelper(viewModel.NegConnectFailedPopupHelper);
        NegAlreadyConnectedPopup.SetPopupHelper(viewModel.NegAlreadyConnectedPopupHelper);
    }

    /// <summary>
    /// Builds the compact single-row card for new drives. Each item is expected to expose
    /// NativeDevice.Name, and the lambda runs per item, so the idiom is read each time a card is
    /// built.
    /// </summary>
    private DataTemplate CreateDriveItemTemplate()
    {
        return new DataTemplate(() =>
        {
            // Selects phone or larger sizes for the whole card. For example, the row height is 68
            // on a phone and 104 on any other idiom.
            var isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;

            var root = new Grid
            {
                HeightRequest = isPhone ? 68 : 104
            };

            var contentViewCell = new Border
            {
                StyleId = "ContentViewCell",
                Margin = new Thickness(0, 6, 0, 0),
                Padding = new Thickness(12, 12, 12, 14),
                HorizontalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Fill
            };
            // The card is built in code, where XAML StaticResource markup is unavailable, so
            // colors are fetched by key. A missing key yields null from the lookup.
            contentViewCell.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("SurfaceSurfacemain"));
            contentViewCell.SetValue(Border.StrokeProperty, GetStaticResource("SeparatorColor"));

            // Three columns: a fixed 24-unit column for the icon, a star column for the name, and
            // an auto column for the button. The button keeps its natural width, and a long name
            // is cut off at its tail instead.
            var content = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(24)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)),
                ColumnSpacing = 4
            };

            var icon = new Image
            {
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("bluetooth_gray.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24
            };
            Grid.SetColumn(icon, 0);
            content.Children.Add(icon);

            var nameLabel = new Label
            {
                FontSize = isPhone ? 16 : 24,
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("Label600Style"));
            nameLabel.SetBinding(Label.TextProperty, "NativeDevice.Name");
            content.Children.Add(nameLabel);

            // Turns a family name plus weight into a font family string by calling the markup
            // extension directly, outside XAML.
            var fontFamily = new FontFamilyFromWeightExtension
            {
                FontFamily = "GolosText",
                FontWeight = MarkupExtensions.FontWeight.W600
            };

            var connectButton = new Button
            {
                Padding = new Thickness(25, 0),
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.White,
                BorderWidth = 1,
                CornerRadius = isPhone ? 16 : 28,
                FontFamily = ((IMarkupExtension<string>) fontFamily).ProvideValue(null),
                FontSize = isPhone ? 14 : 20,
                HeightRequest = isPhone ? 32 : 56,
                MinimumHeightRequest = isPhone ? 32 : 56,
                Text = AppResources.Connect,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(connectButton, 2);
            // The command comes from the nearest ancestor whose BindingContext is a
            // DrivesViewModel, not from the item the card is bound to.
            connectButton.SetBinding(Button.CommandProperty, new Binding(
                "ConnectCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(DrivesViewModel))));
            // The card border inherits the list item as its BindingContext, so this passes the
            // tapped drive item to ConnectCommand.
            connectButton.SetBinding(Button.CommandParameterProperty, new Binding("BindingContext", source: contentViewCell));
            content.Children.Add(connectButton);

            contentViewCell.Content = content;
            root.Children.Add(contentViewCell);

            return root;
        });
    }

    /// <summary>
    /// Looks in the page's own Resources first and then in the application's, so a page-level key
    /// overrides an app-level one. It returns null when neither has the key.
    /// </summary>
    private object GetStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        // Guards against having no current application instance before the app-level lookup.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        return null;
    }

    /// <summary>
    /// Builds the view shown for a single drive in the list.
    /// </summary>
    private Grid CreateDriveItemView()
    {
        // Taller card than the compact template, at 188 on a phone and 256 on other idioms, to fit
        // the header, the version row and the button.
        var itemRoot = new Grid
        {
            HeightRequest = OnIdiomValue(188d, 256d)
        };

        var contentViewCell = new Border
        {
            StyleId = "ContentViewCell",
            Margin = new Thickness(0, 6, 0, 0),
            Padding = OnIdiomValue(new Thickness(12, 12, 12, 14), new Thickness(16, 20)),
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill
        };
        // Uses BorderBGColor for the background, where the compact card uses SurfaceSurfacemain.
        // The stroke uses the same separator key in both cards.
        contentViewCell.SetValue(VisualElement.BackgroundColorProperty, FindTemplateResource("BorderBGColor"));
        contentViewCell.SetValue(Border.StrokeProperty, FindTemplateResource("SeparatorColor"));

        var itemStack = new VerticalStackLayout
        {
            Spacing = 16
        };

        // Header: icon, name, model and active badge
        var headerGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(64)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 12,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };

        // The tap recognizer sits on the header grid only. Tapping the icon, name, model or badge
        // opens drive info, while the connect button below handles its own command.
        var tapGesture = new TapGestureRecognizer();
        tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
            new Binding("OpenDriveInfoCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(DrivesViewModel))));
        // Like the button parameter, this resolves to the drive item the card shows, through the
        // inherited BindingContext.
        tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty,
            new Binding("BindingContext", source: contentViewCell));
        headerGrid.GestureRecognizers.Add(tapGesture);

        var iconBorder = new Border
        {
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Fill
        };
        iconBorder.SetValue(VisualElement.BackgroundColorProperty, FindTemplateResource("TextContrast"));
        iconBorder.SetValue(Border.StrokeProperty, FindTemplateResource("SeparatorColor"));

        var iconImage = new Image
        {
            HeightRequest = OnIdiomValue(48d, 64d),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = OnIdiomValue(48d, 64d)
        };
        iconImage.SetBinding(Image.SourceProperty, new Binding("Icon"));
        iconBorder.Content = iconImage;

        Grid.SetRow(iconBorder, 0);
        // The icon spans both header rows, so the name and model lines stack to its right in
        // column 1.
        Grid.SetRowSpan(iconBorder, 2);
        Grid.SetColumn(iconBorder, 0);
        headerGrid.Children.Add(iconBorder);

        var nameLabel = new Label
        {
            FontSize = OnIdiomValue(16d, 24d),
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center
        };
        nameLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Label600Style"));
        nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
        Grid.SetRow(nameLabel, 0);
        Grid.SetColumn(nameLabel, 1);
        headerGrid.Children.Add(nameLabel);

        var modelLabel = new Label
        {
            FontSize = OnIdiomValue(12d, 18d),
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center
        };
        modelLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Label400Style"));
        modelLabel.SetBinding(Label.TextProperty, new Binding("Model"));
        modelLabel.SetValue(Label.TextColorProperty, FindTemplateResource("TextSecondaryColor"));
        Grid.SetRow(modelLabel, 1);
        Grid.SetColumn(modelLabel, 1);
        headerGrid.Children.Add(modelLabel);

        // The badge sits in row 0 of the auto-width column 2, beside the name. Its text is the
        // fixed localized Active string.
        var activeBadge = new Border
        {
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle
            {
                CornerRadius = OnIdiomValue(new CornerRadius(10), new CornerRadius(15))
            },
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Center
        };
        activeBadge.SetValue(VisualElement.BackgroundColorProperty, FindTemplateResource("CoreSemanticSuccess300"));
        activeBadge.SetValue(Border.StrokeProperty, FindTemplateResource("SurfaceHigh"));

        var activeGrid = new Grid
        {
            Padding = new Thickness(10, 0),
            HeightRequest = OnIdiomValue(20d, 30d)
        };

        var activeLabel = new Label
        {
            FontSize = OnIdiomValue(12d, 14d),
            HorizontalOptions = LayoutOptions.Start,
            Text = AppResources.Active,
            VerticalOptions = LayoutOptions.Center
        };
        activeLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Label600Style"));
        activeLabel.SetValue(Label.TextColorProperty, FindTemplateResource("TextContrast"));
        activeGrid.Children.Add(activeLabel);
        activeBadge.Content = activeGrid;

        Grid.SetRow(activeBadge, 0);
        Grid.SetColumn(activeBadge, 2);
        headerGrid.Children.Add(activeBadge);

        itemStack.Children.Add(headerGrid);

        // Last connected firmware version
        var versionBorder = new Border
        {
            Padding = new Thickness(12, 8),
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.End
        };
        versionBorder.SetValue(VisualElement.BackgroundColorProperty, FindTemplateResource("SurfaceHigh"));
        versionBorder.SetValue(Border.StrokeProperty, FindTemplateResource("SurfaceHigh"));

        // Caption in a star column on the left and value in an auto column, so the version value
        // keeps its full width at the right.
        var versionGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };

        var versionCaptionLabel = new Label
        {
            FontSize = OnIdiomValue(12d, 18d),
            HorizontalOptions = LayoutOptions.Start,
            Text = AppResources.LastConnectVersion,
            VerticalOptions = LayoutOptions.Center
        };
        versionCaptionLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Label400Style"));
        versionCaptionLabel.SetValue(Label.TextColorProperty, FindTemplateResource("TextSecondaryColor"));
        Grid.SetColumn(versionCaptionLabel, 0);
        versionGrid.Children.Add(versionCaptionLabel);

        var versionValueLabel = new Label
        {
            FontSize = OnIdiomValue(12d, 18d),
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center
        };
        versionValueLabel.SetValue(VisualElement.StyleProperty, FindTemplateResource("Label400Style"));
        // The item is expected to supply its last known version already formatted as a string.
        versionValueLabel.SetBinding(Label.TextProperty, new Binding("LastKnownVersionString"));
        versionValueLabel.SetValue(Label.TextColorProperty, FindTemplateResource("TextSecondaryColor"));
        Grid.SetColumn(versionValueLabel, 1);
        versionGrid.Children.Add(versionValueLabel);

        versionBorder.Content = versionGrid;
        itemStack.Children.Add(versionBorder);

        // Connect button
        var connectButton = new Button
        {
            Padding = new Thickness(25, 0),
            BackgroundColor = Colors.Transparent,
            BorderColor = Colors.White,
            BorderWidth = 1,
            CornerRadius = OnIdiomValue(16, 28),
            FontFamily = ((IMarkupExtension<string>)new FontFamilyFromWeightExtension
            {
                // Same family-and-weight resolution as in the compact template. The null-forgiving
                // argument is needed here because this method is null-annotated.
                FontFamily = "GolosText",
                FontWeight = ObmeLia.MarkupExtensions.FontWeight.W600
            }).ProvideValue(null!),
            FontSize = OnIdiomValue(14d, 22d),
            HeightRequest = OnIdiomValue(32d, 56d),
            MinimumHeightRequest = OnIdiomValue(32d, 56d),
            Text = AppResources.ConnectDevice,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        // Binds to the same ancestor ConnectCommand as the compact card, so both lists share one
        // connect path in the view model.
        connectButton.SetBinding(Button.CommandProperty,
            new Binding("ConnectCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(DrivesViewModel))));
        // Passes the card's inherited item, which is the drive shown in this card.
        connectButton.SetBinding(Button.CommandParameterProperty,
            new Binding("BindingContext", source: contentViewCell));
        itemStack.Children.Add(connectButton);

        contentViewCell.Content = itemStack;
        itemRoot.Children.Add(contentViewCell);

        return itemRoot;
    }

    /// <summary>
    /// Same lookup order as GetStaticResource: page first, then application, with null when the key
    /// is missing. The difference is that the return type is marked nullable.
    /// </summary>
    private object? FindTemplateResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        return null;
    }

    /// <summary>
    /// Reads the current idiom on every call. The phone value is returned only for Phone, and any
    /// other idiom gets the second value. For example, OnIdiomValue(16, 28) gives 16 on a phone and
    /// 28 on a tablet or desktop.
    /// </summary>
    private static T OnIdiomValue<T>(T phone, T other)
    {
        return DeviceInfo.Current.Idiom == DeviceIdiom.Phone ? phone : other;
    }
}
