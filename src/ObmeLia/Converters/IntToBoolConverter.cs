using System.Globalization;

namespace ObmeLia.Converters;

/// <summary>True for a number above zero (a routine's price).</summary>
public class IntToBoolConverter : ValueConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is int i && i > 0;
}
