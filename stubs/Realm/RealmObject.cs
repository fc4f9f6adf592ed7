// Stand-in for Realm (Realms namespace): the base of the stored models. Getter-only list properties are
// given lists (Realm's weaver does that in the real package); the columns are the readable properties
// that are settable or lists, not [Ignored], named by [MapTo] or their own name.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Realms;

public abstract class RealmObject
{
    static readonly ConcurrentDictionary<Type, Column[]> Columns = new();

    internal Realm.Store? Owner;
    internal JsonObject? Raw; // a row of an older file, read through DynamicApi during a migration

    protected RealmObject()
    {
        for (var t = GetType(); t != typeof(RealmObject); t = t.BaseType!)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (ItemType(f.FieldType) is { } item && f.GetValue(this) == null)
                    f.SetValue(this, Activator.CreateInstance(typeof(List<>).MakeGenericType(item)));
    }

    public DynamicObjectApi DynamicApi => new(this);

    internal static Type? ItemType(Type t) =>
        t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IList<>) ? t.GetGenericArguments()[0] : null;

    internal static Column[] ColumnsOf(Type type) => Columns.GetOrAdd(type, t => t
        .GetProperties(BindingFlags.Public | BindingFlags.Instance)
        .Where(p => p.DeclaringType != typeof(RealmObject) && p.GetIndexParameters().Length == 0 && p.CanRead
                    && (p.CanWrite || ItemType(p.PropertyType) != null) && !p.IsDefined(typeof(IgnoredAttribute)))
        .Select(p => new Column(p, p.GetCustomAttribute<MapToAttribute>()?.Mapping ?? p.Name, p.IsDefined(typeof(PrimaryKeyAttribute))))
        .ToArray());

    internal static Column? KeyOf(Type type) => ColumnsOf(type).FirstOrDefault(c => c.IsKey);

    internal sealed record Column(PropertyInfo Info, string Name, bool IsKey)
    {
        public object? Get(RealmObject o) => Info.GetValue(o);
        public void Set(RealmObject o, object? value) => Info.SetValue(o, value);
        public Type? Item => ItemType(Info.PropertyType);
    }

    public readonly struct DynamicObjectApi(RealmObject obj)
    {
        public T Get<T>(string propertyName) => obj.Raw == null ? (T)Find(propertyName).Get(obj)!
            : obj.Raw.TryGetPropertyValue(propertyName, out var node) ? node.Deserialize<T>()!
            : throw new MissingMemberException(nameof(RealmObject), propertyName);

        public void Set(string propertyName, RealmValue value) => Find(propertyName).Set(obj, value.Value);

        Column Find(string name) => ColumnsOf(obj.GetType()).FirstOrDefault(c => c.Name == name)
            ?? ColumnsOf(obj.GetType()).FirstOrDefault(c => c.Info.Name == name)
            ?? throw new MissingMemberException(obj.GetType().Name, name);
    }
}

public readonly struct RealmValue
{
    internal object? Value { get; init; }

    public static implicit operator RealmValue(decimal? value) => new() { Value = value };
}
