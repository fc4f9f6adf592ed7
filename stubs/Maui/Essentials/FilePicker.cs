// Stand-in for Essentials' FilePicker: no dialog; it hands back the files a caller put in Picked (then clears it).
using Microsoft.Maui.Devices;

namespace Microsoft.Maui.Storage;

public class FileResult(string fullPath)
{
    public string FullPath { get; } = fullPath;
    public string FileName => Path.GetFileName(FullPath);
    public string? ContentType => Path.GetExtension(FullPath).ToLowerInvariant() switch
    {
        ".png" => "image/png", ".jpg" or ".jpeg" => "image/jpeg", ".gif" => "image/gif", ".bmp" => "image/bmp",
        _ => "application/octet-stream",
    };
}

public class FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes)
{
    public IDictionary<DevicePlatform, IEnumerable<string>> FileTypes { get; } = fileTypes;
}

public class PickOptions
{
    public string? PickerTitle { get; set; }
    public FilePickerFileType? FileTypes { get; set; }
}

public interface IFilePicker
{
    Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions? options = null);
}

public static class FilePicker
{
    public static IFilePicker Default { get; } = new Picker();
    public static List<string> Picked { get; } = new();

    class Picker : IFilePicker
    {
        public Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions? options = null)
        {
            // PickerTitle and FileTypes are ignored here, where MAUI uses them to title and filter
            // the dialog.
            var files = Picked.Select(p => new FileResult(p)).ToList();
            Picked.Clear();
            return Task.FromResult<IEnumerable<FileResult>>(files);
        }
    }
}
