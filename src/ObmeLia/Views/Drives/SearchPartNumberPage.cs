/*
 * Builds a part-number search screen in code. A search box is bound to the view model's
 * SearchText. SearchState switches the area below it between Init, Searching, HasItems and NoItems
 * views. Each text change in the entry awaits the view model's SortPartsAsync. Result cells are
 * built per item, and their taps run commands on the ancestor view model with the item as
 * parameter. A tab bar is shown per device idiom, and a connection-lost popup and an offline
 * overlay sit on top.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Maui.Layouts;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using ObmeLia.ApplicationResources;
using ObmeLia.Controls;
using ObmeLia.Controls.AnimationPopups;
using ObmeLia.Converters;
using ObmeLia.ViewModels.Drives;
using ObmeLia.Views.Base;
using iOSPage = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page;

namespace ObmeLia.Views.Drives;

public partial class SearchPartNumberPage : BaseContentPage
{
    /// <summary>
    /// These fields are assigned only inside InitializeComponent, and its MemberNotNull attributes
    /// tell the compiler they are non-null afterwards.
    /// </summary>
    private Grid MainGrid;
    private Entry SearchEntry;
    private NegativePopup ConnectionLostNegPopup;

    public SearchPartNumberPage(SearchPartNumberViewModel viewModel) : base(viewModel)
    {
        // This must run before the popup helper is set, because ConnectionLostNegPopup stays null
        // until the tree is built.
        InitializeComponent();
        ConnectionLostNegPopup.SetPopupHelper(viewModel.ConnectionLostNegPopupHelper);
    }

    private async void SearchEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        // The cast only succeeds while BindingContext is the SearchPartNumberViewModel given to
        // the base constructor.
        await ((SearchPartNumberViewModel)BindingContext).SortPartsAsync();
    }

    [MemberNotNull(nameof(MainGrid))]
    [MemberNotNull(nameof(SearchEntry))]
    [MemberNotNull(nameof(ConnectionLostNegPopup))]
    private void InitializeComponent()
    {
        var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);

        var isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;
        var stringNotEmptyConverter = new TextToBooleanConverter();
        var enumEqualsConverter = new EnumEqualsConverter();

        Resources = new ResourceDictionary
        {
            { "StringNotEmptyConverter", stringNotEmptyConverter },
            { "StringEqualsConverter", enumEqualsConverter }
        };
        SetValue(iOSPage.UseSafeAreaProperty, false);
        Shell.SetBackButtonBehavior(this, new BackButtonBehavior { IsVisible = false });

        // Root
        var rootGrid = new Grid
        {
            Margin = DeviceInfo.Platform == DevicePlatform.iOS ? new Thickness(0, -48, 0, -34) : new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        var blurredEllipseView = new BlurredEllipseView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        rootGrid.Children.Add(blurredEllipseView);

        MainGrid = new Grid
        {
            Padding = isPhone ? new Thickness(16, 0, 16, 80) : new Thickness(90, 0, 16, 0),
            MaximumWidthRequest = 946,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            },
            RowSpacing = 20,
            VerticalOptions = LayoutOptions.Fill
        };
        nameScope.RegisterName("MainGrid", MainGrid);
        MainGrid.StyleId ??= "MainGrid";

        // Navigation bar
        var navigationBar = new NavigationBar();
        navigationBar.SetValue(NavigationBar.TitleProperty, AppResources.StartEntering);
        Grid.SetRow(navigationBar, 0);
        navigationBar.SetBinding(NavigationBar.BackButtonCommandProperty, new Binding("BackCommand"));
        navigationBar.SetValue(NavigationBar.IsArrowVisibleProperty, true);
        MainGrid.Children.Add(navigationBar);

        // Search box
        var searchRowGrid = new Grid { Padding = new Thickness(0) };
        Grid.SetRow(searchRowGrid, 1);

        var searchBorder = new Border
        {
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(6) },
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill
        };
        searchBorder.SetValue(Border.StrokeProperty, FindStaticResource("ControlsBorderDefault"));

        var searchContentGrid = new Grid
        {
            Padding = new Thickness(10, 0, 10, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(24)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(24))
            },
            HeightRequest = isPhone ? 48 : 68,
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
        searchContentGrid.Children.Add(searchIcon);

        SearchEntry = new Entry
        {
            Margin = isPhone ? new Thickness(8, 0, 28, 0) : new Thickness(20, 0, 40, 0),
            FontSize = isPhone ? 14 : 22,
            HorizontalTextAlignment = TextAlignment.Start,
            Placeholder = AppResources.StartEntering
        };
        nameScope.RegisterName("SearchEntry", SearchEntry);
        SearchEntry.StyleId ??= "SearchEntry";
        Grid.SetColumn(SearchEntry, 1);
        SearchEntry.SetValue(Entry.PlaceholderColorProperty, FindStaticResource("TextSecondaryColor"));
        SearchEntry.SetValue(VisualElement.StyleProperty, FindStaticResource("Entry400Style"));
        SearchEntry.SetBinding(Entry.TextProperty, new Binding("SearchText"));
        SearchEntry.TextChanged += SearchEntry_OnTextChanged;
        searchContentGrid.Children.Add(SearchEntry);

        var focusTrigger = new MultiTrigger(typeof(Border));
        focusTrigger.Conditions.Add(new BindingCondition
        {
            Binding = new Binding("IsFocused", source: SearchEntry),
            Value = "True"
        });
        focusTrigger.Setters.Add(new Setter
        {
            Property = Border.StrokeProperty,
            Value = FindStaticResource("ControlsBorderActive")
        });
        searchBorder.Triggers.Add(focusTrigger);

        var clearIcon = new Image
        {
            Aspect = Aspect.AspectFit,
            HeightRequest = 24,
            HorizontalOptions = LayoutOptions.End,
            IsVisible = false,
            Source = ImageSource.FromFile("clear.png"),
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 24
        };
        Grid.SetColumn(clearIcon, 2);
        var clearVisibleTrigger = new DataTrigger(typeof(Image))
        {
            Binding = new Binding("SearchText", converter: stringNotEmptyConverter),
            Value = "True"
        };
        clearVisibleTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
        clearIcon.Triggers.Add(clearVisibleTrigger);
        var clearTap = new TapGestureRecognizer();
        clearTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ClearSearchingTextCommand"));
        clearIcon.GestureRecognizers.Add(clearTap);
        searchContentGrid.Children.Add(clearIcon);

        searchBorder.Content = searchContentGrid;
        searchRowGrid.Children.Add(searchBorder);
        MainGrid.Children.Add(searchRowGrid);

        // Search states
        var stateGrid = new Grid();
        Grid.SetRow(stateGrid, 2);
        stateGrid.SetBinding(StateContainer.CurrentStateProperty, new Binding("SearchState"));
        var stateViews = StateContainer.GetStateViews(stateGrid);

        var initStateView = new VerticalStackLayout { VerticalOptions = LayoutOptions.Fill };
        initStateView.SetValue(StateView.StateKeyProperty, "Init");
        stateViews.Add(initStateView);

        var searchingStateView = new VerticalStackLayout
        {
            Margin = new Thickness(0, -30, 0, 0),
            Spacing = 8,
            VerticalOptions = LayoutOptions.Center
        };
        searchingStateView.SetValue(StateView.StateKeyProperty, "Searching");

        var spinnerView = new SpinnerView
        {
            HeightRequest = 50,
            WidthRequest = 50
        };
        spinnerView.SetBinding(SpinnerView.IsRunningProperty,
            new Binding("SearchState", converter: enumEqualsConverter, converterParameter: "Searching"));
        spinnerView.SetValue(SpinnerView.MainColorProperty, Colors.White);
        searchingStateView.Children.Add(spinnerView);

        var searchingLabel = new Label
        {
            Margin = new Thickness(0, 4, 0, 0),
            FontSize = isPhone ? 19 : 24,
            HorizontalOptions = LayoutOptions.Center,
            Text = AppResources.SearchingForParts,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        searchingLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("Label500Style"));
        searchingStateView.Children.Add(searchingLabel);
        stateViews.Add(searchingStateView);

        var hasItemsStateView = new Border
        {
            Margin = new Thickness(0, 12, 0, 0),
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
            StrokeThickness = 1
        };
        hasItemsStateView.SetValue(StateView.StateKeyProperty, "HasItems");
        hasItemsStateView.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("BorderBGColor"));
        hasItemsStateView.SetValue(Border.StrokeProperty, FindStaticResource("SeparatorColor"));

        var collectionView = new CollectionView
        {
            RemainingItemsThreshold = 10,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never
        };
        collectionView.SetValue(StateView.StateKeyProperty, "HasItems");
        collectionView.ItemTemplate = new DataTemplate(CreatePartNumberCell);
        collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("PartNumbers"));
        collectionView.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, new Binding("LoadMorePartsCommand"));
        hasItemsStateView.Content = collectionView;
        stateViews.Add(hasItemsStateView);

        var noItemsStateView = new Grid
        {
            Margin = new Thickness(0, -30, 0, 0),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star)
            },
            RowSpacing = 12,
            VerticalOptions = LayoutOptions.Center
        };
        noItemsStateView.SetValue(StateView.StateKeyProperty, "NoItems");

        var notFoundImage = new Image
        {
            HeightRequest = 100,
            HorizontalOptions = LayoutOptions.Center,
            Source = ImageSource.FromFile("not_found.png"),
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 100
        };
        Grid.SetRow(notFoundImage, 0);
        noItemsStateView.Children.Add(notFoundImage);

        var notFoundLabel = new Label
        {
            Margin = new Thickness(0, 4, 0, 0),
            FontSize = isPhone ? 19 : 28,
            HorizontalOptions = LayoutOptions.Center,
            Text = AppResources.NothingFound,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(notFoundLabel, 1);
        notFoundLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("Label500Style"));
        noItemsStateView.Children.Add(notFoundLabel);
        stateViews.Add(noItemsStateView);

        MainGrid.Children.Add(stateGrid);
        rootGrid.Children.Add(MainGrid);

        // Tab bars
        var customTabBar = new CustomTabBar
        {
            IsVisible = isPhone,
            VerticalOptions = LayoutOptions.End
        };
        rootGrid.Children.Add(customTabBar);

        var customTabBarWinUI = new CustomTabBarWinUI { IsVisible = !isPhone };
        rootGrid.Children.Add(customTabBarWinUI);

        // Popups and overlays
        ConnectionLostNegPopup = new NegativePopup();
        nameScope.RegisterName("ConnectionLostNegPopup", ConnectionLostNegPopup);
        ConnectionLostNegPopup.StyleId ??= "ConnectionLostNegPopup";
        ConnectionLostNegPopup.SetValue(NegativePopup.TitleProperty, AppResources.ConnectionLost);
        ConnectionLostNegPopup.SetValue(NegativePopup.ButtonTextProperty, AppResources.GotIt);
        ConnectionLostNegPopup.SetValue(NegativePopup.DescriptionProperty, AppResources.DeviceNotResponding);
        ConnectionLostNegPopup.SetValue(NegativePopup.ImageProperty, "connect_failed.png");
        ConnectionLostNegPopup.InputTransparent = true;
        rootGrid.Children.Add(ConnectionLostNegPopup);

        var disableINetConnectionView = new DisableINetConnectionView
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
        disableINetConnectionView.Triggers.Add(offlineTrigger);
        rootGrid.Children.Add(disableINetConnectionView);

        Content = rootGrid;
    }

    /// <summary>
    /// The CollectionView calls this once per realized item. The returned grid inherits the item as
    /// its BindingContext, so Prefix, HasManual and similar paths resolve against the item.
    /// </summary>
    private Grid CreatePartNumberCell()
    {
        var cell = new Grid
        {
            StyleId = "ContentViewCell",
            Padding = new Thickness(16, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 12,
            HeightRequest = OnIdiom(64, 78),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(1))
            }
        };

        var openRoutinesTap = new TapGestureRecognizer();
        // The command comes from the page's view model, not the item. The parameter binds to the
        // cell's BindingContext, which is the tapped item.
        openRoutinesTap.SetBinding(TapGestureRecognizer.CommandProperty,
            new Binding("OpenRoutinesCommand", source: ViewModelSource()));
        openRoutinesTap.SetBinding(TapGestureRecognizer.CommandParameterProperty,
            new Binding("BindingContext", source: cell));
        cell.GestureRecognizers.Add(openRoutinesTap);

        var partNumberLayout = new HorizontalStackLayout();
        Grid.SetRow(partNumberLayout, 0);
        Grid.SetColumn(partNumberLayout, 0);

        // The part number is split into three labels, and each is hidden by
        // StringNotEmptyConverter when its text is empty. For example, an item with an empty
        // Prefix shows only the bold Highlight and the Suffix.
        partNumberLayout.Children.Add(CreatePartLabel("Prefix", "Label400Style", Colors.White, FontAttributes.None));
        partNumberLayout.Children.Add(CreatePartLabel("Highlight", "Label600Style", (Color)FindResource("TextAccent"), FontAttributes.Bold));
        partNumberLayout.Children.Add(CreatePartLabel("Suffix", "Label400Style", Colors.White, FontAttributes.None));
        cell.Children.Add(partNumberLayout);

        var manualLayout = new HorizontalStackLayout
        {
            Padding = new Thickness(15, 0)
        };
        // Spanning rows 0 and 1 centres the icon vertically; row 2 is reserved for the one-pixel
        // separator.
        Grid.SetRow(manualLayout, 0);
        Grid.SetRowSpan(manualLayout, 2);
        Grid.SetColumn(manualLayout, 1);
        // The help icon and its tap area appear only for items whose HasManual is true.
        manualLayout.SetBinding(IsVisibleProperty, new Binding("HasManual"));

        var showManualTap = new TapGestureRecognizer();
        showManualTap.SetBinding(TapGestureRecognizer.CommandProperty,
            new Binding("ShowManualCommand", source: ViewModelSource()));
        showManualTap.SetBinding(TapGestureRecognizer.CommandParameterProperty,
            new Binding("BindingContext", source: cell));
        manualLayout.GestureRecognizers.Add(showManualTap);

        manualLayout.Children.Add(new Image
        {
            HeightRequest = OnIdiom(16, 24),
            HorizontalOptions = LayoutOptions.Start,
            Source = ImageSource.FromFile("question_mark.png"),
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = OnIdiom(16, 24)
        });
        cell.Children.Add(manualLayout);

        var arrowImage = new Image
        {
            HeightRequest = OnIdiom(16, 24),
            HorizontalOptions = LayoutOptions.Center,
            Source = ImageSource.FromFile("arrow_right.png"),
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = OnIdiom(16, 24)
        };
        Grid.SetRow(arrowImage, 0);
        Grid.SetRowSpan(arrowImage, 2);
        Grid.SetColumn(arrowImage, 2);
        cell.Children.Add(arrowImage);

        // The negative horizontal margin cancels the cell's 16-unit padding, so the line runs edge
        // to edge.
        var separator = new BoxView
        {
            Margin = new Thickness(-16, 0, -16, 0),
            BackgroundColor = (Color)FindResource("SeparatorColor"),
            HeightRequest = 1,
            HorizontalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(separator, 2);
        Grid.SetColumn(separator, 0);
        Grid.SetColumnSpan(separator, 3);
        cell.Children.Add(separator);

        return cell;
    }

    private Label CreatePartLabel(string path, string styleKey, Color textColor, FontAttributes fontAttributes)
    {
        var label = new Label
        {
            FontAttributes = fontAttributes,
            FontSize = OnIdiom(14, 22),
            HorizontalOptions = LayoutOptions.Start,
            Style = (Style)FindResource(styleKey),
            TextColor = textColor
        };
        // StringNotEmptyConverter is read from the page's Resources, which InitializeComponent
        // fills, so cells must be built after that.
        label.SetBinding(IsVisibleProperty,
            new Binding(path, converter: (IValueConverter)FindResource("StringNotEmptyConverter")));
        label.SetBinding(Label.TextProperty, new Binding(path));
        return label;
    }

    /// <summary>
    /// This walks up the visual tree to the first ancestor whose BindingContext is a
    /// SearchPartNumberViewModel, which is how cell bindings reach page-level commands.
    /// </summary>
    private static RelativeBindingSource ViewModelSource() =>
        new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(SearchPartNumberViewModel));

    /// <summary>
    /// For example, OnIdiom(64, 78) gives 64 on a phone and 78 on any other idiom.
    /// </summary>
    private static double OnIdiom(double phone, double other) =>
        DeviceInfo.Idiom == DeviceIdiom.Phone ? phone : other;

    private object FindResource(string key)
    {
        // The page dictionary holds only the two converters, so styles and colours fall through to
        // application resources. The method returns null if neither dictionary has the key.
        if (Resources.TryGetValue(key, out var value))
            return value;
        return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value) ? value : null;
    }

    private object? FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        // Unlike FindResource, this tolerates a null Application.Current and returns null instead
        // of reading its resources.
        return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
    }
}
