using System.Globalization;

namespace ObmeLia.Converters;

/// <summary>True when there is a value.</summary>
public class ObjectToBooleanConverter : ValueConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value != null;
}
