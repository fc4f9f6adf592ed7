// Stand-in for Plugin.BLE's entry point and the phone's radio: Bluetooth is on until a test switches it, a scan
// finds the simulated drives in range, connecting takes a moment and can be cancelled, disconnect works on them,
// and a drive that reboots drops its link.
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE;

public static class CrossBluetoothLE
{
    /// <summary>The radio, with one drive in range; a test may put a fresh one in place.</summary>
    public static IBluetoothLE Current { get; set; } = new BluetoothLE(new SimulatedDrive());
}

public sealed class BluetoothLE(params SimulatedDrive[] inRange) : IBluetoothLE
{
    BluetoothState _state = BluetoothState.On;

    public event EventHandler<BluetoothStateChangedArgs>? StateChanged;

    /// <summary>The radio's state; a test may switch it off and on, which raises StateChanged.</summary>
    public BluetoothState State
    {
        get => _state;
        set
        {
            _state = value;
            StateChanged?.Invoke(this, new BluetoothStateChangedArgs { NewState = value });
        }
    }

    public bool IsOn => State == BluetoothState.On;
    public IAdapter Adapter { get; } = new Adapter(inRange);
}

sealed class Adapter(SimulatedDrive[] inRange) : IAdapter
{
    readonly List<IDevice> _discovered = [];

    public event EventHandler<DeviceEventArgs>? DeviceDiscovered;
    public event EventHandler<DeviceErrorEventArgs>? DeviceConnectionLost;

    public IReadOnlyList<IDevice> DiscoveredDevices => _discovered;

    public Task StartScanningForDevicesAsync()
    {
        _discovered.Clear();
        foreach (var drive in inRange)
        {
            _discovered.Add(drive);
            DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = drive });
        }
        return Task.CompletedTask;
    }

    public Task StopScanningForDevicesAsync() => Task.CompletedTask;

    public async Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default)
    {
        await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken);
        ((SimulatedDrive)device).Connect(this);
    }

    public Task DisconnectDeviceAsync(IDevice device)
    {
        ((SimulatedDrive)device).Disconnect();
        return Task.CompletedTask;
    }

    internal void LinkLost(SimulatedDrive drive) => DeviceConnectionLost?.Invoke(this, new DeviceErrorEventArgs { Device = drive });
}
