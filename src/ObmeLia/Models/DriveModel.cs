/*
 * Describes one drive for display, bundling identity, firmware, signal and connection state with
 * an optional BLE device handle and configuration. Only Version and IsUpdateAvailable are
 * generated observable properties that raise change notifications. The plain setters do not raise
 * them, so bound views see those new values only when read again. Icon turns stored Base64 data
 * into an image and falls back to a bundled default.
 */
using Plugin.BLE.Abstractions.Contracts;
using ObmeLia.ApplicationResources;
using ObmeLia.Enums;

namespace ObmeLia.Models;

public partial class DriveModel : ObservableObject
{
    public string? Id { get; set; }

    public string? ModelId { get; set; }

    public string? Name { get; set; }
    
    public string? Model { get; set; }
    
    public string? IconAsBase64 { get; set; }
    
    public IDevice? NativeDevice { get; set; }
    
    public string? LastKnownVersion { get; set; }
    
    public string? NewerFirmware { get; set; } = null;
    
    public string? NewerFirmwareDescription { get; set; } = null;

    /// <summary>
    /// string.Format inserts an empty string in the placeholder when LastKnownVersion is null.
    /// </summary>
    public string LastKnownVersionString => string.Format(AppResources.LastKnownVersion, LastKnownVersion);

    public bool AreFlexesBroken { get; set; }
    
    public SignalStrength SignalStrength { get; set; }

    public bool IsWorkFWState { get; set; } = true;
    
    public DeviceStatusState State { get; set; }
    
    public string? UpdateDate { get; set; }
    
    public bool IsConnected { get; set; }

    public ConfigurationModel? ConfigurationModel { get; set; }

    [ObservableProperty]
    private string? _version;

    [ObservableProperty]
    private bool _isUpdateAvailable;

    public ImageSource Icon 
    {
        get 
        {
            // ✅ Если есть иконка в Base64, используем её
            if (!string.IsNullOrEmpty(IconAsBase64))
            {
                try
                {
                    byte[] imageBytes = Convert.FromBase64String(IconAsBase64);
                    // The factory opens a new MemoryStream over the same decoded bytes on each
                    // load, so repeated loads never share a consumed stream.
                    return ImageSource.FromStream(() => new MemoryStream(imageBytes));
                }
                catch
                {
                    // Malformed Base64 makes FromBase64String throw, so bad data shows the default
                    // image instead of failing the getter.
                    return ImageSource.FromFile("drive_default.png");
                }
            }

            // ✅ Если изображения нет, грузим стандартное
            return ImageSource.FromFile("drive_default.png");
        }
    }
}
