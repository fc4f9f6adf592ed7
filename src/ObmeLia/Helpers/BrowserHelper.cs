/*
 * Opens a web address in the system browser and rejects blank input before any parsing.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel; // Для Browser
using Microsoft.Maui.Controls;

namespace ObmeLia.Helpers;

public static class BrowserHelper
{
    public static async Task OpenUrlAsync(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            throw new ArgumentException("URL cannot be null or empty", nameof(url));
        }

        try
        {
            var uri = new Uri(url);
                await Browser.OpenAsync(uri);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Failed to open URL: {ex.Message}");
            // The bare rethrow keeps the original stack trace, so callers still get the parse or
            // launch failure after it is logged.
            throw;
        }
    }
}
