namespace ObmeLia;

public static class VersionConverter
{
    /// <summary>The adapter's firmware version (major &lt;&lt; 16 | minor &lt;&lt; 8 | patch) as "major.minor.patch".</summary>
    public static string ConvertToVersionString(uint version) =>
        $"{version >> 16}.{(version >> 8) & 0xFF}.{version & 0xFF}";
}
