/*
 * Uses the selected image only for true; null or any other value gets the plain radio button
 * image.
 */
using System.Globalization;

namespace ObmeLia.Converters;

/// <summary>The radio button's image for its IsSelected.</summary>
public class RadioButtonImageConverter : ValueConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => ImageSource.FromFile(value is true ? "radiobutton_selected.png" : "radiobutton.png");
}
