using System.Runtime.InteropServices;

namespace Common.Utilities.Logging
{
    /// <summary>
    /// The native EVENT_FILTER_DESCRIPTOR passed to the ETW enable callback.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct EventFilterDescriptor
    {
        public ulong Ptr;
        public uint Size;
        public uint Type;
    }
}
