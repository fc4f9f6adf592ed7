/*
 * Maps true to ColorTrue and anything else, null included, to ColorFalse; the defaults are white
 * and transparent.
 */
using System.Globalization;

namespace ObmeLia.Converters;

public class BoolToColorConverter : ValueConverter
{
    public Color ColorTrue { get; set; } = Colors.White;
    public Color ColorFalse { get; set; } = Colors.Transparent;

    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is true ? ColorTrue : ColorFalse;
}
