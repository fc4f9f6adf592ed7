using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using ObmeLia.ViewModels.Drives;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Drives;

public partial class SearchPartNumberPage : BaseContentPage
{

    public SearchPartNumberPage(SearchPartNumberViewModel viewModel) : base(viewModel)
    {
    }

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
        openRoutinesTap.SetBinding(TapGestureRecognizer.CommandProperty,
            new Binding("OpenRoutinesCommand", source: ViewModelSource()));
        openRoutinesTap.SetBinding(TapGestureRecognizer.CommandParameterProperty,
            new Binding("BindingContext", source: cell));
        cell.GestureRecognizers.Add(openRoutinesTap);

        var partNumberLayout = new HorizontalStackLayout();
        Grid.SetRow(partNumberLayout, 0);
        Grid.SetColumn(partNumberLayout, 0);

        partNumberLayout.Children.Add(CreatePartLabel("Prefix", "Label400Style", Colors.White, FontAttributes.None));
        partNumberLayout.Children.Add(CreatePartLabel("Highlight", "Label600Style", (Color)FindResource("TextAccent"), FontAttributes.Bold));
        partNumberLayout.Children.Add(CreatePartLabel("Suffix", "Label400Style", Colors.White, FontAttributes.None));
        cell.Children.Add(partNumberLayout);

        var manualLayout = new HorizontalStackLayout
        {
            Padding = new Thickness(15, 0)
        };
        Grid.SetRow(manualLayout, 0);
        Grid.SetRowSpan(manualLayout, 2);
        Grid.SetColumn(manualLayout, 1);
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
        label.SetBinding(IsVisibleProperty,
            new Binding(path, converter: (IValueConverter)FindResource("StringNotEmptyConverter")));
        label.SetBinding(Label.TextProperty, new Binding(path));
        return label;
    }

    private static RelativeBindingSource ViewModelSource() =>
        new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(SearchPartNumberViewModel));

    private static double OnIdiom(double phone, double other) =>
        DeviceInfo.Idiom == DeviceIdiom.Phone ? phone : other;

    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value) ? value : null;
    }
}
