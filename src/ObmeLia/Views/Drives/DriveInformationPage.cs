/*
 * Builds the drive information page in code, with no markup. A root grid layers a blurred
 * background, the main grid, the phone and WinUI tab bars, two disconnect popups and a no-internet
 * overlay. The main grid holds a navigation bar and a scrolling state container, which shows the
 * "Idle" view (device card, search field, brand grid) or the "Loading" view according to the bound
 * PageState. Most styling goes through GetStaticResource, which checks the page dictionary and
 * then the application's. The view-model constructor wires the popups only after
 * InitializeComponent has created them.
 */
namespace ObmeLia.Views.Drives;

using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using Base;
using CommunityToolkit.Maui.Layouts;
using Controls;
using Controls.AnimationPopups;
using Converters;
using Enums;
using Helpers;
using MarkupExtensions;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using ObmeLia.ApplicationResources;
using ViewModels.Drives;

public partial class DriveInformationPage : BaseContentPage
{
    private Grid MainGrid;
    /// <summary>
    /// Created in InitializeComponent; its helper comes from the view model in the parameterized
    /// constructor.
    /// </summary>
    private NegativePopup NegPopup;
    private NegativePopup ConnectionLostNegPopup;

    public DriveInformationPage(DriveInformationViewModel driveInfoViewModel)
    {
        InitializeComponent();
        this.BindingContext = driveInfoViewModel;
        NegPopup.SetPopupHelper(driveInfoViewModel.NegativePopupHelper);
        ConnectionLostNegPopup.SetPopupHelper(driveInfoViewModel.ConnectionLostNegPopupHelper);
    }

    /// <summary>
    /// Leaves BindingContext unset and attaches no popup helpers, so bindings and popups stay
    /// inactive until a context is assigned.
    /// </summary>
    public DriveInformationPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The attribute lets the constructors rely on the three fields being non-null after this call
    /// returns.
    /// </summary>
    [MemberNotNull(nameof(MainGrid), nameof(NegPopup), nameof(ConnectionLostNegPopup))]
    private void InitializeComponent()
    {
        Resources = new ResourceDictionary();
        Resources.Add("StringNotEmptyConverter", new TextToBooleanConverter());
        Resources.Add("TextToBooleanConverter", new TextToBooleanConverter());
        Resources.Add("BoolToColorConverter", new BoolToColorConverter
        {
            ColorFalse = (Color)GetStaticResource("IconDisabled"),
            ColorTrue = Colors.White
        });
        Resources.Add("CarBrandTemplate", CreateBrandItemTemplate());

        SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, false);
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
            Padding = OnIdiom(new Thickness(16, 0, 16, 80), new Thickness(90, 0, 16, 0)),
            MaximumWidthRequest = 946,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            },
            RowSpacing = 20,
            VerticalOptions = LayoutOptions.Fill
        };

        // Navigation bar
        var navigationBar = new NavigationBar();
        navigationBar.SetBinding(NavigationBar.TitleProperty, "CurrentDevice.Name");
        Grid.SetRow(navigationBar, 0);
        navigationBar.SetBinding(NavigationBar.BackButtonCommandProperty, "BackCommand");
        navigationBar.SetValue(NavigationBar.IsArrowVisibleProperty, true);
        var sendLogTap = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
        sendLogTap.SetBinding(TapGestureRecognizer.CommandProperty, "SendLogCommand");
        navigationBar.GestureRecognizers.Add(sendLogTap);

        var driveInfoButton = new VerticalStackLayout { Padding = new Thickness(10) };
        driveInfoButton.SetBinding(CommandExtension.AnimationCommandProperty, "OpenDriveInfoCommand");
        var driveInfoIcon = new Image
        {
            HeightRequest = 24,
            HorizontalOptions = LayoutOptions.Center,
            Source = ImageSource.FromFile("tab_drives.png"),
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 24
        };
        driveInfoIcon.SetBinding(CommandExtension.AnimationCommandProperty, "OpenDriveInfoCommand");
        driveInfoButton.Children.Add(driveInfoIcon);
        navigationBar.RightToolbarItems.Add(driveInfoButton);
        MainGrid.Children.Add(navigationBar);

        var scrollView = new ScrollView
        {
            Margin = OnIdiom(new Thickness(0), new Thickness(-20, 0)),
            VerticalScrollBarVisibility = DeviceInfo.Platform == DevicePlatform.WinUI ? ScrollBarVisibility.Default : ScrollBarVisibility.Never
        };
        Grid.SetRow(scrollView, 1);

        var stateLayout = new VerticalStackLayout
        {
            Padding = OnIdiom(new Thickness(0, 0, 0, 48), new Thickness(20, 0, 20, 64)),
            VerticalOptions = LayoutOptions.Fill
        };
        stateLayout.SetBinding(StateContainer.CurrentStateProperty, "PageState");

        // Idle state
        var idleState = new VerticalStackLayout();
        idleState.SetValue(StateView.StateKeyProperty, "Idle");

        var deviceCard = new Border
        {
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.End
        };
        SetStaticResource(deviceCard, VisualElement.BackgroundColorProperty, "SurfaceSurfacemain");
        SetStaticResource(deviceCard, Border.StrokeProperty, "SeparatorColor");

        var deviceCardContent = new VerticalStackLayout
        {
            Padding = OnIdiom(new Thickness(12, 12, 12, 16), new Thickness(16, 20, 16, 24)),
            Spacing = 16
        };

        var deviceInfoGrid = new Grid
        {
            Padding = new Thickness(8, 0, 0, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 12,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            RowSpacing = 4
        };

        var modelLabel = new Label { FontSize = OnIdiom(12d, 18d) };
        Grid.SetRow(modelLabel, 0);
        Grid.SetColumn(modelLabel, 0);
        SetStaticResource(modelLabel, VisualElement.StyleProperty, "Label500Style");
        modelLabel.SetBinding(Label.TextProperty, "CurrentDevice.Model");
        SetStaticResource(modelLabel, Label.TextColorProperty, "White");
        deviceInfoGrid.Children.Add(modelLabel);

        var versionLabel = new Label { FontSize = OnIdiom(12d, 18d) };
        Grid.SetRow(versionLabel, 1);
        Grid.SetColumn(versionLabel, 0);
        SetStaticResource(versionLabel, VisualElement.StyleProperty, "Label400Style");
        versionLabel.SetBinding(Label.TextProperty, "VersionString");
        SetStaticResource(versionLabel, Label.TextColorProperty, "White");
        versionLabel.Triggers.Add(new DataTrigger(typeof(Label))
        {
            Binding = new Binding("CurrentDevice.IsUpdateAvailable"),
            Value = true,
            Setters = { new Setter { Property = Label.TextColorProperty, Value = GetStaticResource("CoreSemanticWarning300") } }
        });
        deviceInfoGrid.Children.Add(versionLabel);

        var signalImage = new Image
        {
            HeightRequest = 24,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 24
        };
        Grid.SetRow(signalImage, 0);
        Grid.SetRowSpan(signalImage, 2);
        Grid.SetColumn(signalImage, 1);
        signalImage.Triggers.Add(CreateSignalTrigger(SignalStrength.High, "signal_high.png"));
        signalImage.Triggers.Add(CreateSignalTrigger(SignalStrength.Medium, "signal_medium.png"));
        signalImage.Triggers.Add(CreateSignalTrigger(SignalStrength.Low, "signal_low.png"));
        deviceInfoGrid.Children.Add(signalImage);

        var activeBadge = new Border
        {
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = OnIdiom(new CornerRadius(10), new CornerRadius(15)) },
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(activeBadge, 0);
        Grid.SetRowSpan(activeBadge, 2);
        Grid.SetColumn(activeBadge, 2);
        SetStaticResource(activeBadge, VisualElement.BackgroundColorProperty, "CoreSemanticSuccess300");
        SetStaticResource(activeBadge, Border.StrokeProperty, "SurfaceHigh");

        var activeBadgeContent = new Grid
        {
            Padding = new Thickness(10, 0),
            HeightRequest = OnIdiom(20d, 30d)
        };
        var activeLabel = new Label
        {
            FontSize = OnIdiom(12d, 14d),
            HorizontalOptions = LayoutOptions.Start,
            Text = AppResources.Active,
            VerticalOptions = LayoutOptions.Center
        };
        SetStaticResource(activeLabel, VisualElement.StyleProperty, "Label600Style");
        SetStaticResource(activeLabel, Label.TextColorProperty, "TextContrast");
        activeBadgeContent.Children.Add(activeLabel);
        activeBadge.Content = activeBadgeContent;
        deviceInfoGrid.Children.Add(activeBadge);
        deviceCardContent.Children.Add(deviceInfoGrid);

        var buttonFontFamily = ((Microsoft.Maui.Controls.Xaml.IMarkupExtension<string>)new FontFamilyFromWeightExtension
        {
            FontFamily = "GolosText",
            FontWeight = MarkupExtensions.FontWeight.W600
        }).ProvideValue(null);

        var updateFirmwareButton = new Button
        {
            Padding = new Thickness(25, 0),
            BackgroundColor = Colors.Transparent,
            BorderWidth = 1,
            CornerRadius = OnIdiom(16, 28),
            FontFamily = buttonFontFamily,
            FontSize = OnIdiom(14d, 22d),
            HeightRequest = OnIdiom(32d, 56d),
            IsVisible = false,
            MinimumHeightRequest = OnIdiom(32d, 56d),
            Text = AppResources.UpdateFirmware,
            VerticalOptions = LayoutOptions.Center
        };
        SetStaticResource(updateFirmwareButton, Button.BorderColorProperty, "CoreSemanticWarning300");
        updateFirmwareButton.SetBinding(Button.CommandProperty, "UpdateFirmwareCommand");
        SetStaticResource(updateFirmwareButton, Button.TextColorProperty, "CoreSemanticWarning300");
        updateFirmwareButton.Triggers.Add(new MultiTrigger(typeof(Button))
        {
            Conditions =
            {
                new BindingCondition { Binding = new Binding("CurrentDevice.IsUpdateAvailable"), Value = true },
                new BindingCondition { Binding = new Binding("IsDEBUGFlexUpdated"), Value = false }
            },
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
        });
        updateFirmwareButton.Triggers.Add(new MultiTrigger(typeof(Button))
        {
            Conditions =
            {
                new BindingCondition { Binding = new Binding("CurrentDevice.IsUpdateAvailable"), Value = false },
                new BindingCondition { Binding = new Binding("IsDEBUGFlexUpdated"), Value = true }
            },
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
        });
        deviceCardContent.Children.Add(updateFirmwareButton);
        deviceCard.Content = deviceCardContent;
        idleState.Children.Add(deviceCard);

        // Search field
        var searchArea = new Grid { Padding = new Thickness(0, 30, 0, 0) };
        var searchTap = new TapGestureRecognizer();
        searchTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenSearchPageCommand");
        searchArea.GestureRecognizers.Add(searchTap);

        var searchBorder = new Border
        {
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(6) },
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill
        };
        SetStaticResource(searchBorder, Border.StrokeProperty, "ControlsBorderDefault");

        var searchContent = new Grid
        {
            Padding = new Thickness(16, 0, 20, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(24)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(24))
            },
            HeightRequest = OnIdiom(48d, 68d),
            HorizontalOptions = LayoutOptions.Fill
        };
        var searchIcon = new Image
        {
            Aspect = Aspect.AspectFit,
            HeightRequest = 24,
            HorizontalOptions = LayoutOptions.Center,
            Source = ImageSource.FromFile("search.png"),
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 24
        };
        Grid.SetColumn(searchIcon, 0);
        searchContent.Children.Add(searchIcon);

        var searchLabel = new Label
        {
            Margin = OnIdiom(new Thickness(8, 0, 28, 0), new Thickness(20, 0, 40, 0)),
            FontSize = OnIdiom(14d, 22d),
            Text = AppResources.StartEntering
        };
        Grid.SetColumn(searchLabel, 1);
        SetStaticResource(searchLabel, VisualElement.StyleProperty, "Label500Style");
        SetStaticResource(searchLabel, Label.TextColorProperty, "TextSecondaryColor");
        searchContent.Children.Add(searchLabel);
        searchBorder.Content = searchContent;
        searchArea.Children.Add(searchBorder);
        idleState.Children.Add(searchArea);

        // Car brands
        var selectPartLabel = new Label
        {
            Margin = new Thickness(0, 20, 0, 0),
            FontSize = OnIdiom(10d, 16d),
            Text = AppResources.SelectConnectedPart
        };
        SetStaticResource(selectPartLabel, VisualElement.StyleProperty, "Label500Style");
        SetStaticResource(selectPartLabel, Label.TextColorProperty, "TextSecondaryColor");
        idleState.Children.Add(selectPartLabel);

        var carBrandsView = new CollectionView { Margin = new Thickness(0, 5, 0, 0) };
        carBrandsView.SetValue(StateView.StateKeyProperty, "CarModels");
        SetStaticResource(carBrandsView, ItemsView.ItemTemplateProperty, "CarBrandTemplate");
        carBrandsView.SetBinding(ItemsView.ItemsSourceProperty, "CarBrands");
        carBrandsView.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
        {
            HorizontalItemSpacing = 6,
            Span = OnIdiom(2, 3),
            VerticalItemSpacing = 6
        };
        idleState.Children.Add(carBrandsView);
        StateContainer.GetStateViews(stateLayout).Add(idleState);

        // Loading state
        var loadingState = new VerticalStackLayout
        {
            Padding = new Thickness(0, 250, 0, 0),
            VerticalOptions = LayoutOptions.Fill
        };
        loadingState.SetValue(StateView.StateKeyProperty, "Loading");
        var connectionView = new ConnectionView { VerticalOptions = LayoutOptions.Fill };
        connectionView.SetValue(ConnectionView.ImageProperty, "bluetooth_blue.png");
        connectionView.SetBinding(ConnectionView.IsRunningProperty, "IsLoading");
        loadingState.Children.Add(connectionView);
        StateContainer.GetStateViews(stateLayout).Add(loadingState);

        scrollView.Content = stateLayout;
        MainGrid.Children.Add(scrollView);
        rootGrid.Children.Add(MainGrid);

        rootGrid.Children.Add(new CustomTabBar
        {
            IsVisible = OnIdiom(true, false),
            VerticalOptions = LayoutOptions.End
        });
        rootGrid.Children.Add(new CustomTabBarWinUI
        {
            IsVisible = OnIdiom(false, true)
        });

        NegPopup = new NegativePopup { InputTransparent = true };
        NegPopup.SetValue(NegativePopup.TitleProperty, AppResources.DisconnectFromDevice);
        NegPopup.SetValue(NegativePopup.ButtonTextProperty, AppResources.DisconnectDevice);
        NegPopup.SetValue(NegativePopup.DescriptionProperty, AppResources.YouWillReturn);
        NegPopup.SetValue(NegativePopup.ImageProperty, "connect_failed.png");
        rootGrid.Children.Add(NegPopup);

        ConnectionLostNegPopup = new NegativePopup { InputTransparent = true };
        ConnectionLostNegPopup.SetValue(NegativePopup.TitleProperty, AppResources.ConnectionLost);
        ConnectionLostNegPopup.SetValue(NegativePopup.ButtonTextProperty, AppResources.GotIt);
        ConnectionLostNegPopup.SetValue(NegativePopup.DescriptionProperty, AppResources.DeviceNotResponding);
        ConnectionLostNegPopup.SetValue(NegativePopup.ImageProperty, "connect_failed.png");
        rootGrid.Children.Add(ConnectionLostNegPopup);

        var noInternetView = new DisableINetConnectionView
        {
            HorizontalOptions = LayoutOptions.Fill,
            IsVisible = false,
            VerticalOptions = LayoutOptions.Fill
        };
        noInternetView.Triggers.Add(new DataTrigger(typeof(DisableINetConnectionView))
        {
            Binding = new Binding("IsInternetConnectionOff"),
            Value = true,
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
        });
        rootGrid.Children.Add(noInternetView);

        Content = rootGrid;
    }

    /// <summary>
    /// Each call of the factory builds a fresh cell, so no visual element is shared between items.
    /// </summary>
    private DataTemplate CreateBrandItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var contentViewCell = new Border
            {
                StyleId = "ContentViewCell",
                Margin = new Thickness(2),
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12, 12, 12, 12) },
                StrokeThickness = 1
            };

            // The cell's own context is the brand item, so the command is looked up on the nearest
            // ancestor whose context is a DriveInformationViewModel.
            contentViewCell.SetBinding(CommandExtension.CommandProperty,
                new Binding("OpenBrandDetailsCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(DriveInformationViewModel))));
            // Passes the brand item itself as the command parameter.
            contentViewCell.SetBinding(CommandExtension.CommandParameterProperty,
                new Binding("BindingContext", source: contentViewCell));
            // Resolved each time a cell is built; a missing key gives null through FindResource
            // rather than an exception.
            contentViewCell.SetValue(VisualElement.BackgroundColorProperty, FindResource("SurfaceSurfacemain"));
            contentViewCell.SetValue(Border.StrokeProperty, FindResource("SeparatorColor"));

            var grid = new Grid
            {
                Padding = new Thickness(12, 16),
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star)
                }
            };

            var icon = new SvgImageView
            {
                HeightRequest = 48,
                WidthRequest = 48,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(icon, 0);
            // The icon is bound through the view's base64 source property.
            icon.SetBinding(SvgImageView.Base64SourceProperty, new Binding("Icon"));
            grid.Children.Add(icon);

            var nameLabel = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontSize = DeviceInfo.Idiom == DeviceIdiom.Phone ? 14 : 22,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(nameLabel, 1);
            nameLabel.SetValue(VisualElement.StyleProperty, FindResource("Label600Style"));
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            nameLabel.SetValue(Label.TextColorProperty, FindResource("White"));
            grid.Children.Add(nameLabel);

            var modelCountLabel = new Label
            {
                FontSize = DeviceInfo.Idiom == DeviceIdiom.Phone ? 10 : 16,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(modelCountLabel, 2);
            modelCountLabel.SetValue(VisualElement.StyleProperty, FindResource("Label400Style"));
            modelCountLabel.SetBinding(Label.TextProperty, new Binding("ModelCountString"));
            modelCountLabel.TextColor = Colors.White;
            grid.Children.Add(modelCountLabel);

            contentViewCell.Content = grid;
            return contentViewCell;
        });
    }

    /// <summary>
    /// Page resources take precedence over application resources; null is returned when neither
    /// holds the key.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
        {
            return appValue;
        }

        return null;
    }

    /// <summary>
    /// EnumEqualsConverter is not added to the page dictionary, so it comes from the application
    /// resources. The trigger applies when the converter returns true for this strength, for
    /// example Medium showing signal_medium.png.
    /// </summary>
    private DataTrigger CreateSignalTrigger(SignalStrength strength, string image)
    {
        return new DataTrigger(typeof(Image))
        {
            Binding = new Binding("CurrentDevice.SignalStrength",
                converter: (IValueConverter)GetStaticResource("EnumEqualsConverter"),
                converterParameter: strength),
            Value = true,
            Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile(image) } }
        };
    }

    /// <summary>
    /// Unlike FindResource, a key absent from both dictionaries goes through the application
    /// dictionary's indexer instead of yielding null.
    /// </summary>
    private object GetStaticResource(string key)
    {
        return Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
    }

    private void SetStaticResource(BindableObject target, BindableProperty property, string key)
    {
        target.SetValue(property, GetStaticResource(key));
    }

    /// <summary>
    /// Any idiom other than Phone, such as tablet or desktop, gets the second value.
    /// </summary>
    private static T OnIdiom<T>(T phone, T other)
    {
        return DeviceInfo.Idiom == DeviceIdiom.Phone ? phone : other;
    }
}
