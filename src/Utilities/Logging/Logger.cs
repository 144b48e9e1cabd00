using Windows.Data.Xml.Dom;
using Windows.Storage;

namespace Common.Utilities.Logging
{
    using System.Threading.Tasks;

    /// <summary>
    /// Static entry point for logging. Every call fetches the file logger instance before
    /// forwarding, so callers never hold an ILogger themselves.
    /// </summary>
    public static class Logger
    {
        private static readonly string ConfigFileName = "LoggerConfig.xml";
        private static string etw = "etw";
        private static string Type = "Type";
        private static XmlDocument _xDoc;
        private static StorageFile _File;

        // Default Logger singleton instance
        private static ILogger _instance;

        /// <summary>
        /// Awaits the instance lookup first so that _instance is set before GetDebugInfo is called
        /// on it.
        /// </summary>
        public static async Task<string> GetDebugInfo()
        {
            await InstanceAsync();
            return _instance.GetDebugInfo();
        }

        // Public methods

        /// <summary>
        /// Forwards Log Severity and Log Message to the Logger Singleton instance
        /// </summary>
        /// <param name="severity">Serevity of the message to be logged</param>
        /// <param name="message">Message oto be logged</param>
        public static async void Log(LogSeverity severity, string message)
        {
            // This method is async void, so callers cannot await it. Log writes may finish after
            // the caller continues; a failed lookup or write drops the entry, so no exception
            // reaches the synchronization context.
            try
            {
                await Logger.InstanceAsync();
                await _instance.LogAsync(severity, message);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Forwards Log Severity, Log Message and an Exception to the Logger Singleton instance
        /// </summary>
        public static async void Log(LogSeverity severity, string customMessage, System.Exception exeption)
        {
            // Same flow as the message-only overload. The exception is passed through unchanged
            // for the logger to record.
            try
            {
                await Logger.InstanceAsync();
                await _instance.LogAsync(severity, customMessage, exeption);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Reads the configuration file and returns true if the file exists and contains any valid
        /// information, specifically the type of logger to be used. Otherwise returns false.
        /// </summary>
         async static Task<bool> GetDataFromXmlAsync()
        {
            // Any failure here returns false instead of throwing: a missing file, unreadable XML,
            // or a node that is not an element.
            try
            {
                string xPath = string.Empty;
                XmlElement XEl = null;
                _File = await ApplicationData.Current.LocalFolder.GetFileAsync(ConfigFileName);
                _xDoc = await XmlDocument.LoadFromFileAsync(_File);
                xPath = "Log";
                // Looks for the root-level "Log" node. If it is absent, the method still returns
                // true as long as the file loaded.
                XEl = (XmlElement)_xDoc.SelectSingleNode(xPath);
                if (XEl != null)
                {
                    // The Type attribute is trimmed and lower-cased before comparing, so " ETW "
                    // matches "etw".
                    var ServiceOptionType = XEl.GetAttribute(Logger.Type).Trim().ToLower();
                    if (string.Equals(etw, ServiceOptionType))
                    {

                    }
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Getter for the Logger Singleton instance.
        /// </summary>
        private async static Task<ILogger> InstanceAsync()
        {
            try
            {
                // The instance is fetched again on every call rather than cached here. _instance
                // always holds the result of the latest lookup.
                _instance = await FileLogger.GetInstanceAsync();
            }
            catch (System.Exception e)
            {
                // Wraps every lookup failure in one exception type and keeps the original as
                // InnerException for diagnosis.
                throw new System.Exception("No ILogger implementation found/registered", e);
            }
            return _instance;
        }
    }
}
