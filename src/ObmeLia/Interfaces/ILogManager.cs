/*
 * Defines the app's logger, gated by CurrentLevel, with Minimal, Summary and Verbose message
 * methods. It also has structured entries for firmware chunk transfers per channel (default 0),
 * for module start and completion, and for payloads moving between device, app and server.
 * LogOperation and LogOperationAsync take the work as a delegate, and the async form returns that
 * delegate's result type. The remaining members read, share and clear the stored log.
 */
using ObmeLia.Enums;
using System;
using System.Threading.Tasks;

namespace ObmeLia.Interfaces
{
    public interface ILogManager
    {
        LogLevel CurrentLevel { get; }
        void LogMinimal(string message);
        void LogSummary(string message);
        void LogVerbose(string message);
        void LogFeedback(string ticketId, string trackingNumber, string title, string feedback);
        void LogUserActions();
        void LogUserRoutineActions(string routineId, string controlId, string partName);
        void LogChunkResult(int chunkIndex, int totalChunks, bool success, int channel = 0, string status = "");
        void LogChunkSent(int chunkIndex, int totalChunks, int size, int channel = 0);
        /// <summary>
        /// seq and dropped default to -1 and status to an empty string, so callers can omit values
        /// they do not track.
        /// </summary>
        void LogChunkReceived(int chunkIndex, int totalChunks, string status, int channel = 0, int seq = -1, int dropped = -1);
        void LogModuleStart(string module, int size);
        void LogModuleComplete(string module, bool success);
        void LogError(string message, Exception ex = null);
        void LogOperation(string message, Action operation);
        Task<T> LogOperationAsync<T>(string message, Func<Task<T>> operation, bool logResponse = false);
        void StartCycle(string status, string userMessage, int progress);
        void LogDeviceRequest(object requestPayload);
        void LogDeviceToApp(object deviceData);
        void LogAppToServer(object appData);
        void LogServerToApp(object serverData);
        void LogServerRequest(object requestPayload);
        Task ShareLogAsync();
        string GetLogContents();
        string GetLogPath();
        void ClearLog();
        void LogTooManyRequests();
    }

}
