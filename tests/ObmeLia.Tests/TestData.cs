namespace ObmeLia.Tests;

/// <summary>
/// A fresh data folder for the app: its preferences, app-data and the store of StorageManager.
/// </summary>
public static class TestData
{
    public static string NewFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), "obmelia-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("OBMELIA_DATA_DIR", folder);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        return folder;
    }
}
