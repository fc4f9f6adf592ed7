// Stand-in for Microsoft.Maui.Controls.ImageSource: keeps the file name or the stream factory.
namespace Microsoft.Maui.Controls;

public class ImageSource
{
    public string? File { get; private init; }
    public Func<Stream>? Stream { get; private init; }

    public static ImageSource FromFile(string file) => new() { File = file };
    public static ImageSource FromStream(Func<Stream> stream) => new() { Stream = stream };

    public static implicit operator ImageSource(string file) => FromFile(file);
}
