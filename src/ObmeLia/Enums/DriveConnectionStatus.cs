/*
 * Two connection states; Stable is zero, so it is the default value.
 */
namespace ObmeLia.Enums
{
    public enum DriveConnectionStatus
    {
        Stable,
        Disconnected,
    }
}
