namespace Common.Utilities.Logging
{
    /// <summary>
    /// How serious a log entry is.
    /// </summary>
    public enum LogSeverity
    {
        Information,
        Warning,
        Error,
        Exception
    }
}
