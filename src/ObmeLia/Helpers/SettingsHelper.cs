/*
 * Opens the system settings through the "ms-settings:" URI with MAUI Launcher, and writes any
 * failure to the console without rethrowing.
 */
using Microsoft.Maui.ApplicationModel;

namespace ObmeLia.Helpers {
    public static class SettingsHelper {
        public static async Task OpenDeviceSettingsAsync() {
            try {
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("ms-settings:");
            } catch (Exception ex) {
                Console.WriteLine($"Error opening settings: {ex.Message}");
            }
        }

    }
}
