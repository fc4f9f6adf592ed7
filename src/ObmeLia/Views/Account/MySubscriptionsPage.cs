/*
 * Builds the subscriptions screen entirely in code. A root grid layers a blurred background, the
 * main content, phone and desktop tab bars, a popup and a no-connection overlay. A state container
 * picks among three layouts by the view model's State value: an empty state with a buy button, a
 * list of subscription cards, or a loading indicator. Each card comes from a nested template class
 * that reads converters from the page's own Resources, which InitializeComponent registers before
 * the list can render any item.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using ObmeLia.ApplicationResources;
using ObmeLia.Controls;
using ObmeLia.Controls.AnimationPopups;
using ObmeLia.Controls.State;
using Microsoft.Maui.Controls.Shapes;
using ObmeLia.Converters;
using ObmeLia.Enums;
using ObmeLia.MarkupExtensions;
using ObmeLia.ViewModels.Account;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Account;

public partial class MySubscriptionsPage : BaseContentPage
{
    /// <summary>
    /// These three fields are assigned only at the end of InitializeComponent, after the whole tree
    /// is built.
    /// </summary>
    private Grid MainGrid;
    private StateCondition SubscriptionsCondition;
    private CustomPopup CustomPopup;

    public MySubscriptionsPage(MySubscriptionsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        // CustomPopup is non-null here only because InitializeComponent assigned it, so the two
        // calls must keep this order.
        CustomPopup.SetPopupHelper(viewModel.CustomPopupHelper);
    }

    /// <summary>
    /// These attributes tell the compiler that all three fields are set when the method returns,
    /// which lets the constructor use CustomPopup without a null check.
    /// </summary>
    [MemberNotNull("MainGrid")]
    [MemberNotNull("SubscriptionsCondition")]
    [MemberNotNull("CustomPopup")]
    private void InitializeComponent()
    {
        bool isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;
        ResourceDictionary appResources = Application.Current!.Resources;

        Resources = new ResourceDictionary
        {
            { "TextToBooleanConverter", new TextToBooleanConverter() },
            { "TimestampToDateConverter", new TimestampToDateConverter { Format = "dd MMMM yyyy" } }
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

        var mainGrid = new Grid
        {
            Padding = isPhone ? new Thickness(16, 0, 16, 80) : new Thickness(90, 0, 16, 0),
            MaximumWidthRequest = 736,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            },
            VerticalOptions = LayoutOptions.Fill
        };

        var navigationBar = new NavigationBar();
        navigationBar.SetBinding(NavigationBar.TitleProperty,
            ((IMarkupExtension<BindingBase>)new global::LocalizationResourceManager.Maui.TranslateExtension { Text = "MySubscriptions" }).ProvideValue(null!));
        Grid.SetRow(navigationBar, 0);
        navigationBar.SetBinding(NavigationBar.BackButtonCommandProperty, new Binding("BackCommand"));
        navigationBar.SetValue(NavigationBar.IsArrowVisibleProperty, true);
        mainGrid.Children.Add(navigationBar);

        var stateContainer = new StateContainer();
        Grid.SetRow(stateContainer, 1);
        stateContainer.SetValue(Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty,
            isPhone ? new Thickness(0, 0, 0, 42) : new Thickness(0));
        stateContainer.SetBinding(StateContainer.StateProperty, new Binding("State"));
        stateContainer.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);

        var noSubscriptionsLayout = new VerticalStackLayout
        {
            Padding = new Thickness(0, 0, 0, 48),
            Spacing = 8,
            VerticalOptions = LayoutOptions.Center
        };
        noSubscriptionsLayout.Children.Add(new Image
        {
            HeightRequest = 100,
            HorizontalOptions = LayoutOptions.Center,
            Source = ImageSource.FromFile("subscriptions.png"),
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 100
        });

        var noSubscriptionsLabel = new Label
        {
            Margin = new Thickness(0, 4, 0, 0),
            FontSize = isPhone ? 19 : 24,
            HorizontalOptions = LayoutOptions.Center,
            Text = AppResources.DontHaveSubscriptions,
            VerticalOptions = LayoutOptions.Center
        };
        noSubscriptionsLabel.SetValue(VisualElement.StyleProperty, appResources["Label600Style"]);
        noSubscriptionsLayout.Children.Add(noSubscriptionsLabel);

        var visitBrandsLabel = new Label
        {
            FontSize = isPhone ? 12 : 18,
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            Text = AppResources.VisitChoseBrands,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 300
        };
        visitBrandsLabel.SetValue(VisualElement.StyleProperty, appResources["Label400Style"]);
        visitBrandsLabel.SetValue(Label.TextColorProperty, appResources["TextSecondaryColor"]);
        noSubscriptionsLayout.Children.Add(visitBrandsLabel);

        var buyButton = new Button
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
            Text = AppResources.BuySubscription,
            WidthRequest = 343
        };
        buyButton.SetValue(VisualElement.BackgroundColorProperty, appResources["CoreSemanticAccent300"]);
        buyButton.SetValue(Button.TextColorProperty, appResources["White"]);
        buyButton.SetBinding(Button.CommandProperty, new Binding("BuySubscriptionCommand"));
        noSubscriptionsLayout.Children.Add(buyButton);

        stateContainer.Conditions.Add(new StateCondition
        {
            Is = "NoAnySubscriptions",
            Content = noSubscriptionsLayout
        });

        var subscriptionsCondition = new StateCondition { Is = "Subscriptions" };
        var subscriptionsView = new CollectionView
        {
            Margin = new Thickness(0, 16, 0, 0),
            VerticalScrollBarVisibility = ScrollBarVisibility.Never
        };
        subscriptionsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Subscriptions"));
        if (isPhone)
        {
            subscriptionsView.SetBinding(VisualElement.WidthRequestProperty, new Binding("WidthRequest", source: subscriptionsCondition));
        }
        else
        {
            subscriptionsView.WidthRequest = 616;
        }

        var itemTemplate = new SubscriptionItemTemplate { page = this };
        subscriptionsView.ItemTemplate = new DataTemplate(itemTemplate.CreateView);
        subscriptionsCondition.Content = subscriptionsView;
        stateContainer.Conditions.Add(subscriptionsCondition);

        var loadingLayout = new VerticalStackLayout
        {
            Padding = new Thickness(0, 0, 0, 48),
            Spacing = 8,
            VerticalOptions = LayoutOptions.Center
        };
        var connectionView = new ConnectionView();
        connectionView.SetValue(ConnectionView.ImageProperty, "tab_shop.png");
        connectionView.SetBinding(ConnectionView.IsRunningProperty, new Binding("IsLoading"));
        loadingLayout.Children.Add(connectionView);

        var preparingLabel = new Label
        {
            Margin = new Thickness(0, 12, 0, 0),
            FontSize = isPhone ? 18 : 28,
            HorizontalOptions = LayoutOptions.Center,
            Text = AppResources.PreparingShopItems,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        preparingLabel.SetValue(VisualElement.StyleProperty, appResources["Label500Style"]);
        loadingLayout.Children.Add(preparingLabel);

        stateContainer.Conditions.Add(new StateCondition
        {
            Is = "Loading",
            Content = loadingLayout
        });

        mainGrid.Children.Add(stateContainer);
        rootGrid.Children.Add(mainGrid);

        var tabBar = new CustomTabBar();
        tabBar.SetValue(VisualElement.IsVisibleProperty, isPhone);
        tabBar.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
        rootGrid.Children.Add(tabBar);

        var desktopTabBar = new CustomTabBarWinUI();
        desktopTabBar.SetValue(VisualElement.IsVisibleProperty, !isPhone);
        rootGrid.Children.Add(desktopTabBar);

        var customPopup = new CustomPopup();
        customPopup.SetBinding(CustomPopup.TitleProperty, new Binding("PopupTitle"));
        customPopup.SetValue(VisualElement.InputTransparentProperty, true);
        rootGrid.Children.Add(customPopup);

        var noConnectionView = new DisableINetConnectionView();
        noConnectionView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
        noConnectionView.SetValue(VisualElement.IsVisibleProperty, false);
        noConnectionView.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
        var noConnectionTrigger = new DataTrigger(typeof(DisableINetConnectionView))
        {
            Binding = new Binding("IsInternetConnectionOff"),
            Value = "True"
        };
        noConnectionTrigger.Setters.Add(new Setter
        {
            Property = VisualElement.IsVisibleProperty,
            Value = true
        });
        noConnectionView.Triggers.Add(noConnectionTrigger);
        rootGrid.Children.Add(noConnectionView);

        MainGrid = mainGrid;
        SubscriptionsCondition = subscriptionsCondition;
        CustomPopup = customPopup;

        Content = rootGrid;
    }

    /// <summary>
    /// Builds one subscription card per list item, bound to that item's properties.
    /// </summary>
    private sealed class SubscriptionItemTemplate
    {
        /// <summary>
        /// Must be set before CreateView runs, since CreateView reads converters from
        /// page.Resources.
        /// </summary>
        public MySubscriptionsPage page;

        internal object CreateView()
        {
            bool isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;
            var appResources = Application.Current!.Resources;
            var enumEquals = (IValueConverter)appResources["EnumEqualsConverter"];
            var toDate = (IValueConverter)page.Resources["TimestampToDateConverter"];
            // Card commands live on the page's view model, not on the item. This binding walks up
            // to the ancestor whose BindingContext is a MySubscriptionsViewModel, while each
            // CommandParameter bound to "." still passes the item itself.
            var viewModelBinding = (string path) => new Binding(path,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MySubscriptionsViewModel)));

            var layout = new VerticalStackLayout { Spacing = 8 };
            var card = new Border
            {
                Margin = new Thickness(0, 0, 0, 12),
                Padding = isPhone ? new Thickness(16) : new Thickness(28),
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
                StrokeThickness = 1,
                Content = layout
            };
            card.SetValue(VisualElement.BackgroundColorProperty, appResources["BorderBGColor"]);
            card.SetValue(Border.StrokeProperty, appResources["SeparatorColor"]);

            Label AddLabel(string path, double fontSize, string style, object textColor)
            {
                // Non-phone idioms scale the font by 1.5, so 16 becomes 24 and 12 becomes 18. A
                // null path skips the binding so the caller can add its own.
                var label = new Label { FontSize = isPhone ? fontSize : fontSize * 1.5, Style = appResources[style] as Style, TextColor = textColor as Color };
                if (path != null) label.SetBinding(Label.TextProperty, path);
                layout.Children.Add(label);
                return label;
            }

            AddLabel("Title", 16, "Label600Style", appResources["White"]);
            // Starts with no text or color. Only the state triggers below supply both, so a
            // SubState matching none of the three listed values leaves the label empty.
            var stateLabel = AddLabel(null, 12, "Label400Style", null);
            foreach (var (state, text, color) in new[]
            {
                (SubStateEnum.Active, AppResources.Active, "CoreSemanticSuccess300"),
                (SubStateEnum.Pending, AppResources.Pending, "CoreSemanticPrimary300"),
                (SubStateEnum.Canceled, AppResources.Canceled, "TextTextDisabled")
            })
            {
                // Fires when EnumEqualsConverter reports SubState equal to this entry's enum
                // value. For example, Pending sets the Pending text in the primary color.
                var trigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("SubState", converter: enumEquals, converterParameter: state),
                    Value = true
                };
                trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = text });
                trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = appResources[color] });
                stateLabel.Triggers.Add(trigger);
            }
            // ActiveTill is turned into a "dd MMMM yyyy" date by the page converter, then prefixed
            // with the localized Till text.
            AddLabel(null, 12, "Label400Style", appResources["TextSecondaryColor"]).SetBinding(Label.TextProperty,
                new Binding("ActiveTill", converter: toDate, stringFormat: AppResources.Till + " {0}"));
            var cancelOnLabel = AddLabel(null, 12, "Label400Style", appResources["CoreSemanticPrimary300"]);
            cancelOnLabel.SetBinding(Label.TextProperty, new Binding("ScheduledToCancel", converter: toDate, stringFormat: AppResources.ScheduledToCancelOn + " {0}"));
            // The cancellation date appears only while the item is being canceled.
            cancelOnLabel.SetBinding(VisualElement.IsVisibleProperty, "IsCanceling");

            var descriptions = new VerticalStackLayout { Spacing = 4 };
            // Renders one label per description entry; "." binds each label to the entry itself.
            descriptions.SetBinding(BindableLayout.ItemsSourceProperty, "Descriptions");
            BindableLayout.SetItemTemplate(descriptions, new DataTemplate(() =>
            {
                var line = new Label { FontSize = isPhone ? 12 : 18, Style = appResources["Label400Style"] as Style, TextColor = appResources["White"] as Color };
                line.SetBinding(Label.TextProperty, ".");
                return line;
            }));
            layout.Children.Add(descriptions);

            var moreLabel = AddLabel(null, 12, "Label500Style", appResources["CoreSemanticAccent300"]);
            moreLabel.Text = AppResources.More;
            // The link is shown only when TextToBooleanConverter maps FullDescriptionLink to true.
            moreLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("FullDescriptionLink", converter: (IValueConverter)page.Resources["TextToBooleanConverter"]));
            var moreTap = new TapGestureRecognizer();
            moreTap.SetBinding(TapGestureRecognizer.CommandProperty, viewModelBinding("ShowFullDescriptionCommand"));
            moreTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            moreLabel.GestureRecognizers.Add(moreTap);

            Button AddButton(string commandPath, string text)
            {
                var button = new Button
                {
                    Margin = new Thickness(0, 8, 0, 0),
                    CornerRadius = isPhone ? 28 : 40,
                    FontSize = isPhone ? 16 : 24,
                    HeightRequest = isPhone ? 56 : 80,
                    Text = text,
                    TextColor = Colors.White,
                    BackgroundColor = appResources["CoreSemanticAccent300"] as Color
                };
                button.SetBinding(Button.CommandProperty, viewModelBinding(commandPath));
                button.SetBinding(Button.CommandParameterProperty, ".");
                layout.Children.Add(button);
                return button;
            }

            // No fixed text is passed; the label comes from the item's ButtonText. The button is
            // visible only for Pending items.
            var payButton = AddButton("PaySubscriptionCommand", null);
            payButton.SetBinding(Button.TextProperty, "ButtonText");
            payButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("SubState", converter: enumEquals, converterParameter: SubStateEnum.Pending));

            var cancelButton = AddButton("CancelCommand", AppResources.Cancel);
            // Hidden by default. The MultiTrigger shows it only when SubState is Active and
            // IsCanceling is false; if either condition stops holding, the setter is undone and
            // the button hides again.
            cancelButton.IsVisible = false;
            var canCancel = new MultiTrigger(typeof(Button));
            canCancel.Conditions.Add(new BindingCondition { Binding = new Binding("SubState", converter: enumEquals, converterParameter: SubStateEnum.Active), Value = true });
            canCancel.Conditions.Add(new BindingCondition { Binding = new Binding("IsCanceling"), Value = false });
            canCancel.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            cancelButton.Triggers.Add(canCancel);

            // Visible exactly while IsCanceling is true, the opposite of the cancel button's
            // IsCanceling condition, so the two never show together.
            AddButton("RestoreCommand", AppResources.Resubscribe).SetBinding(VisualElement.IsVisibleProperty, "IsCanceling");

            return card;
        }
    }
}
