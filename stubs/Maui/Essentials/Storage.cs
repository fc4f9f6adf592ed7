// Stand-in for Microsoft.Maui.Storage (Essentials): Preferences, SecureStorage and FileSystem, kept in files
// under the folder that the OBMELIA_DATA_DIR setting (environment variable) names.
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

    static JsonObject Load(string path) =>
        File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? new() : new();

    public static T Get<T>(string key, T defaultValue) => Get("preferences.json", key, defaultValue);

    public static void Set<T>(string key, T value) => Set("preferences.json", key, value);

    /// <summary>
    /// Any JSON-serializable type is accepted here; MAUI's Preferences takes only a fixed set of
    /// simple types and throws NotSupportedException for others.
    /// </summary>
    internal static T Get<T>(string file, string key, T defaultValue)
    {
        lock (Gate)
        {
            var node = Load(Path.Combine(FileSystem.AppDataDirectory, file))[key];
            return node == null ? defaultValue : node.Deserialize<T>()!;
        }
    }

    internal static void Set<T>(string file, string key, T value)
    {
        lock (Gate)
        {
            var path = Path.Combine(FileSystem.AppDataDirectory, file);
            var all = Load(path);
            if (value == null) all.Remove(key);
            else all[key] = JsonSerializer.SerializeToNode(value);
            File.WriteAllText(path, all.ToJsonString());
        }
    }

    sealed class FilePreferences : IPreferences
    {
        public T Get<T>(string key, T defaultValue) => Preferences.Get(key, defaultValue);
        public void Set<T>(string key, T value) => Preferences.Set(key, value);
    }
}

public interface ISecureStorage
{
    Task<string?> GetAsync(string key);
    Task SetAsync(string key, string value);
}

/// <summary>The platform's protected store (keystore, keychain), kept here in a file of its own beside the
/// preferences, without encryption.</summary>
public static class SecureStorage
{
    public static ISecureStorage Default { get; } = new FileSecureStorage();

    sealed class FileSecureStorage : ISecureStorage
    {
        public Task<string?> GetAsync(string key) => Task.FromResult(Preferences.Get<string?>("secure-storage.json", key, null));

        /// <summary>
        /// A null value removes the key here, where MAUI's SecureStorage throws
        /// ArgumentNullException.
        /// </summary>
        public Task SetAsync(string key, string value)
        {
            Preferences.Set("secure-storage.json", key, value);
            return Task.CompletedTask;
        }
    }
}
