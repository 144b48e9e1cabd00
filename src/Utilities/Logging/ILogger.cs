/*
 * Declares a logger that returns debug information as text and logs a message at a severity,
 * optionally with an exception.
 */
using System;
using System.Threading.Tasks;

namespace Common.Utilities.Logging
{
    /// <summary>
    /// Writes log entries somewhere.
    /// </summary>
    public interface ILogger
    {
        string GetDebugInfo();
        Task<bool> LogAsync(LogSeverity severity, string customMessage);
        Task<bool> LogAsync(LogSeverity severity, string customMessage, Exception exeption);
    }
}
