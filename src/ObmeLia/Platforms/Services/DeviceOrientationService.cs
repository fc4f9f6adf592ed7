/*
 * Reports the main display's orientation in the app's own orientation enum by translating the MAUI
 * display value read from DeviceDisplay.
 */
using ObmeLia.Enums;
using ObmeLia.Interfaces;

namespace ObmeLia.Platforms.Services;

public class DeviceOrientationService : IDeviceOrientationService
{
    /// <summary>
    /// Evaluated on every read, so it reflects the display at that moment rather than a cached
    /// value.
    /// </summary>
    public DeviceOrientations CurrentOrientation => GetCurrentOrientation();

    private DeviceOrientations GetCurrentOrientation()
    {
        var currentOrientation = DeviceDisplay.Current.MainDisplayInfo.Orientation;

        // Unknown, and any value not listed here, maps to Undefined.
        return currentOrientation switch
        {
            DisplayOrientation.Portrait => DeviceOrientations.Portrait,
            DisplayOrientation.Landscape => DeviceOrientations.Landscape,
            DisplayOrientation.Unknown => DeviceOrientations.Undefined,
            _ => DeviceOrientations.Undefined
        };
    }

    public void LockOrientation()
    {
    }

    public void LockOrientation(DeviceOrientations orientation)
    {
    }

    public void UnlockOrientation()
    {
    }

    public void AllowLandscapeOrientations()
    {
        throw new NotImplementedException();
    }
}
