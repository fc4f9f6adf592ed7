namespace ObmeLia.Helpers;

public static class VersionHelper
{
    /// <summary>
    /// True when <paramref name="appVersion"/> is at least <paramref name="minAppVersion"/>
    /// ("1.2" equals "1.2.0"); a version that cannot be read blocks nothing.
    /// </summary>
    public static bool IsAppVersionCompatible(string? minAppVersion, string? appVersion) =>
        !TryParse(minAppVersion, out var min) || !TryParse(appVersion, out var app) || app >= min;

    private static bool TryParse(string? text, out Version? version)
    {
        version = null;
        text = text?.Split('-', '+')[0].Trim();
        if (!Version.TryParse(text?.Contains('.') == true ? text : text + ".0", out var v)) return false;
        version = new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
        return true;
    }
}
