using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObmeLia.Helpers
{
    /// <summary>
    ///     Adds methods to generics in order to simplify code readability
    /// </summary>
    public static class LinqExtensions
    {
        /// <summary>
        ///     Determines whether a sequence contains any elements.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items">The sequence to check.</param>
        /// <returns>true if the sequence is not null and contains any elements; otherwise, false.</returns>
        public static bool HasAny<T>(this IEnumerable<T> items)
        {
            if (items == null)
                return false;

            return items.Any();
        }

        /// <summary>
        ///     Converts an enumerable data store into an ObservableCollection.
        /// </summary>
        /// <typeparam name="T">The type of the elements in the data store.</typeparam>
        /// <param name="items">The data store to convert.</param>
        /// <returns>An ObservableCollection containing the elements of the data store.</returns>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }

        /// <summary>
        ///     Hinzufügen der Inhalte einer Collection einer anderen per <see cref="List{T}.AddRange" />
        /// </summary>
        public static ICollection<T> AddRange<T>(this ICollection<T> source, IEnumerable<T> addSource)
        {
            foreach (T t in addSource)
            {
                source.Add(t);
            }
            return source;
        }
    }
}
