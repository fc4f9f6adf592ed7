/*
 * Keeps an in-memory text log of the app's run, fed by level-gated helpers that add timestamped
 * lines, framed banners and indented JSON payloads. On construction it reads AppLog.txt from the
 * cache directory, trims it to the last two sessions, writes the trimmed text back, seeds the
 * buffer with it and then opens a new session with a header and device details. Every change to
 * the buffer happens inside a lock on _logLock, so calls from several threads interleave only
 * between locked blocks. The file is rewritten from the buffer only when GetLogPath or
 * ShareLogAsync runs, and the level is read from settings on every call.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using ObmeLia.Enums;
using ObmeLia.Interfaces;
using Refit;
using System.Diagnostics;
using System.Text;

namespace ObmeLia.Services;

public class LogManager : ILogManager
{
    private readonly ISettingsService _settingsService;
    /// <summary>
    /// Holds the earlier sessions followed by the current one; nothing flushes it automatically, so
    /// new entries reach AppLog.txt only through GetLogPath or ShareLogAsync.
    /// </summary>
    private readonly StringBuilder _logBuilder;
    /// <summary>
    /// Supplies millisecond offsets for LogOperation and LogOperationAsync; it is started once in
    /// StartLog and never stopped or reset.
    /// </summary>
    private readonly Stopwatch _stopwatch;
    /// <summary>
    /// Absolute path inside the cache directory, so later Path.Combine calls with the cache
    /// directory return it unchanged.
    /// </summary>
    private string _logFilePath;

    /// <summary>
    /// Guards _logBuilder, since StringBuilder is not thread-safe.
    /// </summary>
    private readonly object _logLock = new object();

    /// <summary>
    /// Not cached: each check reads the persisted setting, so a level change applies to the next
    /// call without recreating this object.
    /// </summary>
    public LogLevel CurrentLevel { get => _settingsService.CurrentLogLevel; } // Track current level
    private bool _isInitialized = false;

    public LogManager(ISettingsService settingsService)
    {
        _settingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
        _logBuilder = new StringBuilder();
        _stopwatch = new Stopwatch();
        _logFilePath = Path.Combine(FileSystem.CacheDirectory, "AppLog.txt");

        // Read last session from file and set only last 2 sessions.
        string filteredContent = ManageSessionLogsAndGetContent();
        // Earlier sessions come first in the buffer, then a blank line, then the new session
        // header written by StartLog.
        if (!string.IsNullOrEmpty(filteredContent))
        {
            lock (_logLock)
            {
                _logBuilder.AppendLine(filteredContent.TrimEnd());
                _logBuilder.AppendLine(); // Add a blank line for separation
            }
        }

        // Must run after the seeding above so the new session header follows the earlier sessions.
        StartLog();
    }

    /// <summary>
    /// Example: a file holding sessions A, B and C splits into three parts, keeps B and C, and is
    /// rewritten as the separator, B, the separator, C and a trailing newline; that same text
    /// without the trailing newline is returned. Any exception while reading or writing yields an
    /// empty string, so the new session starts with no history.
    /// </summary>
    private string ManageSessionLogsAndGetContent()
    {
        try
        {
            if (!File.Exists(_logFilePath))
                return string.Empty;

            string fileContent = File.ReadAllText(_logFilePath);

            // Split sessions properly using the separator
            string sessionSeparator = "=== SESSION START ===";
            // Text before the first separator counts as a session of its own, and parts that are
            // blank after trimming line breaks are dropped.
            List<string> sessions = fileContent.Split(new[] { sessionSeparator }, StringSplitOptions.RemoveEmptyEntries)
                                                .Select(p => p.Trim('\r', '\n')) // Trim any leading/trailing line breaks
                                                .Where(p => !string.IsNullOrWhiteSpace(p))
                                                .ToList();

            if (sessions.Count == 0)
                return string.Empty;

            // Keep only the last 2 sessions
            if (sessions.Count > 2)
                sessions = sessions.Skip(sessions.Count - 2).ToList();

            // Rebuild the log content, ensuring proper separation
            string filteredContent = string.Join(Environment.NewLine + sessionSeparator + Environment.NewLine,
                                                 sessions.Select(p => p.Trim()));

            // Ensure new session always starts after a clean separator
            filteredContent = sessionSeparator + Environment.NewLine + filteredContent;

            // Save filtered content back to the file
            File.WriteAllText(_logFilePath, filteredContent + Environment.NewLine);

            return filteredContent;
        }
        catch
        {
            return string.Empty;
        }
    }



    /// <summary>
    /// The _isInitialized flag lets this run at most once per instance and is set before the Off
    /// check, so a session started at Off gets no header and no running stopwatch, even if the
    /// level is raised later.
    /// </summary>
    private void StartLog()
    {
        if (_isInitialized) return;
        _isInitialized = true;

        if (CurrentLevel == LogLevel.Off) return;

        // Start Session
        _stopwatch.Start();
        lock (_logLock)
        {
            _logBuilder.AppendLine("=== SESSION START ===");
            _logBuilder.AppendLine($"Start Time: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
        }
        // Goes through LogMinimal, so device details appear only at Minimal or above, after the
        // header.
        LogDeviceInfo();
    }

    /// <summary>
    /// Writes regardless of CurrentLevel, even at Off; the from and to values are read from
    /// settings, so they must be set before this call.
    /// </summary>
    public void LogUserActions()
    {        
        lock (_logLock)
        {
            _logBuilder.AppendLine("===========================================================");
            _logBuilder.AppendLine($" User goes from: {_settingsService.LogUserNavigateFrom} ");
            _logBuilder.AppendLine($" User goes to: {_settingsService.LogUserNavigateTo} ");
            _logBuilder.AppendLine("===========================================================");
            _logBuilder.AppendLine();
        }
    }



    private void LogDeviceInfo()
    {
        string os = DeviceInfo.Platform.ToString();
        string osVersion = DeviceInfo.VersionString;
        string appVersion = AppInfo.VersionString;
        string build = AppInfo.BuildString;

        LogMinimal($"OS: {os} | OS Version: {osVersion} | App: {appVersion} (Build {build})");
    }

    /// <summary>
    /// Each level helper only filters and AppendLog adds the timestamp and takes the lock:
    /// LogMinimal writes at Minimal and above, LogSummary at Routine and above, LogVerbose at Full
    /// and above.
    /// </summary>
    public void LogMinimal(string message)
    {
        if (CurrentLevel < LogLevel.Minimal) return;
        AppendLog(message);
    }

    public void LogSummary(string message)
    {
        if (CurrentLevel < LogLevel.Routine) return;
        AppendLog(message);
    }

    public void LogVerbose(string message)
    {
        if (CurrentLevel < LogLevel.Full) return;
        AppendLog(message);
    }

    /// <summary>
    /// Example: chunkIndex 3, totalChunks 10, success false, channel 2 and status "timeout" give
    /// "Chunk 3/10 (Ch 2): FAILED | timeout"; a channel of 0 or less drops the channel part and an
    /// empty status drops the suffix.
    /// </summary>
    public void LogChunkResult(int chunkIndex, int totalChunks, bool success, int channel = 0, string status = "")
    {
        if (CurrentLevel < LogLevel.Minimal) return;
        string chStr = channel > 0 ? $" (Ch {channel})" : "";
        string res = success ? "OK" : "FAILED";
        string stStr = string.IsNullOrEmpty(status) ? "" : " | " + status;
        LogMinimal($"Chunk {chunkIndex}/{totalChunks}{chStr}: {res}{stStr}");
    }

    public void LogChunkSent(int chunkIndex, int totalChunks, int size, int channel = 0)
    {
        if (CurrentLevel < LogLevel.Routine) return;
        string ch = channel > 0 ? $"Ch{channel}" : "Main";
        LogSummary($"Sent Chunk {chunkIndex}/{totalChunks} [{size} bytes] {ch}");
    }

    /// <summary>
    /// Seq is shown for any value from 0 up, while Dropped is shown only above 0; example: chunk 4
    /// of 10 on channel 1 with status ok and seq 0 gives "Recv Chunk 4/10 Ch1: ok | Seq=0".
    /// </summary>
    public void LogChunkReceived(int chunkIndex, int totalChunks, string status, int channel = 0, int seq = -1, int dropped = -1)
    {
        if (CurrentLevel < LogLevel.Routine) return;
        string ch = channel > 0 ? $"Ch{channel}" : "Main";
        string seqStr = seq >= 0 ? $" | Seq={seq}" : "";
        string dropStr = dropped > 0 ? $" | Dropped={dropped}" : "";
        LogSummary($"Recv Chunk {chunkIndex}/{totalChunks} {ch}: {status}{seqStr}{dropStr}");
    }

    public void LogModuleStart(string module, int size)
    {
        if (CurrentLevel < LogLevel.Minimal) return;
        LogMinimal($"Starting update: {module} ({size} bytes)");
    }

    public void LogModuleComplete(string module, bool success)
    {
        if (CurrentLevel < LogLevel.Minimal) return;
        LogMinimal($"Update {module}: {(success ? "SUCCESS" : "FAILED")}");
    }

    /// <summary>
    /// Writes at every level except Off, with its own timestamp and blank lines around the entry; a
    /// null StackTrace, as on an exception that was never thrown, appends an empty line.
    /// </summary>
    public void LogError(string message, Exception? ex = null)
    {
        if (CurrentLevel == LogLevel.Off) return;

        lock (_logLock)
        {
            string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            _logBuilder.AppendLine();
            _logBuilder.AppendLine($"{timestamp} [ERROR] {message}");
            if (ex != null)
            {
                _logBuilder.AppendLine($"Exception: {ex.GetType().Name}: {ex.Message}");
                _logBuilder.AppendLine("Stack Trace:");
                _logBuilder.AppendLine(ex.StackTrace);
            }
            _logBuilder.AppendLine();
        }
    }

    /// <summary>
    /// Runs the operation whatever the level, then passes the elapsed time to LogSummary, which may
    /// drop it; if the operation throws, the exception propagates and nothing is logged. Example:
    /// stopwatch at 1200ms before and 1450ms after gives "message [250ms]".
    /// </summary>
    public void LogOperation(string message, Action operation)
    {
        long startTime = _stopwatch.ElapsedMilliseconds;
        operation();
        long duration = _stopwatch.ElapsedMilliseconds - startTime;
        LogSummary($"{message} [{duration}ms]");
    }

    // Log Async wrapper - also logs the response in verbose mode when requested
    public async Task<T> LogOperationAsync<T>(string message, Func<Task<T>> operation, bool logResponse = false)
    {
        // Below Routine the summary would be discarded, so the operation is awaited without
        // timing.
        if (CurrentLevel < LogLevel.Routine) return await operation();

        long start = _stopwatch.ElapsedMilliseconds;
        T result = await operation();
        long duration = _stopwatch.ElapsedMilliseconds - start;
        LogSummary($"{message} [{duration}ms]");

        // The payload is serialized while the lock is held, so a large result delays other
        // writers; a serialization error is caught and replaced by a marker line.
        if (logResponse && CurrentLevel >= LogLevel.Full)
        {
            lock (_logLock)
            {
                _logBuilder.AppendLine($"Response Payload:");
                try
                {
                    _logBuilder.AppendLine(Newtonsoft.Json.JsonConvert.SerializeObject(result, Newtonsoft.Json.Formatting.Indented));
                }
                catch
                {
                    _logBuilder.AppendLine("[Serialization failed]");
                }
                _logBuilder.AppendLine();
            }
        }

        return result;
    }

    public void StartCycle(string status, string userMessage, int progress)
    {
        if (CurrentLevel < LogLevel.Minimal) return;
        lock (_logLock)
        {
            _logBuilder.AppendLine("===========================================================");
            _logBuilder.AppendLine($" Cycle | Status: {status} | Progress: {progress}% ");
            _logBuilder.AppendLine($" User: {userMessage} ");
            _logBuilder.AppendLine("===========================================================");
            _logBuilder.AppendLine();
        }
    }

    /// <summary>
    /// Serialization here has no try/catch, so a JsonConvert exception reaches the caller after the
    /// header line is already in the buffer.
    /// </summary>
    public void LogDeviceRequest(object requestPayload)
    {
        if (CurrentLevel < LogLevel.Full) return;

        lock (_logLock)
        {
            _logBuilder.AppendLine("=== Request to Device ===");
            _logBuilder.AppendLine(Newtonsoft.Json.JsonConvert.SerializeObject(requestPayload, Newtonsoft.Json.Formatting.Indented));
            _logBuilder.AppendLine();
        }
    }

    public void LogDeviceToApp(object deviceData)
    {
        if (CurrentLevel < LogLevel.Full) return;

        lock (_logLock)
        {
            _logBuilder.AppendLine("=== Data from Device ===");
            _logBuilder.AppendLine(Newtonsoft.Json.JsonConvert.SerializeObject(deviceData, Newtonsoft.Json.Formatting.Indented));
            _logBuilder.AppendLine();
        }
    }

    public void LogAppToServer(object appData)
    {
        if (CurrentLevel < LogLevel.Full) return;

        // The label is written through LogVerbose under its own lock, so another thread's entry
        // can land between it and the payload below.
        LogVerbose("Mobile App → Server (API)");

        lock (_logLock)
        {
            _logBuilder.AppendLine(Newtonsoft.Json.JsonConvert.SerializeObject(appData, Newtonsoft.Json.Formatting.Indented));
            _logBuilder.AppendLine();
        }
    }

    public void LogServerToApp(object serverData)
    {
        if (CurrentLevel < LogLevel.Full) return;

        LogVerbose("Server (API) → Mobile App");

        lock (_logLock)
        {
            _logBuilder.AppendLine(Newtonsoft.Json.JsonConvert.SerializeObject(serverData, Newtonsoft.Json.Formatting.Indented));
            _logBuilder.AppendLine();
        }
    }

    public void LogServerRequest(object requestPayload)
    {
        if (CurrentLevel < LogLevel.Full) return;

        LogVerbose("Mobile App → Server (API)");

        lock (_logLock)
        {
            _logBuilder.AppendLine("Request Payload:");
            _logBuilder.AppendLine(Newtonsoft.Json.JsonConvert.SerializeObject(requestPayload, Newtonsoft.Json.Formatting.Indented));
            _logBuilder.AppendLine();
        }
    }

    /// <summary>
    /// Like LogUserActions and LogFeedback, this ignores CurrentLevel and writes even at Off.
    /// </summary>
    public void LogUserRoutineActions(string routineId, string controlId, string partName)
    {
        lock (_logLock)
        {
            _logBuilder.AppendLine("===========================================================");
            _logBuilder.AppendLine($" User launches the routine");
            _logBuilder.AppendLine($" Routine Id: {routineId} ");
            _logBuilder.AppendLine($" Control Id: {controlId} ");
            _logBuilder.AppendLine($" Part Name: {partName} ");
            _logBuilder.AppendLine("===========================================================");
            _logBuilder.AppendLine();
        }
    }

    public void LogFeedback(string ticketId, string trackingNumber, string title, string feedback)
    {
        lock (_logLock)
        {
            _logBuilder.AppendLine("===========================================================");
            _logBuilder.AppendLine($" Ticket Id: {ticketId} ");
            _logBuilder.AppendLine($" Tracking Number: {trackingNumber} ");
            _logBuilder.AppendLine($" Title: {title} ");
            _logBuilder.AppendLine($" User Feedback: {feedback} ");
            _logBuilder.AppendLine("===========================================================");
            _logBuilder.AppendLine();
        }
    }

    /// <summary>
    /// Because _logFilePath is absolute, Path.Combine returns it unchanged and this overwrites
    /// AppLog.txt with the buffer, which already contains the trimmed earlier sessions, so that
    /// history is kept.
    /// </summary>
    public string GetLogPath()
    {
        //Write current logs from RAM -> file (for sharing)
        string path = Path.Combine(FileSystem.CacheDirectory, _logFilePath);
        string current;
        // The buffer is copied under the lock and written outside it, so file I/O does not hold up
        // other log calls.
        lock (_logLock) { current = _logBuilder.ToString(); }

        File.WriteAllText(path, current);
        return path;
    }

    public async Task ShareLogAsync()
    {
        // At Off it returns before flushing, so nothing is written or shared.
        if (CurrentLevel == LogLevel.Off) return;
        string logFilePath = Path.Combine(FileSystem.CacheDirectory, _logFilePath);

        // SAVE RAM -> FILE before sharing
        string content;
        lock (_logLock)
        {
            content = _logBuilder.ToString();
        }
        File.WriteAllText(logFilePath, content);

        // The flush above runs first so the shared file includes the current session.
        await Share.Default.RequestAsync(new ShareFileRequest
        {
            Title = "Share Log",
            File = new ShareFile(logFilePath)
        });
    }

    /// <summary>
    /// Reads the file, not the buffer, so the current session appears only after GetLogPath or
    /// ShareLogAsync has flushed it.
    /// </summary>
    public string GetLogContents()
    {
        return File.Exists(_logFilePath) ? File.ReadAllText(_logFilePath) : string.Empty;
    }

    public void LogTooManyRequests()
    {
        LogSummary("Too many requests: the server asks to resend later");
    }

    /// <summary>
    /// File.Delete does nothing when the file is absent; no new session header follows because
    /// StartLog runs only once per instance.
    /// </summary>
    public void ClearLog()
    {
        lock (_logLock)
        {
            _logBuilder.Clear();
        }
        File.Delete(_logFilePath);
    }

    /// <summary>
    /// Produces "(yyyy-MM-dd HH:mm:ss.fff) - message" in local time; the timestamp is taken inside
    /// the lock, so buffer order matches timestamp order.
    /// </summary>
    private void AppendLog(string message)
    {
        lock (_logLock)
        {
            string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            string logEntry = $"({timestamp}) - {message}";
            _logBuilder.AppendLine(logEntry);
        }
    }
}
