/*
 * Negates a bool; null and any non-bool value convert to true.
 */
using System.Globalization;

namespace ObmeLia.Converters;

public class BoolInverseConverter : ValueConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;
}
