/*
 * Declares permission checks and requests for Bluetooth, location and storage, plus actions that
 * open system settings or the app's store page.
 */
using System.Threading.Tasks;

namespace ObmeLia.Services.PhoneAction;

public interface IPhoneActionService
{
    /// <summary>
    /// promptInformation is true unless the caller passes false.
    /// </summary>
    Task<bool> RequestBluetoothAccessAsync(bool promptInformation = true);
    Task<bool> HaveBluetoothAccessAsync();
    
    Task<bool> HaveLocationAccessAsync();
    Task<bool> RequestLocationAccessAsync(bool promptInformation = true);
    bool IsLocationAvailable();
    Task OpenLocationSettingsAsync();
    
    Task<bool> RequestStoragePermissionAsync();
    Task OpenApplicationSettingsAsync();
    Task OpenBluetoothSettingsAsync();
    Task OpenAppInStoreAsync();
}
