/*
 * Decodes base64 text into an image source backed by in-memory bytes.
 */
using System;
using System.IO;
using Microsoft.Maui.Controls;

namespace ObmeLia.Helpers;

public static class ImageHelper
{
    public static ImageSource Base64ToImageSource(string base64String)
    {
        byte[] imageBytes = Convert.FromBase64String(base64String);
        // Each load gets a new stream over the same bytes.
        return ImageSource.FromStream(() => new MemoryStream(imageBytes));
    }
}
