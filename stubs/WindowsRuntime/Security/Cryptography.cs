// Stand-in for the Windows Runtime: Windows.Security.Cryptography (random bytes, base64 and UTF-8 over .NET).
using System;
using System.Text;
using Windows.Storage.Streams;
using StreamBuffer = Windows.Storage.Streams.Buffer;
using RandomBytes = System.Security.Cryptography.RandomNumberGenerator;

namespace Windows.Security.Cryptography
{
    public enum BinaryStringEncoding
    {
        Utf8
    }

    public static class CryptographicBuffer
    {
        public static IBuffer GenerateRandom(uint length)
        {
            return new StreamBuffer(RandomBytes.GetBytes((int)length));
        }

        public static string EncodeToBase64String(IBuffer buffer)
        {
            return Convert.ToBase64String(StreamBuffer.ToArray(buffer));
        }

        public static IBuffer DecodeFromBase64String(string value)
        {
            return new StreamBuffer(Convert.FromBase64String(value));
        }

        /// <summary>
        /// The encoding argument is ignored and UTF-8 is always used; Windows also offers UTF-16
        /// encodings.
        /// </summary>
        public static IBuffer ConvertStringToBinary(string value, BinaryStringEncoding encoding)
        {
            return new StreamBuffer(Encoding.UTF8.GetBytes(value));
        }

        public static string ConvertBinaryToString(BinaryStringEncoding encoding, IBuffer buffer)
        {
            return Encoding.UTF8.GetString(StreamBuffer.ToArray(buffer));
        }
    }
}
