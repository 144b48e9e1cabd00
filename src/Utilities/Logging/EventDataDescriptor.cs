using System.Runtime.InteropServices;

namespace Common.Utilities.Logging
{
    /// <summary>
    /// The native EVENT_DATA_DESCRIPTOR (16 bytes): one field of an ETW event.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct EventDataDescriptor
    {
        public ulong DataPointer;
        public uint Size;
        public uint Reserved;
    }
}
