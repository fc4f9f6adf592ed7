/*
 * Shared base for platform phone actions. Subclasses implement settings navigation, store opening
 * and Bluetooth or location access, while storage permission handling is provided here through
 * MAUI's permission API and can be overridden. The storage request handles read before write and
 * succeeds only when both end up granted.
 */
namespace ObmeLia.Services.PhoneAction;

using Permissions = Microsoft.Maui.ApplicationModel.Permissions;

public abstract class BasePhoneActionService : IPhoneActionService
{
    public abstract bool IsLocationAvailable();

    public abstract Task OpenBluetoothSettingsAsync();

    public abstract Task OpenAppInStoreAsync();

    public abstract Task OpenLocationSettingsAsync();

    public abstract Task<bool> RequestBluetoothAccessAsync(bool promptInformation);

    public abstract Task<bool> HaveBluetoothAccessAsync();

    public abstract Task<bool> HaveLocationAccessAsync();

    public abstract Task OpenApplicationSettingsAsync();

    public abstract Task<bool> RequestLocationAccessAsync(bool promptInformation);

    public virtual async Task<bool> RequestStoragePermissionAsync()
    {
        // On Android 13 and later it returns true at once, skipping both the read and write checks
        // and their prompts.
        if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.Version >= new Version("13.0"))
        {
            return true;
        }

        // Checking first means a prompt appears only when the permission is not already granted.
        PermissionStatus statusReadPermission = await Permissions.CheckStatusAsync<Permissions.StorageRead>();

        if (statusReadPermission != PermissionStatus.Granted)
        {
            statusReadPermission = await Permissions.RequestAsync<Permissions.StorageRead>();
        }

        PermissionStatus statusWritePermission = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

        if (statusWritePermission != PermissionStatus.Granted)
        {
            statusWritePermission = await Permissions.RequestAsync<Permissions.StorageWrite>();
        }

        // Example: read granted and write denied after its prompt gives false.
        return
            statusReadPermission == PermissionStatus.Granted &&
            statusWritePermission == PermissionStatus.Granted;
    }
}
