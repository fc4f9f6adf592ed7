/*
 * Drives a simulated drive over Bluetooth through DeviceManager, BluetoothConnector and
 * ApiService, in the way the Drives view models do, and checks the results against the Store of
 * the server. xUnit makes a new instance for each test, so each test gets its own SimulatedDrive,
 * AppServices and DeviceManager, with one Settings, Log and ApiService shared between the manager
 * and the test's own calls. The helpers build on each other: ConnectAsync scans and connects,
 * InfoAsync waits for one GetInfo reply, and ConnectAndRegisterAsync signs in, does both and
 * registers the drive's UID and firmware version with the server. The tests cover configuration, a
 * full and a refused firmware update, routine progress and rights, and a reply with a bad CRC.
 */
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.API.Requests;
using ObmeLia.Enums;
using ObmeLia.Models;
using ObmeLia.Services;
using Plugin.BLE;
using RootAppNamespace;
using Xunit;

namespace ObmeLia.Tests;

/// <summary>The drive as the Drives view models reach it: through DeviceManager, BluetoothConnector and ApiService.</summary>
[Collection("app")]
public class DeviceTests
{
    readonly SimulatedDrive _drive = new();
    readonly TestData.AppServices _app = new();
    readonly ApiService _api;
    readonly DeviceManager _devices;

    public DeviceTests()
    {
        // CrossBluetoothLE.Current is static, so each test replaces it before the connector is
        // built. The shared "app" collection keeps tests from overlapping on it.
        CrossBluetoothLE.Current = new BluetoothLE(_drive);
        _api = _app.Api;
        _devices = new DeviceManager(new BluetoothConnector(_app.Settings, _app.Log), _api, _app.Log, _app.Settings);
    }

    async Task ConnectAsync()
    {
        // The simulated scan must find exactly one drive, which is the one that gets connected.
        var drive = Assert.Single(await _devices.GetAvailableDevices());
        Assert.True(await _devices.ConnectAsync(drive.Id, CancellationToken.None));
    }

    async Task<root> InfoAsync()
    {
        // RunContinuationsAsynchronously keeps the code after the await from running inside the
        // event handler that sets the result. TrySetResult ignores any later replies.
        var info = new TaskCompletionSource<root>(TaskCreationOptions.RunContinuationsAsynchronously);
        void OnInfo(root r) => info.TrySetResult(r);
        // The handler is added before GetInfo is sent, so a fast reply is not missed. It is
        // removed in finally, so handlers do not pile up on the manager across calls, even when
        // WaitAsync throws a TimeoutException after 10 seconds.
        _devices.GetInfoDataReceived += OnInfo;
        try
        {
            _devices.GetInfo();
            return await info.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }
        finally { _devices.GetInfoDataReceived -= OnInfo; }
    }

    /// <summary>Connect, info and register, as DrivesViewModel does; the drive's UID and firmware version.</summary>
    async Task<(string Uid, string Version)> ConnectAndRegisterAsync()
    {
        await _app.SignInAsync();
        await ConnectAsync();
        var info = await InfoAsync();
        // The version string made from the reply's FWVer is the one registered here and compared
        // against in the tests.
        var version = VersionConverter.ConvertToVersionString(info.Info.FWVer);
        Assert.True((await _api.RegisterDeviceAsync(info.Info.DeviceUID, version)).IsSuccess);
        return (info.Info.DeviceUID, version);
    }

    [Fact]
    public async Task AScanFindsTheDrive()
    {
        var drive = Assert.Single(await _devices.GetAvailableDevices());

        Assert.Equal(_drive.Id.ToString(), drive.Id);
        Assert.StartsWith("QDA", drive.NativeDevice.Name);
    }

    [Fact]
    public async Task ConnectInfoRegisterAndConfigurationGiveTheModelAndFirmware()
    {
        var (uid, version) = await ConnectAndRegisterAsync();

        var configuration = await _api.GetDeviceConfigurationAsync(uid);

        Assert.True(configuration.IsSuccess);
        var device = configuration.Data.Configuration.Device;
        Assert.Equal(uid, device.Id);
        Assert.False(string.IsNullOrEmpty(device.ModelName));
        Assert.Equal(version, device.FirmwareVersion);
        Assert.NotEmpty(configuration.Data.Configuration.PartModels);
        // The simulated drive reports an older firmware than the catalogue holds, so an update is
        // offered, naming the catalogue's version.
        Assert.True(configuration.Data.UpdateAvailable);
        Assert.Equal(TestData.Backend.Store.Catalogue.Firmware.Version, configuration.Data.NewerFirmware);
        Assert.Contains(TestData.Backend.Store.Users, u => u.Devices.Any(d => d.Id == uid && d.FirmwareVersion == version));
    }

    [Fact]
    public async Task AFullFirmwareUpdateLeavesTheDriveOnTheNewVersion()
    {
        var (uid, _) = await ConnectAndRegisterAsync();
        var newer = (await _api.GetDeviceConfigurationAsync(uid)).Data.NewerFirmware;
        var bin = (await _api.GetNewFirmwareBinAsync(uid, newer)).Data;
        var result = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        // The progress handlers keep only the last percent for each module. The assert below then
        // checks that the main upload and both FlexRay uploads reached 100.
        float main = 0, flex1 = 0, flex2 = 0;
        _devices.FirmwareUploadResult += ok => result.TrySetResult(ok);
        _devices.FirmwareUploadProgressUpdated += p => main = p.ProgressPercent;
        _devices.FirmwareFlex1UploadProgressUpdated += p => flex1 = p.ProgressPercent;
        _devices.FirmwareFlex2UploadProgressUpdated += p => flex2 = p.ProgressPercent;

        Assert.True(await _devices.SwitchToBootFW());
        await _devices.UploadFirmwareAsync(bin, Modules.All);

        Assert.True(await result.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        Assert.Equal([100f, 100f, 100f], [main, flex1, flex2]);
        var info = await InfoAsync();
        // After the upload, info must show the working firmware type, the new version and both
        // FlexRay parts ready. Registering that version must then leave no update available.
        Assert.Equal(FWType_e.FwtWorkFw, info.FWType);
        Assert.Equal(newer, VersionConverter.ConvertToVersionString(info.Info.FWVer));
        Assert.True(info.Info.Flexray1Ready && info.Info.Flexray2Ready);
        Assert.True((await _api.RegisterDeviceAsync(uid, newer)).IsSuccess);
        Assert.False((await _api.GetDeviceConfigurationAsync(uid)).Data.UpdateAvailable);
    }

    [Fact]
    public async Task AnImageTheDriveRefusesFailsTheUpdateAndARoutineOnItsBootloaderFailsWithTheServiceMessage()
    {
        var (uid, _) = await ConnectAndRegisterAsync();
        var bin = (await _api.GetNewFirmwareBinAsync(uid, (await _api.GetDeviceConfigurationAsync(uid)).Data.NewerFirmware)).Data;
        var image = Convert.FromBase64String(bin.MainFirmwareData);
        image[0] ^= 0xFF; // a broken header: the drive will not start the image and stays in its bootloader
        (bin.MainFirmwareData, bin.FlexRayFirmware1Data, bin.FlexRayFirmware2Data) = (Convert.ToBase64String(image), null, null);
        var result = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        _devices.FirmwareUploadResult += ok => result.TrySetResult(ok);

        Assert.True(await _devices.SwitchToBootFW());
        await _devices.UploadFirmwareAsync(bin, Modules.All);

        Assert.False(await result.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        // The first allowed routine is used, so the failure cannot come from missing rights but
        // only from the drive staying in its bootloader.
        var request = new LaunchRoutineRequest { Routine = _app.Settings.UserAllowedRoutines.First(), Payload = new Payload() };
        request.ControlId = request.Routine + "_run";
        var error = await Assert.ThrowsAsync<ControlledServerErrorException>(() => _devices.ExecuteRoutineAsync(uid, request));
        Assert.StartsWith("The drive failed", error.Message);
    }

    [Fact]
    public async Task ARoutineRunsItsStepsToTheEndAndALockedOneFails()
    {
        var (uid, _) = await ConnectAndRegisterAsync();
        var progress = new List<RoutineProgressInfo>();
        _devices.ProgressUpdated += progress.Add;
        LaunchRoutineRequest Request(string routine) => new() { Routine = routine, ControlId = routine + "_run", Payload = new Payload() };

        Assert.True(await _devices.ExecuteRoutineAsync(uid, Request(_app.Settings.UserAllowedRoutines.First())));

        Assert.True(progress.Count > 2);
        // Comparing the percents with their sorted order means they must never go down, and the
        // last one must be 100.
        Assert.Equal(progress.Select(p => p.ProgressPercent).Order(), progress.Select(p => p.ProgressPercent));
        Assert.Equal(100, progress[^1].ProgressPercent);

        // This is the first catalogue routine that is not in the user's allowed list. It must be
        // refused with CommonWrongMobileDataException instead of running.
        var locked = TestData.Backend.Store.Catalogue.Routines.First(r => !_app.Settings.UserAllowedRoutines.Contains(r.Rid)).Rid;
        await Assert.ThrowsAsync<CommonWrongMobileDataException>(() => _devices.ExecuteRoutineAsync(uid, Request(locked)));
    }

    [Fact]
    public async Task AReplyWithABadCrcIsRefused()
    {
        await ConnectAsync();
        var error = new TaskCompletionSource<Exception>(TaskCreationOptions.RunContinuationsAsynchronously);
        var infos = 0;
        _devices.OnDeviceErrorOccurred += e => error.TrySetResult(e);
        _devices.GetInfoDataReceived += _ => infos++;
        // Only the next reply is spoiled. The GetInfo below must end in a CrcValidationException
        // through OnDeviceErrorOccurred with no info delivered, and the InfoAsync at the end shows
        // that the connection still works afterwards.
        _drive.GarbleNextReply = true;

        _devices.GetInfo();

        Assert.IsType<CrcValidationException>(await error.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        Assert.Equal(0, infos);
        Assert.NotNull((await InfoAsync()).Info);
    }
}
