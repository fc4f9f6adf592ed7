/*
 * Formats any value with the binding's culture; null becomes an empty string.
 */
using System.Globalization;

namespace ObmeLia.Converters;

public class IntToStringConverter : ValueConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => System.Convert.ToString(value, culture);
}
