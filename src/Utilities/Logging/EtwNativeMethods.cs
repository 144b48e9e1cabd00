/*
 * Declares the advapi32 ETW entry points used to register a provider, write events and unregister
 * it. It also holds the event descriptor passed to EventWrite and a helper that turns a Win32
 * error code into an HRESULT.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Utilities.Logging
{
    [System.Security.SecuritySafeCritical] 
    internal static class EtwNativeMethods 
    { 

        /// <summary>
        /// Signature of the enable callback that EventRegister accepts; ETW calls it when a session
        /// enables or disables the provider.
        /// </summary>
        internal delegate void EventEnableCallback([In]ref Guid sourceId, [In]UInt32 isEnabled, [In]byte level, [In]ulong matchAnyKeyword, [In]ulong matchAllKeyword, [In]ref EventFilterDescriptor filterData, [In][Out]IntPtr callbackContext);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "EventRegister")]
        internal static extern int EventRegister( [In] ref Guid providerId, [In] EventEnableCallback enableCallback, [In] IntPtr callbackContext, out ulong regHandle);
         
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "EventUnregister")]
        internal static extern int EventUnregister( [In] ulong regHandle );
            
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "EventWrite")]
        internal static extern int EventWrite( [In] ulong regHandle, [In] ref EventDescriptor eventDescriptor, [In] uint userDataCount, [In] IntPtr userData );

        internal static int GetHRForLastWin32Error() 
        {     
            int error = Marshal.GetLastWin32Error();     
            // A value with the top bit set is already an HRESULT and is returned unchanged;
            // otherwise its low 16 bits go into a failure HRESULT with the Win32 facility, so
            // error 5 becomes 0x80070005.
            if ((error & 0x80000000) == 0x80000000)         
                return error;     
            else         
                return (error & 0x0000FFFF) | unchecked ((int)0x80070000); 
        }

    }

    /// <summary>
    /// The field order and sizes (2+1+1+1+1+2+8 = 16 bytes) follow the native EVENT_DESCRIPTOR
    /// layout, because the struct is passed by reference to EventWrite.
    /// </summary>
    struct EventDescriptor 
    { 
        public ushort Id; 
        public byte Version; 
        public byte Channel; 
        public byte Level; 
        public byte Opcode; 
        public ushort Task; 
        public ulong Keyword;

        internal EventDescriptor(ushort id, byte ver, byte chan, byte level, byte opcode, ushort task, ulong keyword) 
        { 
            this.Id = id; 
            this.Version = ver; 
            this.Channel = chan; 
            this.Level = level; 
            this.Opcode = opcode; 
            this.Task = task; 
            this.Keyword = keyword; 
        } 
    }

}
