using ObmeLia.Models.Shop;
using ObmeLia.ViewModels.Shop;
using ObmeLia.Views.Base;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using System;

namespace ObmeLia.Views.Shop;

public partial class ShopPage : BaseContentPage
{
    private DataTemplate CreatePlanItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var root = new Grid
            {
                Padding = new Thickness(0, 5),
                HorizontalOptions = LayoutOptions.Fill
            };

            var hiddenWithoutPrice = new MultiTrigger(typeof(Grid));
            hiddenWithoutPrice.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Price", converter: FindResource("TextToBooleanConverter") as IValueConverter),
                Value = false
            });
            hiddenWithoutPrice.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            root.Triggers.Add(hiddenWithoutPrice);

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
                WidthRequest = OnIdiom(130, 130)
            };

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ChoosePlanCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ShopViewModel))));
            var commandParameter = new MultiBinding
            {
                Converter = FindResource("PlanWithSubscriptionConverter") as IMultiValueConverter
            };
            commandParameter.Bindings.Add(new Binding("BindingContext", source: FindByName("MainFlex")));
            commandParameter.Bindings.Add(new Binding("BindingContext", source: card));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, commandParameter);
            card.GestureRecognizers.Add(tap);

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

    private static double OnIdiom(double phone, double other)
    {
        return DeviceInfo.Idiom == DeviceIdiom.Phone ? phone : other;
    }

    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }
}
