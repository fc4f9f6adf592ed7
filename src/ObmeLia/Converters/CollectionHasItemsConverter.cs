/*
 * Fetches at most the first element. Null and values that are not enumerable give false, while a
 * non-empty string, being enumerable, gives true.
 */
using System.Collections;
using System.Globalization;

namespace ObmeLia.Converters;

/// <summary>True when the collection has items.</summary>
public class CollectionHasItemsConverter : ValueConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is IEnumerable items && items.GetEnumerator().MoveNext();
}
