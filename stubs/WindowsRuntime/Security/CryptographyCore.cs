// Stand-in for the Windows Runtime: Windows.Security.Cryptography.Core (AES-CBC with PKCS7 padding over .NET).
using System;
using Windows.Storage.Streams;
using StreamBuffer = Windows.Storage.Streams.Buffer;
using Aes = System.Security.Cryptography.Aes;
using PaddingMode = System.Security.Cryptography.PaddingMode;

namespace Windows.Security.Cryptography.Core
{
    /// <summary>Only "AES_CBC_PKCS7", the algorithm the library opens.</summary>
    public sealed class SymmetricKeyAlgorithmProvider
    {
        private SymmetricKeyAlgorithmProvider()
        {
        }

        public uint BlockLength
        {
            get { return 16; }
        }

        public static SymmetricKeyAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            if (algorithm != "AES_CBC_PKCS7")
            {
                throw new NotSupportedException("The stand-in has only AES_CBC_PKCS7.");
            }
            return new SymmetricKeyAlgorithmProvider();
        }

        /// <summary>
        /// The key length is not checked here. A length AES cannot take fails only when Encrypt or
        /// Decrypt assigns aes.Key, whereas Windows rejects it when the key is created.
        /// </summary>
        public CryptographicKey CreateSymmetricKey(IBuffer keyMaterial)
        {
            return new CryptographicKey(StreamBuffer.ToArray(keyMaterial));
        }
    }

    public sealed class CryptographicKey
    {
        internal CryptographicKey(byte[] key)
        {
            Key = key;
        }

        internal byte[] Key { get; private set; }
    }

    public static class CryptographicEngine
    {
        public static IBuffer Encrypt(CryptographicKey key, IBuffer data, IBuffer iv)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key.Key;
                return new StreamBuffer(aes.EncryptCbc(StreamBuffer.ToArray(data), StreamBuffer.ToArray(iv), PaddingMode.PKCS7));
            }
        }

        public static IBuffer Decrypt(CryptographicKey key, IBuffer data, IBuffer iv)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key.Key;
                return new StreamBuffer(aes.DecryptCbc(StreamBuffer.ToArray(data), StreamBuffer.ToArray(iv), PaddingMode.PKCS7));
            }
        }
    }
}
