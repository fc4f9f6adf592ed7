/*
 * Sits between the app, a Bluetooth connector and an API service, so callers reach the drive
 * through one object. The constructor re-raises the connector's events as this class's own events,
 * and the connection, firmware and info calls pass straight to the connector. ExecuteRoutineAsync
 * runs a routine as a relay: it asks the server for a step, sends the server's payload to the
 * device, waits for the device's reply, sends that reply back to the server, and repeats until the
 * server reports a state other than working. The shared settings flag IsRoutineRunning is raised
 * while that relay runs.
 */
using Plugin.BLE.Abstractions.Contracts;
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.API.Requests;
using ObmeLia.API.Responses;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using RootAppNamespace;
using System.Threading;

namespace ObmeLia.Services;

public class DeviceManager : IDeviceManager
{
    private readonly IBluetoothConnector _connector;
    private readonly IApiService _apiService;

    private readonly ISettingsService _settingsService;
    private readonly ILogManager _logManager;

    /// <summary>
    /// State, user message and progress from the latest server step. Every step overwrites them,
    /// and only ExecuteRoutineAsync reads them.
    /// </summary>
    private string _status;
    private string _userMessage;
    private int _progress;
    /// <summary>
    /// Routine list from the latest server headers, sent back on the next request. It is read with
    /// an as-cast, so it is null when the headers' Routines is not a List&lt;RoutineReqModel&gt;.
    /// </summary>
    List<RoutineReqModel> _routines;

    public event Action<bool> DeviceReconnecting;
    public event Action<bool> DeviceReconnected;

    public event Action<bool> FirmwareUploadResult;
    public event Action<FirmwareUploadProgressInfo> FirmwareUploadProgressUpdated;

    public event Action<FirmwareUploadProgressInfo> FirmwareFlex1UploadProgressUpdated;
    public event Action<FirmwareUploadProgressInfo> FirmwareFlex2UploadProgressUpdated;

    public event Action<BluetoothState> BluetoothStateChanged;
    public event Action<Exception> OnDeviceErrorOccurred;
    public event Action<root> GetInfoDataReceived;

    public event Action<string> DirectlyDataReceived;
    public event Action<RoutineProgressInfo> ProgressUpdated;


    /// <summary>
    /// Each subscription below is a lambda that captures this instance, so the connector holds a
    /// reference to it while the subscriptions stay attached. Nothing in this class detaches them.
    /// </summary>
    public DeviceManager(IBluetoothConnector connector, IApiService apiService, ILogManager logManager, ISettingsService settingsService)
    {
        _connector = connector;
        _apiService = apiService;
        _logManager = logManager;

        // The ?.Invoke means an event with no outside subscriber is dropped without error.
        _connector.BluetoothStateChanged += state => BluetoothStateChanged?.Invoke(state);
        _connector.DeviceReconnected += data => DeviceReconnected?.Invoke(data);
        _connector.DeviceReconnecting += data => DeviceReconnecting?.Invoke(data);

        _connector.FirmwareUploadResult += data => FirmwareUploadResult?.Invoke(data);
        _connector.FirmwareUploadProgressUpdated += data => FirmwareUploadProgressUpdated?.Invoke(data);

        _connector.FirmwareFlex1UploadProgressUpdated += data => FirmwareFlex1UploadProgressUpdated?.Invoke(data);
        _connector.FirmwareFlex2UploadProgressUpdated += data => FirmwareFlex2UploadProgressUpdated?.Invoke(data);

        _connector.GetInfoDataReceived += data => GetInfoDataReceived?.Invoke(data);
        // Device data reaches outside subscribers here, and during a routine
        // WaitForDataFromDeviceAsync also picks it up separately.
        _connector.DirectlyDataReceived += data => DirectlyDataReceived?.Invoke(data);

        _connector.OnErrorOccurred += HandleBluetoothError;

        _settingsService = settingsService;
    }

    private void HandleBluetoothError(Exception ex)
    {
        OnDeviceErrorOccurred?.Invoke(ex);
    }

    public Task<bool> IsConnected()
    {
        return _connector.IsConnected();
    }

    public async Task<List<DriveModel>> GetAvailableDevices()
    {
        return await _connector.GetAvailableDevices();
    }

    public async Task<bool> ConnectAsync(string deviceId, CancellationToken token)
    {
        return await _connector.ConnectAsync(deviceId, token);
    }

    public void GetInfo()
    {
        _connector.GetInfoDevice();
    }

    public async Task DisconnectAsync()
    {
        await _connector.DisconnectAsync();
    }

    public async Task UploadFirmwareAsync(Bin bin, Enums.Modules module)
    {
        _logManager.LogSummary("UploadFirmwareAsync starting");
        await _connector.UploadFirmwareAsync(bin, module);
    }

    public async Task<bool> SwitchToBootFW()
    {
        return await _connector.SwitchToBootFW();
    }

    public Task<bool> SwitchToWorkFW()
    {
        return _connector.SwitchToWorkFW();
    }

    /// <summary>
    /// Returns true only when the server ends the routine with state finished. It returns false on
    /// a null response or null Data, or on any other final state except error. An error state
    /// throws ControlledServerErrorException carrying the server's user message, and any other
    /// exception is wrapped in CommonWrongMobileDataException.
    /// </summary>
    public async Task<bool> ExecuteRoutineAsync(string deviceId, LaunchRoutineRequest req)
    {
        try
        {
            _logManager.LogMinimal("Starting routine: " + req.Routine + " | Device: " + deviceId);
            // The finally block clears this again, so the flag drops on every exit path, including
            // throws.
            _settingsService.IsRoutineRunning = true;

            // First request to the server
            req.Payload.Command = "SET";
            // The opening request starts the routine with command SET, an empty adapter message
            // and Data 1. Later requests reuse the same req object and change only Command,
            // AdapterMsg and Routines.
            req.Payload.AdapterMsg = string.Empty;
            req.Payload.Data = 1;
            req.Runtime = "python";
            _logManager.LogMinimal(">>>>>>>First apiResponse");

            UIResponse<CallRoutineResponse> apiResponse = await _logManager.LogOperationAsync("Server (API) ===> Mobile App",
                () => _apiService.CallRoutineAsync(deviceId, req));

            if (apiResponse == null || apiResponse.Data == null)
            {
                _logManager.LogError("API call failed or returned empty payload");
                return false;
            }

            // Headers carry the state, user message, progress and routines for listeners, and
            // Payload is what goes to the device.
            RoutineRoot routineRoot = apiResponse.Data.GetRoutineRoot();

            _status = routineRoot.Headers.State;
            _userMessage = routineRoot.Headers.UserMessage;
            _progress = routineRoot.Headers.ProgressPercent;
            ProgressUpdated?.Invoke(new RoutineProgressInfo
            {
                ProgressPercent = _progress,
                UserMessage = _userMessage,
                UpdatedRoutines = routineRoot.Headers.Routines
            });

            // Stored so that every later request returns to the server the routine list it last
            // sent.
            _routines = routineRoot.Headers.Routines as List<RoutineReqModel>;

            req.Payload.Routines = _routines;

            _logManager.LogOperation("Mobile App ===> Drive (Bluetooth Device)", () =>
            {
                _connector.SendRoutinePayload(routineRoot.Payload);
            });

            // Wait for data coming from device
            while (true)
            {
                // Suspends until the connector raises DirectlyDataReceived once. There is no
                // timeout here, so the routine waits for as long as the device sends nothing.
                string receivedPayload = await WaitForDataFromDeviceAsync();
                _logManager.LogDeviceToApp(receivedPayload);

                // Fill in request fields
                req.Payload.Command = "";
                req.Payload.AdapterMsg = receivedPayload;

                _logManager.LogServerRequest(req.Payload);

                // When the last cast gave null, the request keeps the Routines value it already
                // had from an earlier step.
                if (_routines != null)
                {
                    req.Payload.Routines = _routines;
                }

                UIResponse<CallRoutineResponse> serverResponse = await _logManager.LogOperationAsync(
                    "Server (API) ===> Mobile App",
                    () => _apiService.CallRoutineAsync(deviceId, req));

                if (serverResponse == null || serverResponse.Data == null)
                {
                    _logManager.LogError("API call failed");
                    return false;
                }

                RoutineRoot stepRoot = serverResponse.Data.GetRoutineRoot();

                _status = stepRoot.Headers.State;
                _userMessage = stepRoot.Headers.UserMessage;
                _progress = stepRoot.Headers.ProgressPercent;
                _routines = stepRoot.Headers.Routines as List<RoutineReqModel>;

                // An error step raises no progress event, so listeners keep the previous step's
                // progress and message.
                if (_status != "error")
                {
                    ProgressUpdated?.Invoke(new RoutineProgressInfo
                    {
                        ProgressPercent = _progress,
                        UserMessage = _userMessage,
                        UpdatedRoutines = stepRoot.Headers.Routines
                    });
                }

                // Example: states working, working, finished cause two more device sends and a
                // return of true. Any other state string ends the loop with false and sends
                // nothing more.
                if (_status == "working")
                {
                    _logManager.LogDeviceRequest(stepRoot.Payload);

                    _logManager.LogOperation("Mobile App ===> Drive (Bluetooth Device)", () =>
                    {
                        _connector.SendRoutinePayload(stepRoot.Payload);
                    });
                }
                else
                {
                    if (_status == "error")
                    {
                        _logManager.LogError("Routine finished with status: " + _status);
                        // This is thrown inside the try, but the catch filter excludes it, so it
                        // reaches the caller unwrapped.
                        throw new ControlledServerErrorException(stepRoot.Headers.UserMessage);
                    }

                    _logManager.LogMinimal("Routine finished with status: " + _status);
                    _settingsService.IsRoutineRunning = false;
                    return _status == "finished";
                }
            }
        }
        catch (Exception ex) when (ex is not ControlledServerErrorException)
        {
            _logManager.LogError("Unexpected error:", ex);
            // Wraps any other failure, such as one from the API call or the connector, and keeps
            // only the original message text.
            throw new CommonWrongMobileDataException("Unexpected error occurred during routine execution: " + ex.Message);
        }
        finally
        {
            _settingsService.IsRoutineRunning = false;
            _logManager.LogMinimal("Routine execution completed.");
        }
    }

    // Waits until data is received from the device
    private Task<string> WaitForDataFromDeviceAsync()
    {
        // Each call gets its own completion source. The local handler completes it with the first
        // message and then detaches, so each call consumes exactly one device message.
        var taskCompletionSource = new TaskCompletionSource<string>();

        _connector.DirectlyDataReceived += OnDataReceived;
        return taskCompletionSource.Task;

        void OnDataReceived(string data)
        {
            taskCompletionSource.SetResult(data);
            _connector.DirectlyDataReceived -= OnDataReceived;
        }
    }
}
