// Stand-in for the Windows Runtime: Windows.Storage.Streams (byte buffers, file streams, DataReader and DataWriter, UTF-8).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Length { get; }
    }

    /// <summary>A buffer over a byte array.</summary>
    public sealed class Buffer : IBuffer
    {
        private readonly byte[] _bytes;

        public Buffer(uint capacity)
        {
            _bytes = new byte[capacity];
        }

        internal Buffer(byte[] bytes)
        {
            _bytes = bytes;
            Length = (uint)bytes.Length;
        }

        public uint Length { get; private set; }

        internal static byte[] ToArray(IBuffer buffer)
        {
            return ((Buffer)buffer)._bytes.AsSpan(0, (int)buffer.Length).ToArray();
        }
    }

    public enum InputStreamOptions
    {
        None = 0
    }

    public interface IInputStream : IDisposable
    {
        Task<IBuffer> ReadAsync(IBuffer buffer, uint count, InputStreamOptions options);
    }

    public interface IOutputStream : IDisposable
    {
        Task<uint> WriteAsync(IBuffer buffer);
        Task<bool> FlushAsync();
    }

    public interface IRandomAccessStream : IInputStream, IOutputStream
    {
        ulong Size { get; set; }
        IOutputStream GetOutputStreamAt(ulong position);
    }

    /// <summary>
    /// A stream over a file. The file is opened only for each read or write, so it can be reopened
    /// or deleted while the stream is still held.
    /// </summary>
    public sealed class FileRandomAccessStream : IRandomAccessStream
    {
        private const FileShare Share = FileShare.ReadWrite | FileShare.Delete;
        private readonly string _path;
        private readonly bool _canWrite;
        private ulong _position;

        internal FileRandomAccessStream(string path, bool canWrite, ulong position)
        {
            _path = path;
            _canWrite = canWrite;
            _position = position;
        }

        public ulong Size
        {
            get { return (ulong)new FileInfo(_path).Length; }
            set
            {
                CheckWrite();
                using (var stream = new FileStream(_path, FileMode.Open, FileAccess.Write, Share))
                {
                    stream.SetLength((long)value);
                }
            }
        }

        public IOutputStream GetOutputStreamAt(ulong position)
        {
            CheckWrite();
            return new FileRandomAccessStream(_path, true, position);
        }

        public Task<IBuffer> ReadAsync(IBuffer buffer, uint count, InputStreamOptions options)
        {
            using (var stream = new FileStream(_path, FileMode.Open, FileAccess.Read, Share))
            {
                stream.Position = (long)_position;
                byte[] bytes = new byte[count];
                // The buffer passed in is not filled. A new one holds the bytes read, fewer than
                // count at the end of the file and none past it.
                int read = stream.ReadAtLeast(bytes, (int)count, false);
                _position += (ulong)read;
                return Task.FromResult<IBuffer>(new Buffer(bytes.AsSpan(0, read).ToArray()));
            }
        }

        public Task<uint> WriteAsync(IBuffer buffer)
        {
            CheckWrite();
            byte[] bytes = Buffer.ToArray(buffer);
            // ApplicationData.ClearAsync may have removed the file while a writer holds this
            // stream: it is then made again and the writing goes on at its end.
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            using (var stream = new FileStream(_path, FileMode.OpenOrCreate, FileAccess.Write, Share))
            {
                stream.Position = Math.Min((long)_position, stream.Length);
                stream.Write(bytes);
                _position = (ulong)stream.Position;
            }
            return Task.FromResult((uint)bytes.Length);
        }

        public Task<bool> FlushAsync()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Nothing is closed, so the stream still reads and writes after Dispose, where a Windows
        /// Runtime stream throws once closed.
        /// </summary>
        public void Dispose()
        {
        }

        private void CheckWrite()
        {
            if (!_canWrite)
            {
                throw new UnauthorizedAccessException("The stream was opened for reading only.");
            }
        }
    }

    /// <summary>Reads UTF-8 text loaded from an input stream.</summary>
    public sealed class DataReader : IDisposable
    {
        private readonly List<byte> _loaded = new List<byte>();
        private IInputStream _stream;

        public DataReader(IInputStream inputStream)
        {
            _stream = inputStream;
        }

        public async Task<uint> LoadAsync(uint count)
        {
            IBuffer buffer = await _stream.ReadAsync(new Buffer(count), count, InputStreamOptions.None);
            _loaded.AddRange(Buffer.ToArray(buffer));
            return buffer.Length;
        }

        /// <summary>The code units of UTF-8 are bytes.</summary>
        public string ReadString(uint codeUnitCount)
        {
            // The encoding is fixed to UTF-8, with no UnicodeEncoding setting as Windows has. A
            // count past the loaded bytes makes GetRange throw ArgumentException.
            string text = Encoding.UTF8.GetString(_loaded.GetRange(0, (int)codeUnitCount).ToArray());
            _loaded.RemoveRange(0, (int)codeUnitCount);
            return text;
        }

        public void Dispose()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }
    }

    /// <summary>Writes UTF-8 text to an output stream: kept until StoreAsync.</summary>
    public sealed class DataWriter : IDisposable
    {
        private readonly MemoryStream _buffer = new MemoryStream();
        private IOutputStream _stream;

        public DataWriter(IOutputStream outputStream)
        {
            _stream = outputStream;
        }

        public uint WriteString(string value)
        {
            // Likewise only UTF-8 is written, where Windows lets UnicodeEncoding choose UTF-16.
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            _buffer.Write(bytes);
            return (uint)bytes.Length;
        }

        public Task<uint> StoreAsync()
        {
            byte[] bytes = _buffer.ToArray();
            _buffer.SetLength(0);
            return _stream.WriteAsync(new Buffer(bytes));
        }

        public Task<bool> FlushAsync()
        {
            return _stream.FlushAsync();
        }

        public IOutputStream DetachStream()
        {
            IOutputStream stream = _stream;
            _stream = null;
            return stream;
        }

        public void Dispose()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }
    }
}
