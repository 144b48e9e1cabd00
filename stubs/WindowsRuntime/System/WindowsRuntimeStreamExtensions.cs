// Stand-in for the Windows Runtime: System.IO.WindowsRuntimeStreamExtensions (a .NET stream over an input stream).
using Windows.Storage.Streams;
using StreamBuffer = Windows.Storage.Streams.Buffer;

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        /// <summary>Reads the rest of the stream into memory, so no file stays open.</summary>
        public static Stream AsStreamForRead(this IInputStream windowsRuntimeStream)
        {
            var result = new MemoryStream();
            IBuffer buffer;
            do
            {
                buffer = windowsRuntimeStream.ReadAsync(new StreamBuffer(65536), 65536, InputStreamOptions.None).Result;
                result.Write(StreamBuffer.ToArray(buffer));
            }
            while (buffer.Length > 0);
            result.Position = 0;
            return result;
        }
    }
}
