using System.Globalization;

namespace ObmeLia.Converters;

/// <summary>True when the value (an enum, or an int such as ServerOrder.Status) equals the enum parameter.</summary>
public class EnumEqualsConverter : ValueConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value != null && parameter != null
           && (value.ToString() == parameter.ToString() || value is int i && parameter is Enum e && i == System.Convert.ToInt32(e));
}
