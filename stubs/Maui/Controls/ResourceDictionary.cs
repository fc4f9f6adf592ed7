// Stand-in for Microsoft.Maui.Controls.ResourceDictionary: keyed values, looked up through the merged dictionaries.
namespace Microsoft.Maui.Controls;

using System.Collections;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Lookups check this dictionary's own entries, then the merged dictionaries from last added to
/// first. Keys, Count and enumeration cover only the own entries.
/// </summary>
public class ResourceDictionary : IDictionary<string, object>
{
    readonly Dictionary<string, object> _own = new();
    public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();

    public bool TryGetValue(string key, [MaybeNullWhen(false)] out object value)
    {
        if (_own.TryGetValue(key, out value)) return true;
        foreach (var d in MergedDictionaries.Reverse())
            if (d.TryGetValue(key, out value)) return true;
        return false;
    }

    public object this[string key]
    {
        get => TryGetValue(key, out var v) ? v : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
        set => _own[key] = value;
    }

    public void Add(string key, object value) => _own.Add(key, value);
    /// <summary>
    /// A second implicit style for a type overwrites the first here. MAUI adds it by full type name
    /// and throws on the duplicate key.
    /// </summary>
    public void Add(Style implicitStyle) => _own[implicitStyle.TargetType.FullName!] = implicitStyle;
    public bool ContainsKey(string key) => TryGetValue(key, out _);
    public bool Remove(string key) => _own.Remove(key);
    public void Clear() => _own.Clear();
    public ICollection<string> Keys => _own.Keys;
    public ICollection<object> Values => _own.Values;
    public int Count => _own.Count;
    public bool IsReadOnly => false;
    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _own.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
    bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_own).Contains(item);
    void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int index) => ((ICollection<KeyValuePair<string, object>>)_own).CopyTo(array, index);
    bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_own).Remove(item);
}
