// Stand-in for Essentials' AppInfo, DeviceInfo, DeviceDisplay and Connectivity: a Windows desktop in landscape,
// with Internet access.
namespace Microsoft.Maui.ApplicationModel
{
    public static class AppInfo
    {
        /// <summary>
        /// Fixed here; MAUI reads the version and build number of the installed app.
        /// </summary>
        public static string VersionString => "1.0";
        public static string BuildString => "1";
        public static IAppInfo Current { get; } = new Info();

        sealed class Info : IAppInfo
        {
            public string VersionString => AppInfo.VersionString;
            public Version Version => new(AppInfo.VersionString + "." + AppInfo.BuildString);
        }
    }

    public interface IAppInfo
    {
        string VersionString { get; }
        Version Version { get; }
    }
}

namespace Microsoft.Maui.Devices
{
    public readonly record struct DevicePlatform(string Name)
    {
        public static DevicePlatform Android { get; } = new("Android");
        public static DevicePlatform iOS { get; } = new("iOS");
        public static DevicePlatform MacCatalyst { get; } = new("MacCatalyst");
        public static DevicePlatform WinUI { get; } = new("WinUI");
        public static DevicePlatform macOS { get; } = new("macOS");
        public override string ToString() => Name;
    }

    public readonly record struct DeviceIdiom(string Name)
    {
        public static DeviceIdiom Phone { get; } = new("Phone");
        public static DeviceIdiom Tablet { get; } = new("Tablet");
        public static DeviceIdiom Desktop { get; } = new("Desktop");
        public override string ToString() => Name;
    }

    public interface IDeviceInfo
    {
        DeviceIdiom Idiom { get; }
    }

    public static class DeviceInfo
    {
        public static IDeviceInfo Current { get; } = new Desktop();
        /// <summary>
        /// Always WinUI here; MAUI reports the platform the app actually runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.WinUI;
        public static DeviceIdiom Idiom => Current.Idiom;
        public static Version Version => Environment.OSVersion.Version;
        public static string VersionString => Version.ToString();

        sealed class Desktop : IDeviceInfo
        {
            public DeviceIdiom Idiom => DeviceIdiom.Desktop;
        }
    }

    public enum DisplayOrientation { Unknown, Portrait, Landscape }

    public record DisplayInfo(DisplayOrientation Orientation);

    public interface IDeviceDisplay
    {
        DisplayInfo MainDisplayInfo { get; }
    }

    public static class DeviceDisplay
    {
        public static IDeviceDisplay Current { get; } = new Screen();

        sealed class Screen : IDeviceDisplay
        {
            /// <summary>
            /// Always Landscape here; MAUI reads the actual display, whose orientation can change.
            /// </summary>
            public DisplayInfo MainDisplayInfo { get; } = new(DisplayOrientation.Landscape);
        }
    }
}

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public class ConnectivityChangedEventArgs(NetworkAccess access) : EventArgs
    {
        public NetworkAccess NetworkAccess { get; } = access;
    }

    public static class Connectivity
    {
        static NetworkAccess _access = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess
        {
            get => _access;
            // MAUI's NetworkAccess has no setter and raises the event on system changes, not on
            // caller writes.
            set
            {
                if (_access == value) return;
                _access = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
            }
        }

        public static event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;
    }
}
