/*
 * A collection that carries a group key. Initial items go straight into the inner list, so
 * construction raises no change events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObmeLia.Models.Grouping;

/// <summary>
/// Коллекция <see cref="ObservableCollection{T}"/> с ключом группы.
/// </summary>
public class Grouping<K, T> : ObservableCollection<T>
{
    public Grouping(K key, IEnumerable<T> items)
    {
        Key = key;
        foreach (var item in items)
            this.Items.Add(item);
    }

    public K Key { get; private set; }

    public bool RemoveItem(T item)
    {
        // Returns false when the item is not present.
        return this.Remove(item);
    }
}
