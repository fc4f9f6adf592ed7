using Microsoft.Maui.Controls.Shapes;
using ObmeLia.ApplicationResources;
using ObmeLia.MarkupExtensions;
using ObmeLia.ViewModels.Drives;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Drives;

public partial class DrivesPage : BaseContentPage
{
    public DrivesPage(DrivesViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override async void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);

        await ((DrivesViewModel) BindingContext).OnAppearingAsync();
    }

    protected override async void OnDisappearing()
    {
        base.OnDisappearing();

        await ((DrivesViewModel) BindingContext).OnDisappearingAsync();
    }

    private DataTemplate CreateDriveItemTemplate()
    {
        return new DataTemplate(() =>
        {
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
            contentViewCell.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("SurfaceSurfacemain"));
            contentViewCell.SetValue(Border.StrokeProperty, GetStaticResource("SeparatorColor"));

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
            connectButton.SetBinding(Button.CommandProperty, new Binding(
                "ConnectCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(DrivesViewModel))));
            connectButton.SetBinding(Button.CommandParameterProperty, new Binding("BindingContext", source: contentViewCell));
            content.Children.Add(connectButton);

            contentViewCell.Content = content;
            root.Children.Add(contentViewCell);

            return root;
        });
    }

    private object GetStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        return null;
    }
}
