using Microsoft.Maui.Controls.Shapes;
using ObmeLia.Controls;
using ObmeLia.Helpers;
using ObmeLia.ViewModels.Drives;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Drives;

/// <summary>
/// Represents a page that lists drive brands as cards showing each brand's icon, name and
/// model count. Tapping a card opens that brand's details.
/// </summary>
public partial class DriveInformationPage : BaseContentPage
{
	public DriveInformationPage()
	{
		InitializeComponent();
	}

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

			contentViewCell.SetBinding(CommandExtension.CommandProperty,
				new Binding("OpenBrandDetailsCommand",
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(DriveInformationViewModel))));
			contentViewCell.SetBinding(CommandExtension.CommandParameterProperty,
				new Binding("BindingContext", source: contentViewCell));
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
}
