/*
 * Contract with a single void method for opening Bluetooth settings.
 */
namespace ObmeLia.Interfaces
{
    public interface IBluetoothSettingsService
    {
        void OpenBluetoothSettings();
    }
}
