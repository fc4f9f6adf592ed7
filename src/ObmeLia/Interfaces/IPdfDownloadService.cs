/*
 * Contract with one asynchronous method taking a URL and returning a string.
 */
namespace ObmeLia.Interfaces
{
    public interface IPdfDownloadService
    {
        Task<string> DownloadAndSavePdfAsync(string url);
    }
}
