/*
 * Reports firmware upload progress as a percentage and a chunk position.
 */
namespace ObmeLia.Models;

public class FirmwareUploadProgressInfo
{
    public float ProgressPercent { get; set; }
    public int CurrentChunkIndex { get; set; }
    public int TotalChunks { get; set; }
}
