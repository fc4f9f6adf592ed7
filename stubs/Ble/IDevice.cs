// Stand-in for Plugin.BLE's IDevice (Plugin.BLE.Abstractions.Contracts): the members the app calls.
namespace Plugin.BLE.Abstractions.Contracts;

public interface IDevice
{
    Guid Id { get; }

    string Name { get; }
}
