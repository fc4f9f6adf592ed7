/*
 * Builds the orders page in code. A root grid stacks a blurred backdrop, the main content, a phone
 * or desktop tab bar and a no-connection overlay. The main content is a navigation bar above a
 * StateContainer, which swaps between the order lists, an empty-state prompt and a loading view as
 * the bound DataState becomes "Idle", "Empty" or "Loading". Both lists share one card template
 * from LoadOrderTemplate, and every color and style comes from FindResource.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using ObmeLia.ApplicationResources;
using ObmeLia.Controls;
using ObmeLia.Controls.State;
using Microsoft.Maui.Controls.Shapes;
using ObmeLia.Converters;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.MarkupExtensions;
using ObmeLia.ViewModels.Account;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Account;

/// <summary>
/// Страница с моими покупками
/// </summary>
public partial class MyOrdersPage : BaseContentPage
{
	private Grid MainGrid;

	public MyOrdersPage()
	{
        InitializeComponent();
	}

	/// <summary>
	/// Checks the device idiom once, and the result sets paddings, font sizes, list span (one
	/// column on phones, two otherwise) and which tab bar is visible.
	/// </summary>
	private void InitializeComponent()
	{
		bool isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;

		var collectionHasItemsConverter = new CollectionHasItemsConverter();
		var orderTemplate = new DataTemplate(LoadOrderTemplate);

		Resources = new ResourceDictionary
		{
			{ "CollectionHasItemsConverter", collectionHasItemsConverter },
			{ "TimestampToShortDateConverter", new TimestampToDateConverter { Format = "dd MMM yyyy" } },
			{ "OrderTemplate", orderTemplate }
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
			RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
			VerticalOptions = LayoutOptions.Fill
		};

		var navigationBar = new NavigationBar();
		navigationBar.SetBinding(NavigationBar.TitleProperty,
			((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "MyOrders" }).ProvideValue(null!));
		Grid.SetRow(navigationBar, 0);
		navigationBar.SetBinding(NavigationBar.BackButtonCommandProperty, new Binding("BackCommand"));
		navigationBar.SetValue(NavigationBar.IsArrowVisibleProperty, true);
		MainGrid.Children.Add(navigationBar);

		var stateContainer = new StateContainer { VerticalOptions = LayoutOptions.Fill };
		Grid.SetRow(stateContainer, 1);
		stateContainer.SetBinding(StateContainer.StateProperty, new Binding("DataState"));

		// Idle: active and past orders
		var ordersLayout = new VerticalStackLayout { Padding = new Thickness(16) };

		var activeLabel = new Label
		{
			Margin = new Thickness(6, 0, 0, 0),
			FontSize = isPhone ? 10 : 16,
			Text = AppResources.Active
		};
		activeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ActiveOrders", converter: collectionHasItemsConverter));
		activeLabel.SetValue(Label.TextColorProperty, FindResource("TextSecondaryColor"));
		ordersLayout.Children.Add(activeLabel);

		var activeOrdersView = new CollectionView
		{
			Margin = new Thickness(0, 8, 0, 16),
			ItemTemplate = orderTemplate,
			ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
			{
				HorizontalItemSpacing = 6,
				Span = isPhone ? 1 : 2,
				VerticalItemSpacing = 6
			}
		};
		activeOrdersView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ActiveOrders", converter: collectionHasItemsConverter));
		activeOrdersView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ActiveOrders"));
		ordersLayout.Children.Add(activeOrdersView);

		var historyLabel = new Label
		{
			Margin = new Thickness(6, 48, 0, 0),
			FontSize = isPhone ? 10 : 16,
			Text = AppResources.History
		};
		historyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HistoryOrders", converter: collectionHasItemsConverter));
		historyLabel.SetValue(Label.TextColorProperty, FindResource("TextSecondaryColor"));
		ordersLayout.Children.Add(historyLabel);

		var historyOrdersView = new CollectionView
		{
			Margin = new Thickness(0, 8, 0, 16),
			ItemTemplate = orderTemplate,
			ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
			{
				HorizontalItemSpacing = 6,
				Span = isPhone ? 1 : 2,
				VerticalItemSpacing = 6
			}
		};
		historyOrdersView.SetBinding(VisualElement.IsVisibleProperty, new Binding("HistoryOrders", converter: collectionHasItemsConverter));
		historyOrdersView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("HistoryOrders"));
		ordersLayout.Children.Add(historyOrdersView);

		var ordersScrollView = new ScrollView
		{
			Margin = isPhone ? new Thickness(0) : new Thickness(-20, 0),
			VerticalScrollBarVisibility = DeviceInfo.Platform == DevicePlatform.WinUI
				? ScrollBarVisibility.Default
				: ScrollBarVisibility.Never,
			Content = ordersLayout
		};
		stateContainer.Conditions.Add(new StateCondition { Is = "Idle", Content = ordersScrollView });

		// Empty: no orders yet
		var emptyLayout = new VerticalStackLayout
		{
			Padding = new Thickness(0, 0, 0, 48),
			Spacing = 8,
			VerticalOptions = LayoutOptions.Center
		};

		emptyLayout.Children.Add(new Image
		{
			HeightRequest = 100,
			HorizontalOptions = LayoutOptions.Center,
			Source = ImageSource.FromFile("shopping_cart.png"),
			VerticalOptions = LayoutOptions.Center,
			WidthRequest = 100
		});

		emptyLayout.Children.Add(new Label
		{
			Margin = new Thickness(0, 4, 0, 0),
			FontSize = isPhone ? 19 : 24,
			HorizontalOptions = LayoutOptions.Center,
			Style = FindResource("Label600Style") as Style,
			Text = AppResources.DontHaveOrders,
			VerticalOptions = LayoutOptions.Center
		});

		var visitShopHint = new Label
		{
			FontSize = isPhone ? 14 : 22,
			HorizontalOptions = LayoutOptions.Center,
			HorizontalTextAlignment = TextAlignment.Center,
			LineHeight = 1.5,
			Style = FindResource("Label400Style") as Style,
			Text = AppResources.VisitChoseShopItems,
			VerticalOptions = LayoutOptions.Center,
			WidthRequest = 300
		};
		visitShopHint.SetValue(Label.TextColorProperty, FindResource("TextSecondaryColor"));
		emptyLayout.Children.Add(visitShopHint);

		var visitShopButton = new Button
		{
			Margin = new Thickness(0, 28, 0, 0),
			CornerRadius = isPhone ? 28 : 40,
			FontFamily = ((IMarkupExtension<string>)new FontFamilyFromWeightExtension
			{
				FontFamily = "GolosText",
				FontWeight = ObmeLia.MarkupExtensions.FontWeight.W600
			}).ProvideValue(null!),
			FontSize = isPhone ? 16 : 24,
			HeightRequest = isPhone ? 56 : 80,
			Text = AppResources.VisitShop,
			TextColor = Colors.White,
			WidthRequest = 343
		};
		visitShopButton.SetValue(VisualElement.BackgroundColorProperty, FindResource("CoreSemanticAccent300"));
		visitShopButton.SetBinding(Button.CommandProperty, new Binding("OpenShopCommand"));
		emptyLayout.Children.Add(visitShopButton);

		stateContainer.Conditions.Add(new StateCondition { Is = "Empty", Content = emptyLayout });

		// Loading
		var loadingLayout = new VerticalStackLayout
		{
			Padding = new Thickness(0, 0, 0, 48),
			Spacing = 8,
			VerticalOptions = LayoutOptions.Center
		};

		var connectionView = new ConnectionView();
		connectionView.SetValue(ConnectionView.ImageProperty, "orders.png");
		connectionView.SetBinding(ConnectionView.IsRunningProperty, new Binding("IsLoading"));
		loadingLayout.Children.Add(connectionView);

		loadingLayout.Children.Add(new Label
		{
			Margin = new Thickness(0, 12, 0, 0),
			FontSize = isPhone ? 18 : 28,
			HorizontalOptions = LayoutOptions.Center,
			Style = FindResource("Label500Style") as Style,
			Text = AppResources.GatheringYourOrders,
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Center
		});

		stateContainer.Conditions.Add(new StateCondition { Is = "Loading", Content = loadingLayout });

		MainGrid.Children.Add(stateContainer);
		rootGrid.Children.Add(MainGrid);

		rootGrid.Children.Add(new CustomTabBar
		{
			IsVisible = isPhone,
			VerticalOptions = LayoutOptions.End
		});

		rootGrid.Children.Add(new CustomTabBarWinUI { IsVisible = !isPhone });

		var noConnectionView = new DisableINetConnectionView
		{
			HorizontalOptions = LayoutOptions.Fill,
			IsVisible = false,
			VerticalOptions = LayoutOptions.Fill
		};
		var connectionOffTrigger = new DataTrigger(typeof(DisableINetConnectionView))
		{
			Binding = new Binding("IsInternetConnectionOff"),
			Value = "True"
		};
		connectionOffTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
		noConnectionView.Triggers.Add(connectionOffTrigger);
		rootGrid.Children.Add(noConnectionView);

		Content = rootGrid;
	}

	/// <summary>
	/// Runs once per list item, so the card's binding context is a single order rather than the
	/// page's view model.
	/// </summary>
	private object LoadOrderTemplate()
	{
		bool isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;
		var card = new Border
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.End,
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
			StrokeThickness = 1
		};
		card.SetValue(VisualElement.BackgroundColorProperty, FindResource("BorderBGColor"));
		card.SetValue(Border.StrokeProperty, FindResource("SeparatorColor"));
		// Looks the command up on the nearest ancestor whose BindingContext is MyOrdersViewModel,
		// because the order item itself has no such command.
		card.SetBinding(CommandExtension.CommandProperty, new Binding("OpenOrderDetailsCommand",
			source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MyOrdersViewModel))));
		// Passes the tapped card's own order as the command parameter.
		card.SetBinding(CommandExtension.CommandParameterProperty, new Binding("BindingContext", source: card));

		var grid = new Grid
		{
			Padding = isPhone ? new Thickness(12, 16, 14, 16) : new Thickness(28, 28, 28, 32),
			ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
			RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
			RowSpacing = 8
		};
		// On non-phones the font size is scaled by 1.5, so 12 becomes 18. A null path skips the
		// binding so the caller can bind with a converter or format, and grid.Add takes the column
		// before the row.
		Label AddLabel(string path, int row, int column, double fontSize, string style, object textColor)
		{
			var label = new Label { FontSize = isPhone ? fontSize : fontSize * 1.5, Style = FindResource(style) as Style, MaxLines = 1, LineBreakMode = LineBreakMode.TailTruncation };
			if (path != null) label.SetBinding(Label.TextProperty, path);
			if (textColor != null) label.SetValue(Label.TextColorProperty, textColor);
			grid.Add(label, column, row);
			return label;
		}

		AddLabel(null, 0, 0, 16, "Label600Style", Colors.White).SetBinding(Label.TextProperty,
			new Binding("Number", stringFormat: AppResources.OrderValue + "{0}"));
		AddLabel(null, 0, 1, 12, "Label400Style", null).SetBinding(Label.TextProperty,
			new Binding("CreatedAt", converter: (IValueConverter)FindResource("TimestampToShortDateConverter")));

		var statusLabel = AddLabel(null, 1, 0, 12, "Label400Style", null);
		// Attaches one DataTrigger per listed status, and the matching trigger sets both the text
		// and the color.
		foreach (var (status, text, color) in new[]
		{
			(OrderStatus.WaitForPayment, AppResources.WaitingPayment, "CoreSemanticPrimary300"),
			(OrderStatus.InDelivery, AppResources.InDelivery, "CoreSemanticSuccess300"),
			(OrderStatus.Paid, AppResources.Paid, "CoreSemanticSuccess300"),
			(OrderStatus.Completed, AppResources.Completed, "TextTextDisabled"),
			(OrderStatus.Canceled, AppResources.Canceled, "TextTextDisabled")
		})
		{
			var trigger = new DataTrigger(typeof(Label))
			{
				Binding = new Binding("Status", converter: (IValueConverter)FindResource("EnumEqualsConverter"), converterParameter: status),
				Value = true
			};
			trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = text });
			trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource(color) });
			statusLabel.Triggers.Add(trigger);
		}

		AddLabel("AddressString", 2, 0, 12, "Label400Style", FindResource("TextSecondaryColor")).Margin = new Thickness(0, 8, 0, 0);
		AddLabel("ItemsCountString", 3, 0, 12, "Label400Style", FindResource("TextSecondaryColor"));
		var totalLabel = new CurrencyLabel { FontSize = isPhone ? 16 : 24, TextColor = Colors.White };
		totalLabel.SetValue(CurrencyLabel.StyleProperty, FindResource("Label600Style"));
		totalLabel.SetBinding(CurrencyLabel.CurrencySymbolProperty, "CurrencySymbol");
		totalLabel.SetBinding(CurrencyLabel.PriceProperty, "Total");
		grid.Add(totalLabel, 1, 3);

		card.Content = grid;
		return card;
	}

	/// <summary>
	/// Checks the page dictionary before the application one and returns null if neither has the
	/// key, so the "as Style" casts yield null rather than throwing.
	/// </summary>
	private object FindResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
			return value;

		return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value) ? value : null;
	}
}
