/*
 * Connects to Bluetooth LE devices whose advertised name starts with "QDA", sends them encoded
 * protobuf commands and turns their notifications back into decoded messages. Outgoing commands
 * are serialized, encoded and written in 150-byte pieces. Incoming notification chunks pile up in
 * a buffer until a frame delimited by 0xC0 bytes is complete; it is then decoded, CRC-checked and
 * routed by `_currentOperation` to one handler. Handlers either raise public events or complete
 * the TaskCompletionSource that a waiting command holds. Because a response is routed by the
 * operation in force when it arrives, every command sets `_currentOperation` and creates its
 * completion source before it sends. The firmware flow chains these steps: IV, main-firmware
 * chunks, a switch to work firmware, then FlexRay start, feed and status polling per channel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BootFwNamespace;
using Google.Protobuf;
using MainFwNamespace;
using Microsoft.Maui.Devices;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using ObmeLia.API.Exceptions;
using ObmeLia.ApplicationResources;
using ObmeLia.Constants;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using RootAppNamespace;
using System.Threading;
using System.Threading.Tasks;
using LogLevel = ObmeLia.Enums.LogLevel;

namespace ObmeLia.Services;

public class BluetoothConnector : IBluetoothConnector
{
    #region Events & Properties

    /// <summary>
    /// Notification callback for the notify characteristic. SendDataToDevice subscribes it after
    /// first removing any earlier subscription, so each chunk arrives here once. Exceptions are
    /// logged here instead of being thrown back into the BLE plugin's event dispatch.
    /// </summary>
    private void OnCharacteristicValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
    {
        _logManager.LogVerbose($" OnCharacteristicValueUpdated ------------ {e.Characteristic.Value}");
        try {  AccumulateReceivedData(e.Characteristic.Value); }
        catch (Exception ex) { _logManager.LogError("ValueUpdated error", ex); } 
    }

    public event Action<BluetoothState> BluetoothStateChanged;
    /// <summary>
    /// Carries the hex string of the whole decoded frame for GetInfo responses, and a base64
    /// payload with the trailing two bytes removed for routine responses.
    /// </summary>
    public event Action<string> DirectlyDataReceived;
    public event Action<string> SendIVDataReceived;
    public event Action<root> GetInfoDataReceived;
    public event Action<Exception> OnErrorOccurred;
    public event Action<FirmwareUploadProgressInfo> FirmwareUploadProgressUpdated;
    public event Action<FirmwareUploadProgressInfo> FirmwareFlex1UploadProgressUpdated;
    public event Action<FirmwareUploadProgressInfo> FirmwareFlex2UploadProgressUpdated;
    /// <summary>
    /// Can be raised with false more than once for one failed upload: by response handlers, by
    /// SendDataToDevice's catch and again by UploadFirmwareAsync's catch.
    /// </summary>
    public event Action<bool> FirmwareUploadResult;
    /// <summary>
    /// Raised with the matching DeviceReconnected around the pause and reconnect that follow a
    /// switch between boot and work firmware.
    /// </summary>
    public event Action<bool> DeviceReconnecting;
    public event Action<bool> DeviceReconnected;

    #endregion

    #region Fields & Constructor

    private readonly ILogManager    _logManager;
    private readonly ISettingsService _settingsService;

    private readonly IAdapter _adapter;
    private readonly IBluetoothLE _ble;
    /// <summary>
    /// Set by ConnectAsync before the connect attempt and cleared by DisconnectAsync;
    /// SendDataToDevice reconnects when it is null or not connected.
    /// </summary>
    private IDevice _connectedDevice;
    /// <summary>
    /// Both characteristics are resolved again on every SendDataToDevice call, not only once per
    /// connection.
    /// </summary>
    private ICharacteristic _characteristicWrite;
    private ICharacteristic _characteristicNotify;

    /// <summary>
    /// Selects the response handler in RouteDecodedData. It must be set before the command is
    /// written, because the reply can arrive while the write loop is still running.
    /// </summary>
    private OperationType _currentOperation = OperationType.None;
    private OperationType _previousOperation = OperationType.None;

    /// <summary>
    /// Replaced on every send and completed in AccumulateReceivedData whenever a full frame
    /// arrives, whether or not it decodes.
    /// </summary>
    private TaskCompletionSource<bool> _responseReceived;
    /// <summary>
    /// Completed by the firmware and FlexRay upload handlers and awaited by
    /// WaitForDeviceStatusAsync. TrySetResult is used throughout, so only the first result for a
    /// given instance counts.
    /// </summary>
    private TaskCompletionSource<bool> _statusReceived;
    /// <summary>
    /// Completed by ProcessCheckBootInfo, or with false by ProcessSwitchToBootFW when the switch is
    /// refused or throws.
    /// </summary>
    private TaskCompletionSource<bool> _bootInfoSwitched;
    private TaskCompletionSource<bool> _workInfoSwitched;
    /// <summary>
    /// Completed by CheckFlexFirmwareAnswer. UploadFlexrayChannelAsync creates a fresh instance for
    /// each status poll.
    /// </summary>
    private TaskCompletionSource<bool> _flexModuleUpdated;

    /// <summary>
    /// Guards `_receivedDataBuffer` and `_packetCounter`, which notification callbacks can reach
    /// concurrently. Decoding and routing also run while it is held.
    /// </summary>
    private readonly object _bufferLock = new();

    /// <summary>
    /// Written into each chunk's `root.Sequence`. It is reset to 1 at the start of each module and
    /// advanced only after the device accepts a chunk.
    /// </summary>
    private int _currentSequence = 0;
    private int _lastDroppedSequence;

    private readonly IProtocolHandler _protocolHandler;
    private readonly IDataSerializer  _dataSerializer;

    /// <summary>
    /// 10240 bytes. If the next chunk would push the buffer past this, the buffered bytes are
    /// discarded first and the chunk starts a new buffer.
    /// </summary>
    private const int MaxBufferSize = 10 * 1024;

    private MemoryStream _receivedDataBuffer = new();
    private int _packetCounter = 1;

    /// <summary>
    /// Size of one BLE write. A 400-byte frame goes out as 150, 150 and 100 bytes.
    /// </summary>
    private readonly int _maxPacketSize = 150;
    /// <summary>
    /// Pause taken before every write, the first one included: 30 ms on iOS and 40 ms elsewhere.
    /// </summary>
    private readonly int _delay = DeviceInfo.Platform == DevicePlatform.iOS ? 30 : 40;

    /// <summary>
    /// Throws ArgumentNullException for a missing dependency. Uses the plugin's shared Bluetooth LE
    /// instance and creates its own protocol handler and serializer.
    /// </summary>
    public BluetoothConnector(
       ISettingsService settingsService,
       ILogManager logManager)
    {
        _settingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
        _logManager = logManager ?? throw new ArgumentNullException(nameof(logManager));
        _ble = CrossBluetoothLE.Current;
        _adapter = CrossBluetoothLE.Current.Adapter;

        _protocolHandler = new ProtocolHandler();
        _dataSerializer = new DataSerializer();

        // This subscription is never removed. Exceptions thrown by subscribers are logged so the
        // plugin's event is not disturbed.
        _ble.StateChanged += (s, e) =>
        {
            _logManager.LogMinimal($"Bluetooth state: {e.NewState}");
            try { BluetoothStateChanged?.Invoke(e.NewState); } catch (Exception ex) { _logManager.LogError("BluetoothStateChanged handler error", ex); }
        };
    }

    #endregion

    #region Connection Management

    /// <summary>
    /// Returns an empty list at once when the adapter is not On. Otherwise it scans for a fixed 5
    /// seconds. If scanning fails, it logs, raises OnErrorOccurred and returns whatever was
    /// collected before the failure.
    /// </summary>
    public async Task<List<DriveModel>> GetAvailableDevices()
    {
        var devices = new List<DriveModel>();
        if (_ble.State != BluetoothState.On)
        {
            _logManager.LogMinimal("Bluetooth is off");
            return devices;
        }

        // Runs on the plugin's discovery callback. Unnamed devices and names without the "QDA"
        // prefix are skipped. A device reported more than once is added once per report, since the
        // list is not checked for an existing Id.
        EventHandler<DeviceEventArgs> onDeviceDiscovered = (s, args) =>
        {
            try
            {
                if (string.IsNullOrWhiteSpace(args.Device.Name)) return;
                if (!args.Device.Name.StartsWith("QDA")) return;
                devices.Add(new DriveModel { NativeDevice = args.Device, Id = args.Device.Id.ToString() });
            }
            catch (Exception e) { _logManager.LogError("DeviceDiscovered handler error", e); }
        };

        try
        {
            _adapter.DeviceDiscovered += onDeviceDiscovered;

            await _adapter.StartScanningForDevicesAsync();
            await Task.Delay(5000);
            await _adapter.StopScanningForDevicesAsync();
        }
        catch (Exception ex)
        {
            _logManager.LogError("Scanning failed", ex);
            OnErrorOccurred?.Invoke(ex);
        }
        finally
        {
            // Detaching in finally keeps later discovery events, from this or any other scan, from
            // adding to a list that has already been returned.
            _adapter.DeviceDiscovered -= onDeviceDiscovered;
        }

        return devices;
    }

    /// <summary>
    /// Looks the id up only in the adapter's DiscoveredDevices, so a scan must already have seen
    /// the device. It returns false for a blank id, an unknown device, cancellation or a connection
    /// error. It throws TimeoutException when the connect does not finish within ConnectionTimeout
    /// seconds.
    /// </summary>
    public async Task<bool> ConnectAsync(string deviceId, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(deviceId))
        {
            var ex = new ArgumentException("deviceId is null or empty");
            _logManager.LogError("ConnectAsync: invalid deviceId", ex);
            OnErrorOccurred?.Invoke(ex);
            return false;
        }

        try
        {
            var device = _adapter.DiscoveredDevices.FirstOrDefault(d => d.Id.ToString() == deviceId);
            if (device == null) 
            { 
                var msg = $"Device {deviceId} not found";
                _logManager.LogMinimal(msg);
                OnErrorOccurred?.Invoke(new Exception(msg));
                return false; 
            }

            _connectedDevice = device;

            // The connect is raced against a plain timer. When the timer wins, nothing here
            // cancels the connect task.
            var connectTask = _adapter.ConnectToDeviceAsync(_connectedDevice, ConnectParameters.None, cancellationToken);
            var timeoutTask = Task.Delay(TimeSpan.FromSeconds(Constants.Constants.ConnectionTimeout));
            var completed = await Task.WhenAny(connectTask, timeoutTask);

            if (completed == timeoutTask)
            {
                var tex = new TimeoutException(AppResources.ConnectionTimeoutFailed);
                _logManager.LogError("Connection timeout: " + deviceId, tex);
                OnErrorOccurred?.Invoke(tex);
                throw tex;
            }

            // Awaiting the completed task makes its exception, if any, surface here and reach the
            // catch blocks below.
            await connectTask;
            // Stored so SendDataToDevice can reconnect later without the caller passing the id
            // again.
            _settingsService.CurrentBluetoothDeviceId = deviceId;
            _logManager.LogMinimal("Connected to " + device.Name);
            return true;
        }
        catch (OperationCanceledException)
        {
            _logManager.LogSummary("Connection canceled");
            return false;
        }
        catch (DeviceConnectionException dex)
        {
            _logManager.LogError("Connection failed", dex);
            OnErrorOccurred?.Invoke(dex);
            return false;
        }
        catch (Exception ex) when (ex is not TimeoutException)
        {
            _logManager.LogError("Connect error: " + ex.Message, ex);
            OnErrorOccurred?.Invoke(ex);
            return false;
        }
    }

    /// <summary>
    /// True only when a device is held and the plugin reports it Connected. A device that is
    /// connecting or was lost reads as false.
    /// </summary>
    public async Task<bool> IsConnected()
    {
        try
        {
            return _connectedDevice != null && _connectedDevice.State == DeviceState.Connected;
        }
        catch (Exception ex)
        {
            _logManager.LogError("IsConnected check failed", ex);
            return false;
        }
    }

    /// <summary>
    /// The adapter is called only when the device is not already disconnected. The finally block
    /// always clears the device and stops notifications, even when the disconnect throws.
    /// </summary>
    public async Task DisconnectAsync()
    {
        try
        {
            if (_connectedDevice != null && _connectedDevice.State != DeviceState.Disconnected)
            {
                await _adapter.DisconnectDeviceAsync(_connectedDevice);
                _logManager.LogMinimal("Disconnected");
            }
        }
        catch (Exception ex)
        {
            _logManager.LogError("Disconnect error", ex);
            OnErrorOccurred?.Invoke(ex);
        }
        finally
        {
            _connectedDevice = null;
            await SafeUnsubscribeNotify();
        }
    }

    #endregion

    #region Characteristics & Services

    /// <summary>
    /// Makes up to maxRetries attempts, each limited to 10 seconds, with a 500 ms pause after a
    /// null result or a timeout. With 3 attempts the worst case is about 31.5 seconds. It returns
    /// null for a null service or when every attempt fails. Exceptions other than cancellation
    /// propagate to InitializeCharacteristicsAsync.
    /// </summary>
    private async Task<ICharacteristic> GetCharacteristicWithRetryAsync(IService service, Guid characteristicId, int maxRetries)
    {
        if (service == null) return null;
        for (int i = 0; i < maxRetries; i++)
        {
            try
            {
                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
                var characteristic = await service.GetCharacteristicAsync(characteristicId, cts.Token);
                if (characteristic != null) return characteristic;
                _logManager.LogSummary($"Characteristic {characteristicId} attempt {i + 1}/{maxRetries} - retry");
                await Task.Delay(500);
            }
            catch (OperationCanceledException)
            {
                _logManager.LogSummary($"Characteristic {characteristicId} attempt {i + 1}/{maxRetries} - timeout, retrying");
                await Task.Delay(500);
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves write service, write characteristic, notify service and notify characteristic in
    /// that order, stopping at the first one missing. Any failure is logged, reported through
    /// OnErrorOccurred and returned as false rather than thrown.
    /// </summary>
    private async Task<bool> InitializeCharacteristicsAsync()
    {
        try
        {
            if (_connectedDevice == null) throw new Exception("No connected device");

            var serviceWrite = await GetServiceWithRetryAsync(Constants.Constants.NewDeviceServiceWriteUDID, 3);
            if (serviceWrite == null) throw new Exception("Write service not found");

            var characteristicWrite = await GetCharacteristicWithRetryAsync(serviceWrite, Constants.Constants.NewDeviceCharacteristicWriteUDID, 3);
            _characteristicWrite = characteristicWrite ?? throw new Exception("Write characteristic not found");

            var serviceNotify = await GetServiceWithRetryAsync(Constants.Constants.NewDeviceServiceNotifyUDID, 3);
            if (serviceNotify == null) throw new Exception("Notify service not found");

            var characteristicNotify = await GetCharacteristicWithRetryAsync(serviceNotify, Constants.Constants.NewDeviceCharacteristicNotifyUDID, 3);
            _characteristicNotify = characteristicNotify ?? throw new Exception("Notify characteristic not found");

            // The notify side must support value updates and the write side must accept writes;
            // otherwise sending cannot work.
            if (!_characteristicNotify.CanUpdate || !_characteristicWrite.CanWrite)
                throw new Exception("Characteristics not supported");

            _logManager.LogSummary("Characteristics initialized");
            return true;
        }
        catch (Exception ex)
        {
            _logManager.LogError("Init characteristics failed", ex);
            OnErrorOccurred?.Invoke(ex);
            return false;
        }
    }

    /// <summary>
    /// Uses the same retry pattern as GetCharacteristicWithRetryAsync. It expects
    /// `_connectedDevice` to be non-null, which its caller checks first.
    /// </summary>
    private async Task<IService> GetServiceWithRetryAsync(Guid serviceId, int maxRetries)
    {
        for (int i = 0; i < maxRetries; i++)
        {
            try
            {
                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
                var service = await _connectedDevice.GetServiceAsync(serviceId, cts.Token);
                if (service != null) return service;
                _logManager.LogSummary($"Service {serviceId} attempt {i + 1}/{maxRetries} - retry");
                await Task.Delay(500);
            }
            catch (OperationCanceledException)
            {
                _logManager.LogSummary($"Service {serviceId} attempt {i + 1}/{maxRetries} - timeout, retrying");
                await Task.Delay(500);
            }
        }
        return null;
    }

    #endregion

    #region Direct Protocol

    /// <summary>
    /// Reconnects with the stored device id when needed, resolves the characteristics again,
    /// restarts notifications and then writes the data in 150-byte pieces. The caller's completion
    /// source has to exist before this call, since the reply can arrive during the writes. Every
    /// failure is logged, reported and rethrown; in firmware flows it also raises
    /// FirmwareUploadResult(false).
    /// </summary>
    public async Task SendDataToDevice(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            var ex = new ArgumentException("data is null or empty");
            _logManager.LogError("SendDataToDevice: empty data", ex);
            OnErrorOccurred?.Invoke(ex);
            // Thrown before the try block, so the outer catch does not report this error a second
            // time.
            throw ex;
        }

        try
        {
            if (_connectedDevice == null || _connectedDevice.State != DeviceState.Connected)
            {
                _logManager.LogSummary("Reconnecting...");
                // DisconnectAsync clears the old device and its notifications first. ConnectAsync
                // can also throw TimeoutException here, and that goes through the outer catch.
                await DisconnectAsync();
                var ok = await ConnectAsync(_settingsService.CurrentBluetoothDeviceId, CancellationToken.None);
                if (!ok) throw new Exception("Reconnect failed");
            }

            if (!await InitializeCharacteristicsAsync())
                throw new Exception("Characteristics init failed");

            _responseReceived = new TaskCompletionSource<bool>();

            // Removing the old handler before adding it again keeps one subscription per send.
            // Subscribing before StartUpdatesAsync means no notification arrives without a
            // listener.
            await SafeUnsubscribeNotify();
            _characteristicNotify.ValueUpdated += OnCharacteristicValueUpdated;

            try
            {
                await _characteristicNotify.StartUpdatesAsync();
                _logManager.LogSummary("BLE notifications started");
            }
            catch (Exception ex)
            {
                _logManager.LogError("Start notifications failed", ex);
                throw;
            }

            // For example, 320 bytes gives Ceiling(320 / 150.0) = 3 packets of 150, 150 and 20
            // bytes.
            int totalPackets = (int)Math.Ceiling(data.Length / (double)_maxPacketSize);
            int packetNumber = 1;

            for (int offset = 0; offset < data.Length; offset += _maxPacketSize)
            {
                await Task.Delay(_delay);
                int size = Math.Min(_maxPacketSize, data.Length - offset);
                byte[] packet = new byte[size];
                Array.Copy(data, offset, packet, 0, size);

                // Checked before every write, so a connection that drops partway through stops the
                // transfer with an exception instead of writing to a dead link.
                if (_connectedDevice?.State != DeviceState.Connected)
                    throw new Exception("Connection lost");

                _logManager.LogChunkSent(packetNumber, totalPackets, size, 0);

                // The hex dump is built only at Verbose level, so large transfers do not pay for
                // string formatting at lower levels.
                if (_logManager.CurrentLevel >= LogLevel.Verbose)
                {
                    var hex = BitConverter.ToString(packet).Replace("-", " ");
                    _logManager.LogVerbose($"[TX] #{packetNumber} | Op={_currentOperation} | HEX: {hex}");
                }

                var start = DateTime.Now;
                await _characteristicWrite.WriteAsync(packet);
                var duration = DateTime.Now - start;

                if (_logManager.CurrentLevel >= LogLevel.Full)
                    _logManager.LogSummary($"[TX] #{packetNumber} sent in {duration.TotalMilliseconds:F1}ms");

                packetNumber++;
            }

            _logManager.LogSummary(">>>>>>>All packets sent");
        }
        catch (Exception ex)
        {
            _logManager.LogError("SendDataToDevice failed", ex);
            OnErrorOccurred?.Invoke(ex);
            // Firmware waiters learn of the failure through the event before the exception
            // propagates.
            if (IsFirmwareFlow(_currentOperation))
                FirmwareUploadResult?.Invoke(false);
            throw;
        }
    }

    /// <summary>
    /// Detaches the handler before stopping updates and logs any error instead of throwing, so
    /// disconnect and resend paths can call it even when no notifications are running.
    /// </summary>
    private async Task SafeUnsubscribeNotify()
    {
        try
        {
            if (_characteristicNotify != null)
            {
                _characteristicNotify.ValueUpdated -= OnCharacteristicValueUpdated;
                await _characteristicNotify.StopUpdatesAsync();
            }
        }
        catch (Exception ex) { _logManager.LogError("SafeUnsubscribeNotify error", ex); }
    }

    /// <summary>
    /// Appends one notification chunk. A frame is treated as complete when the buffer holds at
    /// least 2 bytes and both its first and last bytes are 0xC0. For example, the chunks C0 01 02
    /// and then 03 C0 give C0 01 02 03 C0, which is decoded after the second chunk.
    /// </summary>
    private void AccumulateReceivedData(byte[] data)
    {
        if (data == null || data.Length == 0) return;

        try
        {
            lock (_bufferLock)
            {
                _logManager.LogVerbose($" Chunk ------------ {_packetCounter}");
                // On overflow, a partly received frame is lost. The incoming chunk is still
                // written afterwards, into the emptied buffer.
                if (_receivedDataBuffer.Length + data.Length > MaxBufferSize)
                {
                    _logManager.LogError("RX buffer overflow", null);
                    _receivedDataBuffer.SetLength(0);
                    _packetCounter = 1;
                }
                _logManager.LogChunkReceived(_packetCounter, 0, "partial", 0);

                if (_logManager.CurrentLevel >= LogLevel.Verbose)
                {
                    var hex = BitConverter.ToString(data).Replace("-", " ");
                    // The counter is incremented inside the log text here and in the else branch
                    // otherwise, so it advances by exactly one per chunk at every log level.
                    _logManager.LogVerbose($"[RX] Chunk #{_packetCounter++} | {data.Length} bytes | {hex}");
                }
                else { _packetCounter++; }

                _receivedDataBuffer.Write(data, 0, data.Length);
                var buffer = _receivedDataBuffer.ToArray();

                if (buffer.Length >= 2 && buffer[0] == 0xC0 && buffer[^1] == 0xC0)
                {
                    _logManager.LogSummary("Full packet received. Decoding...");
                    DecodeReceivedData();
                    // Set after decoding, even if decoding failed, so it only marks that a
                    // delimited frame arrived.
                    _responseReceived?.TrySetResult(true);
                    // Clears whatever DecodeReceivedData left behind, such as bytes after the last
                    // complete frame.
                    _receivedDataBuffer.SetLength(0);
                    _packetCounter = 1;
                }
                else if (_logManager.CurrentLevel >= LogLevel.Full)
                    _logManager.LogSummary($"RX buffer: {buffer.Length} bytes (incomplete)");
            }
        }
        catch (Exception ex)
        {
            _logManager.LogError("Accumulate error", ex);
            OnErrorOccurred?.Invoke(ex);
        }
    }

    /// <summary>
    /// Called under `_bufferLock`. Each loop pass drops leading bytes that are not 0xC0, cuts out
    /// one frame up to the next 0xC0, writes the remainder back and then decodes, CRC-checks and
    /// routes the frame. The loop ends when fewer than 2 bytes remain or no closing delimiter is
    /// found. A frame that fails decoding or CRC is skipped and the next one is tried.
    /// </summary>
    private void DecodeReceivedData()
    {
        try
        {
            byte[] buffer = _receivedDataBuffer.ToArray();
            int endIndex;
            while (buffer.Length > 1)
            {
                if (buffer[0] != 0xC0)
                {
                    // Junk before an opening delimiter is discarded one byte per pass.
                    var tmp = buffer.Skip(1).ToArray();
                    _receivedDataBuffer.SetLength(0);
                    _receivedDataBuffer.Write(tmp, 0, tmp.Length);
                    buffer = _receivedDataBuffer.ToArray();
                    continue;
                }

                // The search starts at index 1 so the opening delimiter is not matched as the
                // closing one. IndexOf returns -1 when there is none, and the break leaves the
                // partial frame buffered.
                endIndex = Array.IndexOf(buffer, (byte)0xC0, 1);
                if (endIndex <= 0) break;

                var packet = new byte[endIndex + 1];
                Array.Copy(buffer, 0, packet, 0, endIndex + 1);

                // The remainder is written back before the frame is decoded, so a frame that fails
                // later is already consumed and `continue` moves on to the next one.
                var remaining = buffer.Length > endIndex + 1 ? buffer.Skip(endIndex + 1).ToArray() : Array.Empty<byte>();
                _receivedDataBuffer.SetLength(0);
                if (remaining.Length > 0) _receivedDataBuffer.Write(remaining, 0, remaining.Length);
              
                // Strips both delimiters: C0 11 22 C0 becomes 11 22.
                var encoded = packet.Skip(1).Take(packet.Length - 2).ToArray();

                byte[] decodedData = null;
                try
                {
                    if (_logManager.CurrentLevel >= LogLevel.Verbose)
                    {
                        var hex = BitConverter.ToString(encoded).Replace("-", " ");
                        _logManager.LogVerbose($"[RX] Decoding: {hex}");
                    }

                    decodedData = _protocolHandler.Decode(encoded);

                    if (_logManager.CurrentLevel >= LogLevel.Verbose)
                    {
                        var hex = BitConverter.ToString(decodedData).Replace("-", " ");
                        _logManager.LogVerbose($"[RX] Decoded: {hex}");
                    }
                }
                catch (Exception ex)
                {
                    _logManager.LogError("Decode failed", ex);
                    OnErrorOccurred?.Invoke(new ControlledDeviceErrorException("Decode failed", ex.Message));
                    // In firmware flows, both pending waits are completed with false so the
                    // uploader fails at once instead of waiting out its timeout.
                    if (IsFirmwareFlow(_currentOperation))
                    { _statusReceived?.TrySetResult(false); _flexModuleUpdated?.TrySetResult(false); FirmwareUploadResult?.Invoke(false); }
                    buffer = _receivedDataBuffer.ToArray();
                    continue;
                }

                // Uppercase hex without separators, for example bytes 0A 1B give "0A1B". The CRC
                // check, the event payloads and the routine handler all use this form.
                var hexString = BitConverter.ToString(decodedData).Replace("-", "");

                if (!_dataSerializer.CheckCrc16(hexString))
                {
                    _logManager.LogError("CRC failed", null);
                    OnErrorOccurred?.Invoke(new CrcValidationException("CRC failed"));
                    if (IsFirmwareFlow(_currentOperation))
                    { _statusReceived?.TrySetResult(false); _flexModuleUpdated?.TrySetResult(false); FirmwareUploadResult?.Invoke(false); }
                    buffer = _receivedDataBuffer.ToArray();
                    continue;
                }

                // Routing errors are logged only, so the remaining buffered frames are still
                // processed.
                try { RouteDecodedData(decodedData, hexString); }
                catch (Exception ex) { _logManager.LogError("Route error", ex); }

                buffer = _receivedDataBuffer.ToArray();
            }
        }
        catch (Exception ex)
        {
            // An unexpected error here also clears the routine-running flag.
            _settingsService.IsRoutineRunning = false;
            _logManager.LogError("Decode error", ex);
            OnErrorOccurred?.Invoke(new ControlledDeviceErrorException("Decode error", ex.Message));
            if (IsFirmwareFlow(_currentOperation))
            { _statusReceived?.TrySetResult(false); _flexModuleUpdated?.TrySetResult(false); FirmwareUploadResult?.Invoke(false); }
        }
    }

    /// <summary>
    /// Only these four operations count as firmware flow. The boot and work switches and their info
    /// checks do not raise FirmwareUploadResult on decode or CRC errors.
    /// </summary>
    private bool IsFirmwareFlow(OperationType op)
    {
        return op == OperationType.UploadFirmware ||
               op == OperationType.PrepareUploadFlexFirmware ||
               op == OperationType.UploadFlexFirmware ||
               op == OperationType.CheckFlexFirmwareAnswer;
    }

    /// <summary>
    /// Deserializes every frame, including routine responses, whose handler reads only the hex. A
    /// deserialization exception propagates to the route catch in DecodeReceivedData.
    /// </summary>
    private void RouteDecodedData(byte[] decodedData, string hexString)
    {
        var root = _dataSerializer.Deserialize(decodedData);

        switch (_currentOperation)
        {
            case OperationType.GetInfo: ProcessGetInfo(root, hexString); break;
            case OperationType.ExecuteRoutine: ProcessExecuteRoutine(decodedData, hexString); break;
            case OperationType.UploadFirmware: ProcessUploadFirmware(root, hexString); break;
            case OperationType.SwitchToBootFW: ProcessSwitchToBootFW(root, hexString); break;
            case OperationType.CheckBootInfo: ProcessCheckBootInfo(root, hexString); break;
            case OperationType.SwitchToWorkFW: ProcessSwitchToWorkFW(root, hexString);  break;
            case OperationType.CheckWorkInfo: ProcessCheckWorkInfo(root, hexString); break;
            case OperationType.PrepareUploadFlexFirmware: PrepareUploadFlexFirmware(root, hexString); break;
            case OperationType.UploadFlexFirmware: ProcessUploadFlexFirmware(root, hexString); break;
            case OperationType.CheckFlexFirmwareAnswer: CheckFlexFirmwareAnswer(root, hexString); break;
            default: _logManager.LogError($"Unknown op: {_currentOperation}", null); if (IsFirmwareFlow(_currentOperation)) FirmwareUploadResult?.Invoke(false); break;
        }
    }

    /// <summary>
    /// Declared async void, so it returns at its first await and the decode loop and buffer lock
    /// are released while it waits. After BootConfirm it waits 5 s, reconnects, waits 5 s more,
    /// then sends CheckBootInfo. The reply to that completes `_bootInfoSwitched`, which
    /// SwitchToBootFW waits up to 50 s for. Errors are caught here because nothing awaits this
    /// method.
    /// </summary>
    private async void ProcessSwitchToBootFW(root root, string hexString)
    {
        try
        {
            if (root?.Main?.BootConfirm == true)
            {
                _logManager.LogMinimal("BootConfirm received");
                DeviceReconnecting?.Invoke(true);

                await Task.Delay(5000);

                if (_connectedDevice != null)
                {
                    try
                    {
                        await _adapter.ConnectToDeviceAsync(_connectedDevice, ConnectParameters.None);
                        _logManager.LogSummary("Reconnected after BootFW");
                    }
                    catch (Exception ex)
                    {
                        // A failed reconnect is only logged. CheckBootInfo still runs, and its
                        // SendDataToDevice tries to reconnect again.
                        _logManager.LogError("Reconnect failed", ex);
                    }
                }

                await Task.Delay(5000);

                DeviceReconnected?.Invoke(true);
                // Changes `_currentOperation`, so the next reply goes to ProcessCheckBootInfo.
                await CheckBootInfo();
            }
            else
            {
                _logManager.LogSummary("BootConfirm failed");
                _bootInfoSwitched?.TrySetResult(false);
            }
        }
        catch (Exception ex)
        {
            _logManager.LogError("ProcessSwitchToBootFW error", ex);
            _bootInfoSwitched?.TrySetResult(false);
        }
    }

    /// <summary>
    /// Runs only when the reply contains Info. It raises GetInfoDataReceived with the parsed root,
    /// then DirectlyDataReceived with the full hex string, trailing bytes included.
    /// </summary>
    private void ProcessGetInfo(root root, string hexString)
    {
        try
        {
            if (root?.Info != null)
            {
                GetInfoDataReceived?.Invoke(root);
                _logManager.LogSummary("GetInfo OK");
                DirectlyDataReceived?.Invoke(hexString);
            }
            else _logManager.LogSummary("GetInfo: no data");
        }
        catch (Exception ex) { _logManager.LogError("ProcessGetInfo error", ex); }
    }

    private void ProcessExecuteRoutine(byte[] decodedData, string hexString)
    {
        try
        {
            // Drops the last 4 hex characters, which are the final 2 bytes. For example "0102ABCD"
            // becomes "0102", which is bytes 01 02 and base64 "AQI=". Strings of 4 characters or
            // fewer are passed on unchanged.
            var payload = hexString.Length > 4 ? hexString.Remove(hexString.Length - 4) : hexString;
            var bytes = _dataSerializer.HexStringToByteArray(payload);
            DirectlyDataReceived?.Invoke(Convert.ToBase64String(bytes));
        }
        catch (Exception ex) { _logManager.LogError("ProcessExecuteRoutine error", ex); }
    }

    /// <summary>
    /// Handles both the IV reply and every main-firmware chunk reply, since both are sent while the
    /// operation is UploadFirmware. Only StOk counts as success.
    /// </summary>
    private void ProcessUploadFirmware(root root, string hexString)
    {
        try
        {
            if (root?.Boot?.Status == status_e.StOk)
            {
                _logManager.LogChunkResult(0, 0, true, 0, "STATUS_OK");
                _statusReceived?.TrySetResult(true);
            }
            else
            {
                _logManager.LogChunkResult(0, 0, false, 0);
                _statusReceived?.TrySetResult(false);
                FirmwareUploadResult?.Invoke(false);
            }
        }
        catch (Exception ex) { _logManager.LogError("ProcessUploadFirmware error", ex); _statusReceived?.TrySetResult(false); }
    }

    /// <summary>
    /// Also async void and self-contained. After StOk it waits 5 s and reconnects only if the
    /// device is not already connected. Unlike the boot switch, a reconnect error here lands in the
    /// catch and fails `_workInfoSwitched` immediately.
    /// </summary>
    private async void ProcessSwitchToWorkFW(root root, string hexString)
    {
        try
        {
            if (root?.Boot?.Status == status_e.StOk)
            {
                _logManager.LogMinimal("WorkFW switch OK");
                DeviceReconnecting?.Invoke(true);

                _logManager.LogMinimal("WorkFW switch OK (start delay 5000)");
                await Task.Delay(5000);
                _logManager.LogMinimal("WorkFW switch OK (end delay 5000)");

                if (_connectedDevice?.State != DeviceState.Connected)
                {
                    _logManager.LogMinimal("Device.State != DeviceState.Connected");
                    _logManager.LogMinimal("Start connecting after SwitchToWorkFW");
                    await _adapter.ConnectToDeviceAsync(_connectedDevice, ConnectParameters.None);
                }

                DeviceReconnected?.Invoke(true);
                // The reply to this request goes to ProcessCheckWorkInfo, which decides the result
                // of SwitchToWorkFW.
                await CheckWorkInfo();
            }
            else
            {
                _logManager.LogSummary("WorkFW switch failed");
                _workInfoSwitched?.TrySetResult(false);
            }
        }
        catch (Exception ex)
        {
            _logManager.LogError("ProcessSwitchToWorkFW error", ex);
            _workInfoSwitched?.TrySetResult(false);
        }
    }

    private void ProcessCheckBootInfo(root root, string hexString)
    {
        try
        {
            // Both conditions must hold: an Info block, and a firmware type reporting the
            // bootloader.
            if (root?.Info != null && root.FWType == FWType_e.FwtBootloader)
            {
                _bootInfoSwitched?.TrySetResult(true);
                _logManager.LogMinimal("Bootloader confirmed");
            }
            else
            {
                _bootInfoSwitched?.TrySetResult(false);
                _logManager.LogSummary("Bootloader check failed");
            }
        }
        catch (Exception ex) { _logManager.LogError("ProcessCheckBootInfo error", ex); _bootInfoSwitched?.TrySetResult(false); }
    }

    private void ProcessCheckWorkInfo(root root, string hexString)
    {
        try
        {
            if (root?.Info != null && root.FWType == FWType_e.FwtWorkFw)
            {
                // The firmware version is only logged; the result depends on the firmware type
                // alone.
                var decodedVersion = VersionConverter.ConvertToVersionString(root.Info.FWVer);
                _logManager.LogMinimal("WorkFW v" + decodedVersion);

                _workInfoSwitched?.TrySetResult(true);
            }
            else
            {
                _workInfoSwitched?.TrySetResult(false);
                _logManager.LogSummary("WorkFW check failed");
            }
        }
        catch (Exception ex) { _logManager.LogError("ProcessCheckWorkInfo error", ex);  _workInfoSwitched?.TrySetResult(false); }
    }

    private void PrepareUploadFlexFirmware(root root, string hexString)
    {
        try
        {
            // When Main or Flexray is absent, the null-conditional result is null, which is not
            // equal to 0, so the failure branch runs.
            if (root?.Main?.Flexray?.RetutnCode == 0)
            {
                _logManager.LogChunkResult(0, 0, true, 0, "programmer_start OK");
                _statusReceived?.TrySetResult(true);
            }
            else
            {
                _logManager.LogChunkResult(0, 0, false, 0);
                _statusReceived?.TrySetResult(false);
                FirmwareUploadResult?.Invoke(false);
            }
        }
        catch (Exception ex) 
        { 
            _logManager.LogError("PrepareUploadFlexFirmware error", ex); 
            _statusReceived?.TrySetResult(false);
        }
    }

    /// <summary>
    /// Any state other than FpsError counts as an accepted chunk. A reply without a
    /// ProgrammerFeedAnswer counts as a failure and raises FirmwareUploadResult(false).
    /// </summary>
    private void ProcessUploadFlexFirmware(root root, string hexString)
    {
        try
        {
            if (root?.Main?.Flexray?.ProgrammerFeedAnswer != null)
            {
                var state = root.Main.Flexray.ProgrammerFeedAnswer.StatusAfterFeed.State;
                var code = root.Main.Flexray.ProgrammerFeedAnswer.StatusAfterFeed.InternalError;

                if (state == FlexrayProgrammerState.FpsError)
                {
                    _logManager.LogChunkResult(0, 0, false, 0, $"Error {state}, code {code}");
                    _statusReceived?.TrySetResult(false);
                    FirmwareUploadResult?.Invoke(false);
                }
                else
                {
                    _statusReceived?.TrySetResult(true);
                }
            }
            else
            {
                _logManager.LogChunkResult(0, 0, false, 0);
                _statusReceived?.TrySetResult(false);
                FirmwareUploadResult?.Invoke(false);
            }
        }
        catch (Exception ex)
        {
            _logManager.LogError("ProcessUploadFlexFirmware error", ex);
            _statusReceived?.TrySetResult(false);
        }
    }

    /// <summary>
    /// Only FpsIdle finishes the channel. Any other state, or a missing status answer, completes
    /// the poll with false, and UploadFlexrayChannelAsync then polls again until its overall
    /// timeout. FpsError also raises FirmwareUploadResult(false).
    /// </summary>
    private void CheckFlexFirmwareAnswer(root root, string hexString)
    {
        try
        {
            if (root?.Main?.Flexray?.ProgrammerStatusAns != null)
            {
                var state = root.Main.Flexray.ProgrammerStatusAns.State;
                if (state == FlexrayProgrammerState.FpsIdle)
                {
                    _logManager.LogMinimal("FlexRay: FPS_IDLE");
                    _flexModuleUpdated?.TrySetResult(true);
                }
                else
                {
                    _logManager.LogSummary($"FlexRay: state {state}");
                    _flexModuleUpdated?.TrySetResult(false);
                    if (state == FlexrayProgrammerState.FpsError)
                        FirmwareUploadResult?.Invoke(false);
                }
            }
            else
            {
                _flexModuleUpdated?.TrySetResult(false);
            }
        }
        catch (Exception ex) { _logManager.LogError("CheckFlexFirmwareAnswer error", ex); _flexModuleUpdated?.TrySetResult(false); }
    }

    #endregion

    #region Firmware Flow

    /// <summary>
    /// Main firmware is uploaded only for Modules.All when IsFlexTestUpdate is off. Each FlexRay
    /// channel is uploaded whenever its data is non-empty, whatever the selected module. The order
    /// is main firmware (which ends with the switch to work firmware), then channel 1, then channel
    /// 2. Any exception ends the upload with FirmwareUploadResult(false) and is not rethrown.
    /// </summary>
    public async Task UploadFirmwareAsync(Bin bin, Modules selectedModule)
    {
        _previousOperation = OperationType.None;
        _currentOperation = OperationType.UploadFirmware;

        try
        {
            if (selectedModule == Modules.All)
            {
                if (!_settingsService.IsFlexTestUpdate)
                {
                    await MainUpdateModuleAsync(bin);
                }
            }

            if (!string.IsNullOrEmpty(bin.FlexRayFirmware1Data))
            {
                // The firmware is decoded here only to log its length. Invalid base64 throws and
                // fails the whole upload.
                _logManager.LogModuleStart("FlexRay Ch1", Convert.FromBase64String(bin.FlexRayFirmware1Data).Length);
                await UploadFlexrayChannelAsync(1, bin.FlexRayFirmware1Data);
                _logManager.LogModuleComplete("FlexRay Ch1", true);
            }

            if (!string.IsNullOrEmpty(bin.FlexRayFirmware2Data))
            {
                _logManager.LogModuleStart("FlexRay Ch2", Convert.FromBase64String(bin.FlexRayFirmware2Data).Length);
                await UploadFlexrayChannelAsync(2, bin.FlexRayFirmware2Data);
                _logManager.LogModuleComplete("FlexRay Ch2", true);
            }

            _logManager.LogMinimal("Firmware update completed");
            FirmwareUploadResult?.Invoke(true);
        }
        catch (Exception ex)
        {
            _logManager.LogError("Firmware update failed", ex);
            FirmwareUploadResult?.Invoke(false);
        }
    }

    /// <summary>
    /// Sends one chunk and waits for its status. A fresh completion source is made before sending
    /// so the reply cannot be missed. The sequence advances only on success. Exceptions are
    /// swallowed into false so the caller can throw a message naming the chunk. Serialization
    /// always uses the UploadFirmware operation, FlexRay feeds included.
    /// </summary>
    private async Task<bool> SendChunkWithRetry(
       Func<root> rootFactory,
       int chunkIndex,
       int totalChunks,
       int timeoutMs,
       int channel = 0)
    {
        try
        {
            _statusReceived = new TaskCompletionSource<bool>();

            var rootObj = rootFactory();
            rootObj.Sequence = (uint)_currentSequence;

            var serializedHex = _dataSerializer.SerializeObject(rootObj, OperationType.UploadFirmware);
            var encodedData = _protocolHandler.Encode(_dataSerializer.HexStringToByteArray(serializedHex));

            await SendDataToDevice(encodedData);

            if (await WaitForDeviceStatusAsync("STATUS_OK", timeoutMs))
            {
                _currentSequence++;
                _logManager.LogChunkResult(chunkIndex + 1, totalChunks, true, channel);
                return true;
            }

            _logManager.LogChunkResult(chunkIndex + 1, totalChunks, false, channel);
            return false;
        }
        catch (Exception ex)
        {
            _logManager.LogError($"Chunk {chunkIndex + 1} error", ex);
            return false;
        }
    }

    /// <summary>
    /// Sends the IV first and waits up to 50 s for acceptance. It then sends 2064-byte chunks with
    /// a 5 s wait each, and finally switches to work firmware, throwing if any step fails. For
    /// example, 5000 bytes gives 3 chunks of 2064, 2064 and 872 bytes, with progress 33.3, 66.7 and
    /// 100 percent.
    /// </summary>
    private async Task MainUpdateModuleAsync(Bin bin)
    {
        if (bin == null) throw new ArgumentNullException(nameof(bin));

        _logManager.LogModuleStart("Main Firmware", Convert.FromBase64String(bin.MainFirmwareData).Length);

        var ivRoot = new root
        {
            Boot = new BootFW_m
            {
                Iv = ByteString.CopyFrom(Convert.FromBase64String(bin.MainFirmwareIv))
            }
        };

        var ivHex = _dataSerializer.SerializeObject(ivRoot, OperationType.UploadFirmware);
        var ivData = _protocolHandler.Encode(_dataSerializer.HexStringToByteArray(ivHex));

        // Created before sending, because ProcessUploadFirmware may complete it while
        // SendDataToDevice is still writing.
        _statusReceived = new TaskCompletionSource<bool>();
        _logManager.LogSummary("Sending IV...");
        await SendDataToDevice(ivData);

        if (!await WaitForDeviceStatusAsync("STATUS_OK", 50000)) throw new Exception("IV not accepted");

        var fw = Convert.FromBase64String(bin.MainFirmwareData);

        const int chunkSize = 2064;
        int total = (int)Math.Ceiling(fw.Length / (double)chunkSize);
        // The IV is not numbered. The first firmware chunk carries sequence 1.
        _currentSequence = 1;

        for (int i = 0; i < total; i++)
        {
            int offset = i * chunkSize;
            int size = Math.Min(chunkSize, fw.Length - offset);
            var chunk = new byte[size];
            Array.Copy(fw, offset, chunk, 0, size);

            _logManager.LogChunkSent(i + 1, total, size, 0);

            if (!await SendChunkWithRetry(
                () => new root { Boot = new BootFW_m { Container = ByteString.CopyFrom(chunk) } },
                i, total, 5000))
                throw new Exception($"Main chunk {i + 1} failed");

            float progress = (float)(i + 1) / total * 100f;
            FirmwareUploadProgressUpdated?.Invoke(new FirmwareUploadProgressInfo
            {
                ProgressPercent = progress, CurrentChunkIndex = i + 1, TotalChunks = total
            });
        }

        _logManager.LogModuleComplete("Main Firmware", true);
        if (!await SwitchToWorkFW()) throw new Exception("WorkFW switch failed");
    }

    /// <summary>
    /// Runs three phases, switching `_currentOperation` before each so replies reach the matching
    /// handler. First, programmer_start with the channel and file size, waited on for 10 s. Next,
    /// 512-byte feeds with a 5 s wait each and a 50 ms pause after each. Last, status polling for
    /// up to 250 s. For example, 1300 bytes gives feeds of 512, 512 and 276 bytes.
    /// </summary>
    private async Task UploadFlexrayChannelAsync(int channel, string firmwareBase64)
    {
        var fw = Convert.FromBase64String(firmwareBase64);

        _currentOperation = OperationType.PrepareUploadFlexFirmware;
        var startData = new root
        {
            Main = new workFW_m { Flexray = new FlexRay { ProgrammerStart = new FlexrayProgrammerStart { Channel = (uint)channel, FileSize = (uint)fw.Length } } }
        };

        var startHex = _dataSerializer.SerializeObject(startData, OperationType.UploadFirmware);
        var startCmd = _protocolHandler.Encode(_dataSerializer.HexStringToByteArray(startHex));

        _statusReceived = new TaskCompletionSource<bool>();
        _logManager.LogSummary($"FlexRay Ch{channel}: programmer_start");
        await SendDataToDevice(startCmd);

        // The result comes from PrepareUploadFlexFirmware through `_statusReceived`, created just
        // before the send.
        if (!await WaitForDeviceStatusAsync("0", 10000))
            throw new Exception($"programmer_start failed Ch{channel}");

        _currentOperation = OperationType.UploadFlexFirmware;
        int chunkSize = 512;
        int total = (int)Math.Ceiling((double)fw.Length / chunkSize);
        _currentSequence = 1;

        for (int i = 0; i < total; i++)
        {
            int offset = i * chunkSize;
            int size = Math.Min(chunkSize, fw.Length - offset);
            byte[] chunk = new byte[size];
            Array.Copy(fw, offset, chunk, 0, size);

            _logManager.LogChunkSent(i + 1, total, size, channel);
            if (!await SendChunkWithRetry(
                () => new root
                {
                    Main = new workFW_m
                    {
                        Flexray = new FlexRay
                        {
                            ProgrammerFeed = new FlexrayProgrammerFeed { Data = ByteString.CopyFrom(chunk) }
                        }
                    }
                },
                i, total, 5000, channel))
                throw new Exception($"FlexRay Ch{channel} chunk {i + 1} failed");

            float progress = (float)(i + 1) / total * 100f;
            var info = new FirmwareUploadProgressInfo { ProgressPercent = progress, CurrentChunkIndex = i + 1, TotalChunks = total };
            // Channel 1 reports on the Flex1 event; any other channel number reports on Flex2.
            if (channel == 1) FirmwareFlex1UploadProgressUpdated?.Invoke(info);
            else FirmwareFlex2UploadProgressUpdated?.Invoke(info);

            await Task.Delay(50);
        }

        _currentOperation = OperationType.CheckFlexFirmwareAnswer;
        var statusReq = new root
        {
            Main = new workFW_m { Flexray = new FlexRay { ProgrammerStatusReq = new FlexrayProgrammerStatusReq() } }
        };
        var statusHex = _dataSerializer.SerializeObject(statusReq, OperationType.UploadFirmware);
        var statusCmd = _protocolHandler.Encode(_dataSerializer.HexStringToByteArray(statusHex));

        var timeout = TimeSpan.FromSeconds(250);
        var startedAt = DateTime.UtcNow;

        // Each poll sends the same encoded request with a new completion source. A non-idle answer
        // and a 5 s silence both lead to another poll after 10 ms.
        while (DateTime.UtcNow - startedAt < timeout)
        {
            _flexModuleUpdated = new TaskCompletionSource<bool>();
            await SendDataToDevice(statusCmd);
            bool ok = await Task.WhenAny(_flexModuleUpdated.Task, Task.Delay(5000)) == _flexModuleUpdated.Task;
            if (ok)
            {
                // The task has already finished, so this reads its result: true only for FpsIdle.
                ok = await _flexModuleUpdated.Task;
            }

            if (ok) { _logManager.LogModuleComplete($"FlexRay Ch{channel}", true); return; }

            await Task.Delay(10);
        }

        // UploadFirmwareAsync catches this and reports the whole upload as failed.
        throw new Exception($"FlexRay Ch{channel}: status timeout");
    }

    /// <summary>
    /// Races `_statusReceived` against the timeout and returns true only when the completion source
    /// finishes first with true. It reads the field when called, so the caller must replace it
    /// before sending.
    /// </summary>
    private async Task<bool> WaitForDeviceStatusAsync(string expectedStatus, int timeoutMs)
    {
        var delay = Task.Delay(timeoutMs);
        var status = _statusReceived.Task;
        bool ok = await Task.WhenAny(status, delay) == status;
        if (ok) ok = await status;
        return ok;
    }

    /// <summary>
    /// Same race for the work-firmware switch. The timeout has to cover the handler's fixed 5 s
    /// delay, the reconnect and the info reply.
    /// </summary>
    private async Task<bool> WaitForSwitchWorkInfoAsync(int timeoutMs)
    {
        var delay = Task.Delay(timeoutMs);
        var status = _workInfoSwitched.Task;
        bool ok = await Task.WhenAny(status, delay) == status;
        if (ok) ok = await status;
        return ok;
    }

    /// <summary>
    /// Same race for the boot-firmware switch, whose handler waits about 10 s before the info
    /// check.
    /// </summary>
    private async Task<bool> WaitForSwitchBootInfoAsync(int timeoutMs)
    {
        var delay = Task.Delay(timeoutMs);
        var status = _bootInfoSwitched.Task;
        bool ok = await Task.WhenAny(status, delay) == status;
        if (ok) ok = await status;
        return ok;
    }

    #endregion

    #region Public Commands

    /// <summary>
    /// Sends GoToWfw. ProcessSwitchToWorkFW then reconnects and requests info, and
    /// ProcessCheckWorkInfo completes the wait, so the 50 s limit covers that whole chain. Send
    /// failures propagate to the caller as exceptions.
    /// </summary>
    public async Task<bool> SwitchToWorkFW()
    {
        _currentOperation = OperationType.SwitchToWorkFW;
        _workInfoSwitched = new TaskCompletionSource<bool>();

        var data = new root { Boot = new BootFW_m { GoToWfw = true } };
        var hex = _dataSerializer.SerializeObject(data, OperationType.UploadFirmware);
        var cmd = _protocolHandler.Encode(_dataSerializer.HexStringToByteArray(hex));
        _logManager.LogSummary("Switching to WorkFW...");
        await SendDataToDevice(cmd);
        return await WaitForSwitchWorkInfoAsync(50000);
    }

    /// <summary>
    /// Sends BootReq. ProcessSwitchToBootFW confirms it, reconnects and requests info, and
    /// ProcessCheckBootInfo completes the wait within 50 s.
    /// </summary>
    public async Task<bool> SwitchToBootFW()
    {
        _currentOperation = OperationType.SwitchToBootFW;
        _bootInfoSwitched = new TaskCompletionSource<bool>();

        var data = new root { Main = new workFW_m { BootReq = true } };
        var hex = _dataSerializer.SerializeObject(data, OperationType.UploadFirmware);
        var cmd = _protocolHandler.Encode(_dataSerializer.HexStringToByteArray(hex));
        _logManager.LogSummary("Switching to BootFW...");
        await SendDataToDevice(cmd);
        return await WaitForSwitchBootInfoAsync(50000);
    }

    /// <summary>
    /// Does not wait for the reply. The result arrives later through GetInfoDataReceived and
    /// DirectlyDataReceived.
    /// </summary>
    public async Task GetInfoDevice()
    {
        _currentOperation = OperationType.GetInfo;
        _logManager.LogMinimal("---OperationType.GetInfo---");

        var data = new root { Info = new Info() };
        var hex = _dataSerializer.SerializeObject(data, OperationType.GetInfo);
        var cmd = _protocolHandler.Encode(_dataSerializer.HexStringToByteArray(hex));
        await SendDataToDevice(cmd);
    }

    /// <summary>
    /// Sends the same request as GetInfoDevice, but under CheckBootInfo, so the reply completes
    /// `_bootInfoSwitched` instead of raising the GetInfo events.
    /// </summary>
    private async Task CheckBootInfo()
    {
        _currentOperation = OperationType.CheckBootInfo;
        _logManager.LogMinimal("---OperationType.CheckBootInfo---");

        var data = new root { Info = new Info() };
        var hex = _dataSerializer.SerializeObject(data, OperationType.GetInfo);
        var cmd = _protocolHandler.Encode(_dataSerializer.HexStringToByteArray(hex));
        await SendDataToDevice(cmd);
    }

    /// <summary>
    /// Sends the same info request under CheckWorkInfo, so the reply completes `_workInfoSwitched`.
    /// </summary>
    private async Task CheckWorkInfo()
    {
        _currentOperation = OperationType.CheckWorkInfo;
        _logManager.LogMinimal("---OperationType.CheckWorkInfo---");

        var data = new root { Info = new Info() };
        var hex = _dataSerializer.SerializeObject(data, OperationType.GetInfo);
        var cmd = _protocolHandler.Encode(_dataSerializer.HexStringToByteArray(hex));
        await SendDataToDevice(cmd);
    }

    /// <summary>
    /// Declared async void, so callers cannot await it and errors are reported only through logging
    /// and OnErrorOccurred. The serializer receives the payload string itself, and the device's
    /// reply comes back as base64 through DirectlyDataReceived.
    /// </summary>
    public async void SendRoutinePayload(string routineRootPayload)
    {
        try
        {
            _currentOperation = OperationType.ExecuteRoutine;
            var hex = _dataSerializer.SerializeObject(routineRootPayload, OperationType.ExecuteRoutine);
            var cmd = _protocolHandler.Encode(_dataSerializer.HexStringToByteArray(hex));
            await SendDataToDevice(cmd);
        }
        catch (Exception ex) { _logManager.LogError("SendRoutinePayload error", ex); OnErrorOccurred?.Invoke(ex); }
    }

    #endregion
}
