// Stand-in for Essentials' AppInfo, DeviceInfo and Connectivity: a Windows desktop with Internet access.
namespace Microsoft.Maui.ApplicationModel
{
    public static class AppInfo
    {
        public static string VersionString => "1.0";
        public static string BuildString => "1";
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
        public override string ToString() => Name;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.WinUI;
        public static string VersionString => Environment.OSVersion.Version.ToString();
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
