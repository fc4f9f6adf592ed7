/*
 * Five device-list screen states numbered 1 to 5; zero is unnamed.
 */
namespace ObmeLia.Enums
{
    public enum MyDeviceState
    {
        NoDevices = 1,
        DevicesList = 2,
        BluetoothDisabled = 3,
        Searching = 4,
        ConnectionView = 5,
    }
}
