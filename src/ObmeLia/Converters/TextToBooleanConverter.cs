using System.Globalization;

namespace ObmeLia.Converters;

/// <summary>True when the text is not empty.</summary>
public class TextToBooleanConverter : ValueConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => !string.IsNullOrEmpty(value as string);
}
