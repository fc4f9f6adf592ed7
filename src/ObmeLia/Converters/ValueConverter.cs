/*
 * Subclasses implement only Convert; ConvertBack throws NotSupportedException unless overridden,
 * so writing back through a two-way binding throws.
 */
using System.Globalization;

namespace ObmeLia.Converters;

/// <summary>Base of the app's one-way converters.</summary>
public abstract class ValueConverter : IValueConverter
{
    public abstract object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture);
    public virtual object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
