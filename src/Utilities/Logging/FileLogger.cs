/*
 * Writes formatted log messages to a daily text file in the app's local "Logs" folder through one
 * shared instance. Callers get that instance from GetInstanceAsync, which first reads
 * LoggerConfig.xml into static flags and then builds the logger. The constructor starts a
 * thread-pool loop that opens the file for appending and waits. LogAsync formats a message into a
 * framed block, enqueues it under _QueueLock and signals _resetEvent. The loop wakes, drains the
 * queue under the same lock, and writes each entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using System.Xml.Serialization;
using Windows.System.Threading;
using Windows.Storage.Streams;
using Windows.Data.Xml.Dom;
using Windows.Foundation;
using System.Threading;
 
namespace Common.Utilities.Logging
{
    class FileLogger: ILogger
    {
        #region Member
        private const string TRUE = "TRUE";


        /// <summary>
        /// The constructor replaces this default with a name built from the creation day, so the
        /// file name is fixed for the life of the instance.
        /// </summary>
        private readonly string _LogFileName = "Log.txt";
        private static FileLogger _instance;
        private static object _lock = new object();
        private static object _QueueLock=new object();
        private static string ConfigFileName = "LoggerConfig.xml";
        private static XmlDocument _xDoc;
        private static StorageFile _File;
        private static bool bUnknownEnable = false;
        private static bool bInformationEnable = false;
        private static bool bWarningEnable = false;
        private static bool _bInitial = false;

        /// <summary>
        /// An AutoResetEvent lets one wait through per Set and then resets itself. Several Set
        /// calls before the loop waits collapse into one wake-up. That loses nothing, because the
        /// loop drains the whole queue each time it wakes.
        /// </summary>
        private static AutoResetEvent _resetEvent = new AutoResetEvent(false);
        /// <summary>
        /// This is an instance field, but it is guarded by the static _QueueLock. That works
        /// because GetInstanceAsync creates only one instance.
        /// </summary>
        private Queue<string> _queue = new Queue<string>();
        #endregion
        
        #region Message log definition

        /// <summary>
        /// The placeholders are {0} time, {1} severity, {2} message and {3} stack. The brief path
        /// fills the stack with an empty string.
        /// </summary>
        private static readonly string LogMessageBrief = "=============================================\r\n"
                                                         +
                                                         "Time: {0} \r\nSeverity: {1}\r\nMessage: {2}  \r\nStack: {3}\r\n"
                                                         +
                                                         "=============================================\r\n\r\n";
        /// <summary>
        /// There are five placeholders. {3} takes the exception's Message and {4} takes its
        /// StackTrace.
        /// </summary>
        private static readonly string LogMessageException = "=============================================\r\n" +
                                                    "Time: {0} \r\nSeverity: {1}\r\nMessage: {2}\r\nException: {3}  \r\nStack: {4}\r\n" +
                                                    "=============================================\r\n\r\n";

        #endregion

        /// <summary>
        /// The config is loaded before the instance is created, so the flags are set by the time
        /// the constructor starts the writer loop. The lock only guards construction.
        /// </summary>
        public static async Task<FileLogger> GetInstanceAsync()
        {
            if (_instance == null)
            {
                if (!_bInitial)
                {
                    await GetDataFromXmlAsync();
                    // This is set even when loading returned false, so a missing or broken config
                    // is not read again.
                    _bInitial = true;
                }
                lock (_lock)
                {
                    if (_instance == null)
                        _instance = new FileLogger();
                }

            }

            return _instance;
        }

        private FileLogger()
        {
            _LogFileName = string.Format("Log_{0}.txt",DateTime.Now.ToString("yy_MM_dd"));
            // The returned action is not awaited. WriteFileAsync keeps running on a pool thread,
            // blocked on _resetEvent between batches.
            Windows.System.Threading.ThreadPool.RunAsync(this.WriteFileAsync);
        }

        #region Interface ILogger implement


        public string GetDebugInfo()
        {
            return "";
        }

        /// <summary>
        /// Returns false if the severity is rejected or anything throws. Otherwise it passes a null
        /// exception to the three-argument overload, which then uses the brief layout.
        /// </summary>
        public async Task<bool> LogAsync(LogSeverity severity, string customMessage)
        {

            try
            {
                if (!IsSettingEnabled(severity))
                    return false;
                else
                    return await LogAsync(severity, customMessage, null);
            }
            catch (Exception exception)
            {
                return false;
            }
    
        }

        /// <summary>
        /// The task completes with whether the message was queued, not whether it reached the file.
        /// Writing happens later on the loop thread.
        /// </summary>
        public Task<bool> LogAsync(LogSeverity severity, string customMessage, Exception exeption)
        {
           
                bool success = false;
                if (!IsSettingEnabled(severity))
                    return Task<bool>.Factory.StartNew(() => success);


                try
                {
                    string logMessage;
                    // With a null exception, the brief layout is used with an empty stack slot.
                    if (exeption != null)
                        logMessage = this.GetMessage(severity, customMessage, exeption);
                    else
                        logMessage = this.GetMessage(severity, customMessage);

                    success = AddLogMessageToQueue(logMessage);

                }
                catch (Exception exception)
                {
                    success = false;
                }
               
                 return Task<bool>.Factory.StartNew(()=>success);
            
        }

        #endregion

        #region Message log implement

        /// <summary>
        /// Get log content with stack dump
        /// </summary>
        private string GetMessage(LogSeverity severity, string customMessage, Exception exception)
        {
            // Only called with a non-null exception. For null it would return an empty string.
            string message = string.Empty;
            if (exception != null)
                {
                message = string.Format(LogMessageException, GetTimeStamp(), severity.ToString(), customMessage,
                                                       exception.Message, exception.StackTrace);
            }
            
            return message;
        }

        /// <summary>
        /// Get log content without stack dump
        /// </summary>
        private string GetMessage(LogSeverity severity, string customMessage)
        {   
            return GetMessage(severity,customMessage,string.Empty);
        }

        /// <summary>
        /// The third argument fills the Stack slot of the brief layout.
        /// </summary>
        private string GetMessage(LogSeverity severity, string customMessage,string stackTrace)
        {
            return string.Format(LogMessageBrief, GetTimeStamp(), severity.ToString(), customMessage, stackTrace);

        }
        private string GetTimeStamp()
        {
            // MMM gives an abbreviated month name from the current culture, so the text can differ
            // between machines.
            return DateTime.Now.ToString("MMM dd HH:mm:ss");
        }

        /// <summary>
        /// The signature matches the thread-pool work-item delegate. Any exception ends the loop
        /// and falls through to the finally block.
        /// </summary>
        public async void WriteFileAsync(IAsyncAction operation)
        {
            DataWriter writer = null;
            IOutputStream output = null;
            IRandomAccessStream fileStream = null;
            try
            {
                StorageFolder folder = ApplicationData.Current.LocalFolder;

                StorageFolder logsFolder = await folder.CreateFolderAsync("Logs", CreationCollisionOption.OpenIfExists);

                StorageFile file = await logsFolder.CreateFileAsync(_LogFileName,
                    CreationCollisionOption.OpenIfExists);

                fileStream = await file.OpenAsync(FileAccessMode.ReadWrite);

                // Positioning at the current size appends new entries after the existing contents
                // instead of overwriting them.
                output = fileStream.GetOutputStreamAt(fileStream.Size);

                writer = new DataWriter(output);

                while (true)
                {

                    _resetEvent.WaitOne(); // mean blocking thread until recieve signal 

                    List<string> messages = new List<string>();

                    // The batch is copied out under the lock and written after releasing it, so
                    // callers enqueuing messages are not held up by file I/O.
                    lock (_QueueLock)
                    {
                        while (this._queue.Count >= 1)
                        {
                            messages.Add(this._queue.Dequeue());
                        }
                    }

                    foreach (var message in messages)
                    {
                        writer.WriteString(message);
                        // StoreAsync moves the writer's buffer into the stream and FlushAsync
                        // pushes it to the file. Doing both per message gets each entry onto disk
                        // before the next one is written.
                        await writer.StoreAsync();
                        await writer.FlushAsync();

                    }

                    messages.Clear();
                }
            }
            catch (Exception ex)
            {
            }

            finally
            {
                // The stream is detached before the writer is disposed, so the writer does not
                // close the stream. The output and the file stream are then disposed separately.
                if (writer != null)
                {

                    writer.DetachStream();
                    writer.Dispose();
                }
                if (output != null)
                {
                    output.Dispose();
                }
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }
        }


        /// <summary>
        /// Accepts every severity.
        /// </summary>
        private bool IsSettingEnabled(LogSeverity severity)
        {
            return true;
        }

        /// <summary>
        /// Sets each flag from the matching Message element. A missing element leaves its flag
        /// false. An exception, such as from a missing file, returns false with the remaining flags
        /// untouched.
        /// </summary>
        private static async Task<bool> GetDataFromXmlAsync()
        {
            try
            {
                string xPath = string.Empty;

                XmlElement el;
                StorageFolder folder = ApplicationData.Current.LocalFolder;
                _File = await folder.GetFileAsync(ConfigFileName);
                _xDoc = await XmlDocument.LoadFromFileAsync(_File);
               
                //get node [[Log//Message:Type = 'Unknown']]
                xPath = "Log//Message[@Type='Unknown']";
                // The path is evaluated from the document root and the first matching element
                // wins.
                el = (XmlElement) (_xDoc.SelectSingleNode(xPath));
                if (el != null)
                {
                    bUnknownEnable = CheckStringValue(el.InnerText);
                }

                //get node [[Log//Message:Type = 'Information']]
                xPath = "Log//Message[@Type='Information']";
                el = (XmlElement)(_xDoc.SelectSingleNode(xPath));

                if (el != null)
                {
                    bInformationEnable = CheckStringValue(el.InnerText);
                }


                //get node [[Log//Message:Type = 'Warning']]
                xPath = "Log//Message[@Type='Warning']";
                el = (XmlElement)(_xDoc.SelectSingleNode(xPath));

                if (el != null)
                {
                    bWarningEnable = CheckStringValue(el.InnerText);
                }

            }
            catch (Exception exc)
            { return false;}
            return true;


        }

        private static bool CheckStringValue(string strValue)
        {
            bool bFlag = false;
            // Trimming and upper-casing make " true " and "True" both count as enabled. Any other
            // text, such as "yes" or "1", gives false.
            if (string.Equals(TRUE, strValue.Trim().ToUpper()))
            {
                bFlag = true;
            }
            return bFlag;
        }

        #endregion



        /// <summary>
        /// Set is called after the enqueue has left the lock, so the woken loop is guaranteed to
        /// find the new message in the queue.
        /// </summary>
        private bool AddLogMessageToQueue(string strMessage)
        {
            try
            {
                lock (_QueueLock)
                {
                    _queue.Enqueue(strMessage); 
                }
                _resetEvent.Set();
            }
            catch (Exception exception)
            {
                return false;
            }

            return true;
        }
    }
}
