// Stand-in for Realm (Realms namespace): a database file kept as JSON. Every instance opened on one path
// shares the same objects (Find and All return the stored instances); Write saves the file. Objects are
// kept per type; one with a primary key is found and updated by it, one without is appended.
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Realms.Exceptions;
using Realms.Schema;

namespace Realms;

public class RealmConfiguration(string? optionalPath = null)
{
    public delegate void MigrationCallbackDelegate(Migration migration, ulong oldSchemaVersion);

    public string DatabasePath { get; } = optionalPath
        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "default.realm");
    public ulong SchemaVersion { get; set; }
    public MigrationCallbackDelegate? MigrationCallback { get; set; }
}

public class Migration
{
    internal Migration(Realm oldRealm, Realm newRealm) => (OldRealm, NewRealm) = (oldRealm, newRealm);

    public Realm OldRealm { get; }
    public Realm NewRealm { get; }
}

public sealed class Realm : IDisposable
{
    static readonly Dictionary<string, Store> Stores = [];

    readonly Store _store;

    Realm(Store store) => _store = store;

    public DynamicRealmApi DynamicApi => new(this);

    public static Realm GetInstance(RealmConfiguration? config = null)
    {
        config ??= new RealmConfiguration();
        var path = Path.GetFullPath(config.DatabasePath);
        lock (Stores)
        {
            // A file removed or replaced since it was last read or written here is read again.
            if (!Stores.TryGetValue(path, out var store) || store.SavedAt != (File.Exists(path) ? File.GetLastWriteTimeUtc(path) : default))
                Stores[path] = store = Open(path, config);
            return new Realm(store);
        }
    }

    public IQueryable<T> All<T>() where T : RealmObject
    {
        // A snapshot of the table taken now, so objects added later are missing from it, unlike
        // Realm's live results.
        lock (_store) return _store.Table(typeof(T)).Cast<T>().ToList().AsQueryable();
    }

    public T? Find<T>(string? primaryKey) where T : RealmObject
    {
        lock (_store) return (T?)Find(typeof(T), primaryKey);
    }

    /// <summary>
    /// No write transaction is needed here, whereas Realm throws when Add is called outside Write.
    /// </summary>
    public T Add<T>(T obj, bool update = false) where T : RealmObject
    {
        lock (_store) return (T)Manage(obj, update, new(ReferenceEqualityComparer.Instance));
    }

    public void Remove(RealmObject obj)
    {
        lock (_store)
        {
            // An object not stored here is silently ignored, whereas Realm throws for an unmanaged
            // object.
            if (obj.Owner != _store) return;
            _store.Table(obj.GetType()).Remove(obj);
            obj.Owner = null;
            // Links to the removed object are cleared, as the database does.
            foreach (var o in _store.Tables.Values.SelectMany(l => l))
                foreach (var c in RealmObject.ColumnsOf(o.GetType()))
                    if (c.Get(o) is IList list) { while (list.Contains(obj)) list.Remove(obj); }
                    else if (c.Get(o) == obj) c.Set(o, null);
        }
    }

    public void RemoveRange<T>(IQueryable<T> range) where T : RealmObject
    {
        foreach (var o in range.ToList()) Remove(o);
    }

    /// <summary>
    /// Unlike a Realm transaction, nothing is rolled back if the action throws: its changes stay in
    /// the shared objects, though the file is not saved.
    /// </summary>
    public void Write(Action action)
    {
        lock (_store)
        {
            action();
            // Objects linked from stored ones during the write are stored with them.
            var seen = new Dictionary<RealmObject, RealmObject>(ReferenceEqualityComparer.Instance);
            foreach (var o in _store.Tables.Values.SelectMany(l => l).ToList()) Copy(o, o, true, seen);
            Save();
        }
    }

    /// <summary>
    /// Does nothing, so the instance stays usable afterwards; a disposed Realm throws on use.
    /// </summary>
    public void Dispose() { }

    /// <summary>
    /// A null key, or a class without a primary key, gives null here; Realm throws for a class with
    /// no primary key and can find an object whose nullable key is null.
    /// </summary>
    RealmObject? Find(Type type, object? key) =>
        key == null || RealmObject.KeyOf(type) is not { } pk ? null : _store.Table(type).FirstOrDefault(o => Equals(pk.Get(o), key));

    RealmObject Manage(RealmObject obj, bool update, Dictionary<RealmObject, RealmObject> seen)
    {
        if (obj.Owner == _store) return obj;
        if (seen.TryGetValue(obj, out var done)) return done;
        var type = obj.GetType();
        var key = RealmObject.KeyOf(type)?.Get(obj);
        var target = Find(type, key);
        if (target != null && !update)
            throw new RealmDuplicatePrimaryKeyValueException($"Attempting to create an object of type '{type.Name}' with an existing primary key value '{key}'.");
        if (target == null)
        {
            target = obj;
            obj.Owner = _store;
            _store.Table(type).Add(obj);
        }
        seen[obj] = target;
        Copy(obj, target, update, seen);
        return target;
    }

    void Copy(RealmObject from, RealmObject to, bool update, Dictionary<RealmObject, RealmObject> seen)
    {
        foreach (var c in RealmObject.ColumnsOf(from.GetType()))
        {
            var value = c.Get(from);
            if (value is IList list)
            {
                var items = list.Cast<object?>().Select(i => i is RealmObject r ? Manage(r, update, seen) : i).ToList();
                var dest = (IList)c.Get(to)!;
                dest.Clear();
                foreach (var i in items) dest.Add(i);
            }
            else if (c.Info.CanWrite)
                c.Set(to, value is RealmObject r ? Manage(r, update, seen) : value);
        }
    }

    static Store Open(string path, RealmConfiguration config)
    {
        var store = new Store(path, config.SchemaVersion);
        if (!File.Exists(path)) return store;
        var root = JsonNode.Parse(File.ReadAllText(path))!.AsObject();
        var tables = root["tables"]!.AsObject();
        store.SavedAt = File.GetLastWriteTimeUtc(path);
        Load(store, tables);
        var version = root["schemaVersion"]!.GetValue<ulong>();
        // A file whose schema version is higher than the configured one is opened as it is,
        // whereas Realm refuses to open it.
        if (version < config.SchemaVersion)
        {
            var realm = new Realm(store);
            realm.Write(() => config.MigrationCallback?.Invoke(new Migration(new Realm(new Store(path, version) { Raw = tables }), realm), version));
        }
        return store;
    }

    // Tables are named by class; a link is the index of the linked object in its class's table.
    static void Load(Store store, JsonObject tables)
    {
        var types = RealmSchema.DefaultTypes
            .Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(TypesOf))
            .Where(t => t.IsSubclassOf(typeof(RealmObject)) && !t.IsAbstract)
            .DistinctBy(t => t.Name).ToDictionary(t => t.Name);
        var rows = new List<(RealmObject, JsonObject)>();
        foreach (var (name, table) in tables)
            if (types.TryGetValue(name, out var type))
                foreach (var row in table!.AsArray())
                {
                    var o = (RealmObject)Activator.CreateInstance(type)!;
                    o.Owner = store;
                    store.Table(type).Add(o);
                    rows.Add((o, row!.AsObject()));
                }

        RealmObject? Link(Type type, JsonNode? index) =>
            index == null ? null : store.Table(type).ElementAtOrDefault(index.GetValue<int>());

        foreach (var (o, row) in rows)
            foreach (var c in RealmObject.ColumnsOf(o.GetType()))
            {
                if (!row.TryGetPropertyValue(c.Name, out var node)) continue;
                if (c.Item is { } item)
                {
                    var list = (IList)c.Get(o)!;
                    list.Clear();
                    foreach (var i in node!.AsArray())
                        list.Add(item.IsSubclassOf(typeof(RealmObject)) ? Link(item, i) : i?.Deserialize(item));
                }
                else if (c.Info.CanWrite)
                    c.Set(o, c.Info.PropertyType.IsSubclassOf(typeof(RealmObject)) ? Link(c.Info.PropertyType, node) : node?.Deserialize(c.Info.PropertyType));
            }
    }

    static IEnumerable<Type> TypesOf(Assembly assembly)
    {
        try { return assembly.GetTypes(); }
        catch (ReflectionTypeLoadException e) { return e.Types.OfType<Type>(); }
    }

    void Save()
    {
        var index = new Dictionary<RealmObject, int>(ReferenceEqualityComparer.Instance);
        foreach (var table in _store.Tables.Values)
            for (var i = 0; i < table.Count; i++) index[table[i]] = i;

        JsonNode? Node(object? value) => value switch
        {
            null => null,
            RealmObject r => index.TryGetValue(r, out var i) ? i : null,
            IList list => new JsonArray(list.Cast<object?>().Select(Node).ToArray()),
            _ => JsonSerializer.SerializeToNode(value, value.GetType()),
        };

        var tables = new JsonObject();
        foreach (var (type, table) in _store.Tables)
            tables[type.Name] = new JsonArray(table.Select(o => (JsonNode?)new JsonObject(
                RealmObject.ColumnsOf(type).Select(c => KeyValuePair.Create(c.Name, Node(c.Get(o)))))).ToArray());
        var root = new JsonObject { ["schemaVersion"] = _store.Version, ["tables"] = tables };
        Directory.CreateDirectory(Path.GetDirectoryName(_store.Path)!);
        File.WriteAllText(_store.Path, root.ToJsonString());
        _store.SavedAt = File.GetLastWriteTimeUtc(_store.Path);
    }

    internal sealed class Store(string path, ulong version)
    {
        public readonly string Path = path;
        public readonly ulong Version = version;
        public readonly Dictionary<Type, List<RealmObject>> Tables = [];
        public JsonObject? Raw; // set only for the old file of a migration
        public DateTime SavedAt;

        public List<RealmObject> Table(Type type) => Tables.TryGetValue(type, out var t) ? t : Tables[type] = [];
    }

    public readonly struct DynamicRealmApi(Realm realm)
    {
        public IQueryable<RealmObject> All(string className)
        {
            var store = realm._store;
            if (store.Raw != null)
                return (store.Raw[className]?.AsArray() ?? []).Select(r => (RealmObject)new DynamicObject { Raw = r!.AsObject() }).AsQueryable();
            lock (store) return store.Tables.FirstOrDefault(t => t.Key.Name == className).Value?.ToList().AsQueryable() ?? Enumerable.Empty<RealmObject>().AsQueryable();
        }
    }

    sealed class DynamicObject : RealmObject;
}
