/*
 * Null gives an empty string. Any other value is read as seconds, shifted to the device's local
 * zone and formatted with Format, which is short date unless set.
 */
using System.Globalization;

namespace ObmeLia.Converters;

/// <summary>Unix seconds → the date in <see cref="Format"/>.</summary>
public class TimestampToDateConverter : ValueConverter
{
    public string Format { get; set; } = "d";

    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value == null ? string.Empty : DateTimeOffset.FromUnixTimeSeconds(System.Convert.ToInt64(value)).LocalDateTime.ToString(Format, culture);
}
