// Stand-in for Essentials' Share: records the last request instead of opening the system share sheet.
namespace Microsoft.Maui.ApplicationModel.DataTransfer;

public class ShareFile(string fullPath)
{
    public string FullPath { get; } = fullPath;
}

public class ShareFileRequest
{
    public string? Title { get; set; }
    public ShareFile? File { get; set; }
}

public interface IShare
{
    Task RequestAsync(ShareFileRequest request);
}

public static class Share
{
    public static IShare Default { get; } = new Recorder();
    public static ShareFileRequest? LastRequest { get; private set; }

    public static Task RequestAsync(ShareFileRequest request) => Default.RequestAsync(request);

    class Recorder : IShare
    {
        public Task RequestAsync(ShareFileRequest request)
        {
            LastRequest = request;
            return Task.CompletedTask;
        }
    }
}
