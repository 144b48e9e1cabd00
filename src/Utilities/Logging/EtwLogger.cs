/*
 * Writes application log messages as ETW events through a lazily created singleton. GetInstance
 * reads a GUID and a hex channel id from EtwConfig.xml in the package folder, registers an ETW
 * provider, and only then creates the instance. The registration handle, the channel and a growing
 * diagnostic text live in static fields that every call shares. LogAsync maps a severity to an
 * event id and level, and LogEvent copies five UTF-16 strings (time, severity, message, exception
 * message, stack trace) into native buffers for EventWrite. Failures become false return values
 * rather than exceptions.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Storage;

namespace Common.Utilities.Logging
{
    internal sealed class EtwLogger : ILogger
    {
        private static object _lock = new object();
        private static EtwLogger _instance;
        private static EventRegSafeHandle _evtRegHandle;
        /// <summary>
        /// Collects diagnostic text from configuration, registration and each two-argument LogAsync
        /// call; it is never cleared, so it grows with every log call.
        /// </summary>
        private static string strDebugInfo = "";
        private static string _guid;
        /// <summary>
        /// Channel byte placed in every event descriptor; it is first set from the XML as hex and
        /// then set to 16 by RegisterEtw.
        /// </summary>
        private static byte _chanId;
        private EtwLogger() {}
        public string GetDebugInfo()
        {
            return strDebugInfo;
        }
        public static EtwLogger GetInstance()
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    // The second check inside the lock lets only the first thread do the setup;
                    // threads that waited on the lock then find the instance already created.
                    if (_instance == null)
                    {
                        // Blocks for up to five seconds on the XML read; neither the completion
                        // flag nor the result is checked, so registration and creation go ahead
                        // even if the read failed or is still running.
                        GetDataFromXmlAsync().Wait(5000);
                        RegisterEtw();
                        _instance = new EtwLogger();
                    }
                }
            }
            return _instance;
        }

        private static async Task<bool> GetDataFromXmlAsync()
        {
            try
            {
                string xpath = string.Empty;
                Windows.Data.Xml.Dom.XmlElement ele = null;

                StorageFile storageFile = await Windows.ApplicationModel.Package.Current.InstalledLocation.GetFileAsync("EtwConfig.xml");
                strDebugInfo += "ConfigFile Path:[" + storageFile.Path + "];\r\n";

                Windows.Data.Xml.Dom.XmlDocument doc = await Windows.Data.Xml.Dom.XmlDocument.LoadFromFileAsync(storageFile);
                // Selects the first guid element anywhere below the App root element.
                xpath = @"App//guid";
                ele = (Windows.Data.Xml.Dom.XmlElement)doc.SelectSingleNode(xpath);
                if (ele != null)
                {
                    _guid = ele.InnerText.Trim();
                    strDebugInfo += "Get GUID :[" + _guid + "];\r\n";
                }
                else
                {
                    strDebugInfo += "Get GUID failed;\r\n";
                }
                xpath = @"App//channelId";
                ele = (Windows.Data.Xml.Dom.XmlElement)doc.SelectSingleNode(xpath);
                if (ele != null)
                {
                    string strTemp = ele.InnerText.Trim();
                    // Parses the text as hexadecimal, so "10" gives 16; text that is not hex, or
                    // is larger than FF, throws and the catch returns false.
                    _chanId = Convert.ToByte(strTemp, 16);
                    strDebugInfo += "Get ChannelID :[" + strTemp + "];\r\n";
                }
                else
                {
                    strDebugInfo += "Get ChannelID failed;\r\n";
                }
            }
            catch (Exception)
            {
                // Any failure, such as a missing file or malformed XML, keeps whatever fields were
                // already set and yields false.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Registers the ETW provider under a fixed GUID and stores the handle; returns false if
        /// EventRegister reports a nonzero status or anything throws, in which case _evtRegHandle
        /// keeps its previous value, null on the first call.
        /// </summary>
        public static bool RegisterEtw()
        {
            try
            {
                ulong tmpHandle;
                Guid guid = new Guid("e0d3216d-9710-4029-9538-23d8426e628c");
                _chanId = 16;
                strDebugInfo += "GUID is null\r\n";
                // Keeping the delegate in a static field keeps it reachable while native code may
                // still call it after registration.
                if (_enableCallback == null)
                {
                    _enableCallback = new EtwNativeMethods.EventEnableCallback(OnProviderEnable);
                }
                // EventRegister returns zero on success and writes the registration handle to
                // tmpHandle.
                if (EtwNativeMethods.EventRegister(ref guid, _enableCallback, IntPtr.Zero, out tmpHandle) != 0)
                {
                    return false;
                }
                _evtRegHandle = new EventRegSafeHandle(tmpHandle);
                if (_evtRegHandle == null)
                {
                    strDebugInfo += "evtRegHandle is null;\r\n";
                }
                else
                {
                    strDebugInfo += "evtRegHandle not null;\r\n";
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Wraps the 64-bit ETW registration handle, which need not fit the IntPtr slot of
        /// SafeHandle, so the base handle stays zero and the value lives in its own field;
        /// releasing it unregisters the provider.
        /// </summary>
        sealed class EventRegSafeHandle : SafeHandle
        {
            readonly ulong evtRegHandle;

            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
            public EventRegSafeHandle(ulong handle)
                : base(IntPtr.Zero, true)
            {
                this.evtRegHandle = handle;
            }

            public override bool IsInvalid
            {
                get
                {
                    return this.evtRegHandle == 0;
                }
            }

            internal ulong UnsafeValue
            {
                get
                {
                    return this.evtRegHandle;
                }
            }

            protected override bool ReleaseHandle()
            {
                if (this.IsInvalid)
                    return true;

                // Release counts as successful only when EventUnregister returns zero.
                return EtwNativeMethods.EventUnregister(this.evtRegHandle) == 0;
            }
        }
        
        /// <summary>
        /// Logs without an exception by awaiting the three-argument overload, and records the
        /// outcome in the diagnostic text.
        /// </summary>
        public async Task<bool> LogAsync(LogSeverity severity, string customMessage)
        {
            bool bSucc = false;
            try
            {
                bSucc = await LogAsync(severity, customMessage, null);
                if (bSucc)
                {
                    strDebugInfo += "call LogAsync success\r\n";
                }
                else
                {
                    strDebugInfo += "call LogAsync failed\r\n";
                }
            }
            catch (Exception e)
            {
                bSucc = false;
                strDebugInfo += "call LogAsync exception " + e.Message + "\r\n";
            }
            return bSucc;
        }

        /// <summary>
        /// Does all the work synchronously on the calling thread; the returned task only hands back
        /// a result that is already known. Without an exception, the last two event fields carry
        /// the literal text NULL.
        /// </summary>
        public Task<bool> LogAsync(LogSeverity severity, string customMessage, Exception exeption)
        {
            bool bRet = false;
            try
            {
                EtwLogType type = GetLogType(severity);
                if (exeption == null)
                {
                    bRet = LogEvent(type, GetTimeStamp(), severity.ToString(), customMessage, "NULL", "NULL");
                }
                else
                {
                    bRet = LogEvent(type, GetTimeStamp(), severity.ToString(), customMessage, exeption.Message, exeption.StackTrace);
                }
            }
            catch (Exception)
            {
                bRet = false;
            }
            return Task<bool>.Factory.StartNew(() => bRet);
        }
        /// <summary>
        /// Builds five EVENT_DATA_DESCRIPTOR entries on the stack, each pointing to an unmanaged
        /// UTF-16 copy of one string, then writes one event. A null string, such as a null message
        /// or the null StackTrace of an exception that was never thrown, throws at Length and the
        /// catch returns false.
        /// </summary>
        private unsafe bool LogEvent(EtwLogType logType, string time, string severity, string message, string exception, string stack)
        {
            EventDescriptor eventDesc;
            IntPtr[] memPtr = new IntPtr[5];
            try
            {
                byte* pDataPointer = stackalloc byte[sizeof(EventDataDescriptor) * 5];
                if (pDataPointer == null)
                {
                    return false;
                }
                EventDataDescriptor* pDataDescriptor = (EventDataDescriptor*)pDataPointer;

                string[] strInput = new string[5] { time, severity, message, exception, stack };
                for (int i = 0; i < 5; i++)
                {
                    // The byte size includes the terminating null character: a 15-character
                    // timestamp such as Jul 19 19:36:42 gives (15 + 1) * 2 = 32.
                    pDataDescriptor[i].Size = (uint)(strInput[i].Length + 1) * 2;
                    pDataDescriptor[i].Reserved = 0;
                    memPtr[i] = Marshal.StringToHGlobalUni(strInput[i]);
                    if (memPtr[i] == IntPtr.Zero)
                    {
                        // The strings already allocated for earlier fields are freed in finally.
                        return false;
                    }
                    pDataDescriptor[i].DataPointer = (ulong)memPtr[i];
                }

                // Only the event id and level depend on the type; the channel, the keyword and the
                // zero version, opcode and task are the same for all three.
                switch (logType)
                {
                    case EtwLogType.Info:
                        eventDesc = new EventDescriptor(ID_INFORMATION, 0, _chanId, ChanLevel_INFORMATION, 0, 0, 0x8000000000000000);
                        break;
                    case EtwLogType.Warning:
                        eventDesc = new EventDescriptor(ID_WARN, 0, _chanId, ChanLevel_WARN, 0, 0, 0x8000000000000000);
                        break;
                    default:
                        eventDesc = new EventDescriptor(ID_ERROR, 0, _chanId, ChanLevel_ERROR, 0, 0, 0x8000000000000000);
                        break;
                }

                // If registration never succeeded, _evtRegHandle is null, this access throws and
                // the catch returns false. With a zero handle no event is written, yet the method
                // still returns true, and the status from EventWrite does not affect the result.
                if(_evtRegHandle.UnsafeValue !=0)
                {
                    EtwNativeMethods.EventWrite(_evtRegHandle.UnsafeValue, ref eventDesc, 5U, (IntPtr)pDataDescriptor);
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Frees only after EventWrite, which reads the buffers synchronously, and also
                // when an exception or an early return ends the write; unset entries are zero.
                for (int i = 0; i < 5; i++)
                {
                    Marshal.FreeHGlobal(memPtr[i]);
                }
            }
            return true;
        }

        /// <summary>
        /// Maps Information, Warning and Error one to one; any other severity is logged as an
        /// error.
        /// </summary>
        private EtwLogType GetLogType(LogSeverity severity)
        {
            EtwLogType type;
            switch (severity)
            {
                case LogSeverity.Information:
                    type = EtwLogType.Info;
                    break;
                case LogSeverity.Warning:
                    type = EtwLogType.Warning;
                    break;
                case LogSeverity.Error:
                    type = EtwLogType.Error;
                    break;
                default:
                    type = EtwLogType.Error; //fall back to most realistic state
                    break;
            }
            return type;
        }

        /// <summary>
        /// Returns the local current DateTime as string formatted as MMM dd HH:mm:ss  (e.g. Jul 19 19:36:42)
        /// </summary>
        private string GetTimeStamp()
        {
            // The month abbreviation follows the current culture, and the string includes no year
            // and no milliseconds.
            return DateTime.Now.ToString("MMM dd HH:mm:ss");
        }

        enum EtwLogType
        {
            Info,
            Warning,
            Error
        }

        /// <summary>
        /// These levels follow the standard ETW values, where a lower number is more severe: 2 is
        /// error, 3 is warning and 4 is informational.
        /// </summary>
        private const byte ChanLevel_INFORMATION = 0x04;
        private const byte ChanLevel_WARN = 0x03;
        private const byte ChanLevel_ERROR = 0x02;
        /// <summary>
        /// One event id per EtwLogType, placed in the descriptor by LogEvent.
        /// </summary>
        private const ushort ID_INFORMATION = 0x0001;
        private const ushort ID_WARN = 0x0002;
        private const ushort ID_ERROR = 0x0003;


        /// <summary>
        /// Ignores enable and disable notifications, so events are written whatever a session has
        /// requested.
        /// </summary>
        static void OnProviderEnable(ref Guid sourceId, uint isEnabled, byte level, ulong matchAnyKeyword, ulong matchAllKeyword, ref EventFilterDescriptor filterData, IntPtr callbackContext)
        {
            return;
        }

        private static EtwNativeMethods.EventEnableCallback _enableCallback = null;
    }
}
