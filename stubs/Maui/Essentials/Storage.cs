// Stand-in for Microsoft.Maui.Storage (Essentials): Preferences and FileSystem, kept in files under the
// folder that the OBMELIA_DATA_DIR setting (environment variable) names.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Microsoft.Maui.Storage;

public static class FileSystem
{
    static string Folder(string sub)
    {
        var root = Environment.GetEnvironmentVariable("OBMELIA_DATA_DIR");
        if (string.IsNullOrEmpty(root))
            root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ObmeLia");
        var path = Path.Combine(root, sub);
        Directory.CreateDirectory(path);
        return path;
    }

    public static string AppDataDirectory => Folder("data");
    public static string CacheDirectory => Folder("cache");
}

public interface IPreferences
{
    T Get<T>(string key, T defaultValue);
    void Set<T>(string key, T value);
}

public static class Preferences
{
    static readonly object Gate = new();

    public static IPreferences Default { get; } = new FilePreferences();

    static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

    static JsonObject Load() =>
        File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject ?? new() : new();

    public static T Get<T>(string key, T defaultValue)
    {
        lock (Gate)
        {
            var node = Load()[key];
            return node == null ? defaultValue : node.Deserialize<T>()!;
        }
    }

    public static void Set<T>(string key, T value)
    {
        lock (Gate)
        {
            var all = Load();
            if (value == null) all.Remove(key);
            else all[key] = JsonSerializer.SerializeToNode(value);
            File.WriteAllText(FilePath, all.ToJsonString());
        }
    }

    sealed class FilePreferences : IPreferences
    {
        public T Get<T>(string key, T defaultValue) => Preferences.Get(key, defaultValue);
        public void Set<T>(string key, T value) => Preferences.Set(key, value);
    }
}
