/*
 * Describes the Bluetooth LE link to a drive device: scanning for devices, connecting with
 * cancellation, checking and closing the connection, sending routine payloads, switching between
 * boot and work firmware, and uploading a Bin per module. GetInfoDevice, SendRoutinePayload and
 * UploadFirmwareAsync return no data. Subscribers must attach to the events to see device info
 * (root), raw strings, upload progress for the main and two flex channels, upload results,
 * reconnect state, adapter state and errors.
 */
using Plugin.BLE.Abstractions.Contracts;

using ObmeLia.Enums;
using ObmeLia.Models;

using RootAppNamespace;

namespace ObmeLia.Interfaces
{
    public interface IBluetoothConnector
    {
        event Action<FirmwareUploadProgressInfo> FirmwareUploadProgressUpdated;
        event Action<FirmwareUploadProgressInfo> FirmwareFlex1UploadProgressUpdated;
        event Action<FirmwareUploadProgressInfo> FirmwareFlex2UploadProgressUpdated;

        event Action<bool> DeviceReconnecting;
        event Action<bool> DeviceReconnected;

        event Action<bool> FirmwareUploadResult;
        event Action<BluetoothState> BluetoothStateChanged;
        event Action<Exception> OnErrorOccurred;
        event Action<string> DirectlyDataReceived;

        event Action<root> GetInfoDataReceived;

        Task<List<DriveModel>> GetAvailableDevices();
        Task<bool> ConnectAsync(string deviceId, CancellationToken token);
        Task<bool> IsConnected();
        Task DisconnectAsync();
        Task GetInfoDevice();
        void SendRoutinePayload(string routineRootPayload);
        Task UploadFirmwareAsync(Bin bin, Modules module);
        Task<bool> SwitchToBootFW();
        Task<bool> SwitchToWorkFW();
    }
}
