/*
 * Windows implementation of the phone actions. It opens the store install link through MAUI's
 * launcher, opens the Bluetooth and radio privacy pages through ms-settings URIs, and asks the
 * Radio API for access. The access checks and location availability answer true without querying
 * the system.
 */
using ObmeLia.Services.PhoneAction;
using Windows.Devices.Radios;

namespace ObmeLia.Platforms.Services;

public class PhoneActionService : BasePhoneActionService
{
    public override async Task OpenAppInStoreAsync()
    {
        var uri = Constants.Constants.InstallWindowsAppURL;
        await Microsoft.Maui.ApplicationModel.Launcher.TryOpenAsync(uri);
    }

    public override Task OpenBluetoothSettingsAsync()
    {
        var uri = new Uri("ms-settings:bluetooth");
        return global::Windows.System.Launcher.LaunchUriAsync(uri).AsTask();
    }

    public override Task OpenApplicationSettingsAsync()
    {
        // Application settings map to the radios privacy page, where per-app radio access is
        // controlled.
        var uri = new Uri("ms-settings:privacy-radios");
        return global::Windows.System.Launcher.LaunchUriAsync(uri).AsTask();
    }

    public override async Task<bool> RequestBluetoothAccessAsync(bool promptInformation)
    {
        var accessStatus = await Radio.RequestAccessAsync();

        // Any status other than Allowed counts as no access.
        return accessStatus == RadioAccessStatus.Allowed;
    }

    public override bool IsLocationAvailable()
    {
        return true;
    }

    public override Task OpenLocationSettingsAsync()
    {
        throw new NotImplementedException();
    }

    public override Task<bool> HaveBluetoothAccessAsync()
    {
        return Task.FromResult(true);
    }

    public override Task<bool> HaveLocationAccessAsync()
    {
        return Task.FromResult(true);
    }

    public override Task<bool> RequestLocationAccessAsync(bool promptInformation)
    {
        throw new NotImplementedException();
    }
}
