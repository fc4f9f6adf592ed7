// Stand-in for Plugin.BLE's device, service and characteristic contracts (Plugin.BLE.Abstractions.Contracts):
// the members the app calls.
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions.Contracts;

public interface IDevice
{
    Guid Id { get; }

    string Name { get; }

    DeviceState State { get; }

    Task<IService?> GetServiceAsync(Guid id, CancellationToken cancellationToken = default);
}

public interface IService
{
    Task<ICharacteristic?> GetCharacteristicAsync(Guid id, CancellationToken cancellationToken = default);
}

public interface ICharacteristic
{
    event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;
    byte[] Value { get; }
    bool CanWrite { get; }
    bool CanUpdate { get; }
    Task<int> WriteAsync(byte[] data);
    Task StartUpdatesAsync();
    Task StopUpdatesAsync();
}
