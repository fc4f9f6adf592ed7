/*
 * Downloads a URL through one HttpClient held by the instance and saves the body to a new
 * GUID-named .pdf file in the temp directory, returning its path. A non-success status throws from
 * EnsureSuccessStatusCode, and any media type other than application/pdf, including a missing
 * header, throws before the body is read.
 */
using ObmeLia.Interfaces;

namespace ObmeLia.Services;

public class PdfDownloadService : IPdfDownloadService
{
    private readonly HttpClient _httpClient;

    public PdfDownloadService()
    {
        _httpClient = new HttpClient();
    }

    public async Task<string> DownloadAndSavePdfAsync(string url)
    {
        using var response = await _httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
        response.EnsureSuccessStatusCode();

        var contentType = response.Content.Headers.ContentType?.MediaType;
        if (contentType != "application/pdf")
        {
            throw new InvalidOperationException("URL не возвращает PDF-файл.");
        }

        var pdfBytes = await response.Content.ReadAsByteArrayAsync();
        var fileName = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.pdf");
        await File.WriteAllBytesAsync(fileName, pdfBytes);
        return fileName;
    }
}
