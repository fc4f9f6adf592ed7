/*
 * Exposes the same scanning, connection, firmware and Bluetooth events as IBluetoothConnector. It
 * adds ExecuteRoutineAsync, which takes a device id and a LaunchRoutineRequest and reports success
 * as a bool, and a ProgressUpdated event carrying RoutineProgressInfo. Here GetInfo is a
 * synchronous void call rather than a Task, and the error event is named OnDeviceErrorOccurred.
 * Results again arrive through GetInfoDataReceived, so handlers should be attached before GetInfo
 * is called.
 */
using Plugin.BLE.Abstractions.Contracts;

using ObmeLia.Models;
using ObmeLia.Enums;
using RootAppNamespace;
using ObmeLia.API.Requests;

namespace ObmeLia.Interfaces
{
    public interface IDeviceManager
    {
        event Action<FirmwareUploadProgressInfo> FirmwareUploadProgressUpdated;
        event Action<FirmwareUploadProgressInfo> FirmwareFlex1UploadProgressUpdated;
        event Action<FirmwareUploadProgressInfo> FirmwareFlex2UploadProgressUpdated;
        event Action<bool> FirmwareUploadResult;
        event Action<bool> DeviceReconnecting;
        event Action<bool> DeviceReconnected;
        event Action<BluetoothState> BluetoothStateChanged;

        Task<List<DriveModel>> GetAvailableDevices();
        Task<bool> ConnectAsync(string deviceId, CancellationToken token);
        event Action<Exception> OnDeviceErrorOccurred;
        event Action<root> GetInfoDataReceived;
        event Action<string> DirectlyDataReceived;
        event Action<RoutineProgressInfo> ProgressUpdated;

        Task<bool> IsConnected();
        Task DisconnectAsync();
        Task<bool> ExecuteRoutineAsync(string deviceId, LaunchRoutineRequest req);
        void GetInfo();
        Task UploadFirmwareAsync(Bin bin, Modules module);
        Task<bool> SwitchToBootFW();
        Task<bool> SwitchToWorkFW();        
    }
}
