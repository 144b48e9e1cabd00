/*
 * Stores application settings as named values inside named containers of the app's local settings,
 * and adds an encrypted-string layer on top. SaveSecureString encrypts text with AES in CBC mode
 * with PKCS7 padding, Base64-encodes the ciphertext and passes it to Set. LoadSecureString reads
 * the value back through Get and reverses those steps. The key and initialization vector are kept
 * as Base64 strings in two instance fields. They are filled on first need from the Windows
 * password vault or, on the save path only, freshly generated and stored there, so another
 * instance can read a saved value while the vault still holds the same pair.
 */
using Common.Model;
using Common.Services.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Security.Credentials;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage;
using Windows.Storage.Streams;

namespace Common.Services
{
    /// <summary>
    /// A concrete implementation of the ISettingsAgent interface to interact with the local storage of the Metro
    /// application. (also provides methods for saving and retrieving secured (encrypted) data.
    /// </summary>
    public sealed class MetroSettingsAgent : ISettingsAgent
	{
        /// <summary>
        /// Algorithm name passed to SymmetricKeyAlgorithmProvider.OpenAlgorithm; the block length
        /// that provider reports also sizes a newly generated IV.
        /// </summary>
        private const string ENCRYPTION_ALGORITHM = "AES_CBC_PKCS7";
        private const string PASSWORD_VAULT_NAME = "PasswordVault";
        /// <summary>
        /// User names under which the key and IV are stored in the vault; both sit under the
        /// resource name returned by PasswordVaultName.
        /// </summary>
        private const string KEY_PASSWORD = "SecureKeyPassword";
        private const string IV_PASSWORD = "InitializationPassword";

        /// <summary>
        /// Base64 key and IV cached for the life of the instance; empty or whitespace means not
        /// loaded yet, and once both are set neither secure method consults the vault again.
        /// </summary>
        private string ms_encryptionKey = string.Empty;
        private string ms_initializationVector = string.Empty;

		#region Settings Access

        /// <summary>
		/// Load setting stored for a given key
		/// </summary>
		/// <param name="settingKey">Key with which the setting is to be looked up</param>
		/// <returns>Setting value if found, null otherwise</returns>
		public LocationAwareSettingValue Get(SettingKey settingKey)
		{
			//null value if key not found, otherwise will get a setting object
			LocationAwareSettingValue result = null;

            string containerName = settingKey.ContainerName;
            string key = settingKey.Name;

            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(containerName))
			{   
                throw new ArgumentNullException("Required parameter key is null or empty. Cannot load data");
			}

            // Any failure while opening the container or reading the value is swallowed, so the
            // caller gets the same null as for a missing key.
            try
            {
                // The Existing disposition opens the container without creating it, so a read
                // never adds an empty container.
                Windows.Storage.ApplicationDataContainer container = Windows.Storage.ApplicationData.Current.LocalSettings
                    .CreateContainer(containerName, Windows.Storage.ApplicationDataCreateDisposition.Existing);

                //Can be null if key not found
                if (container != null && container.Values.ContainsKey(key))
                {
                    // The raw stored object is wrapped with its location; turning it into a typed
                    // value is left to the caller, as LoadSecureString does with AsString.
                    result = new LocationAwareSettingValue()
                        {
                            Location = SettingLocation.AppSetting,
                            Value = container.Values[key]
                        };
                }
                else
                {
                    result = null;
                }
            }
            catch (Exception)
            {
            }

			return result;
		}

		/// <summary>
		/// Save setting with a given key
		/// </summary>
		/// <param name="settingKey">Key for the setting</param>
		/// <param name="data">Setting value to save</param>
        public void Set(SettingKey settingKey, object data)
		{
            string containerName = settingKey.ContainerName;
            string key = settingKey.Name;

            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(containerName))
			{
				throw new ArgumentNullException("Required parameter key is null or empty. Cannot save data");
			}

			if (data == null)
			{
				throw new ArgumentNullException("Required parameter data is null. Cannot save data");
			}

            // The Always disposition creates the container on first save, so Set needs no prior
            // setup; stored values are limited to the types local settings can serialize.
            Windows.Storage.ApplicationDataContainer container = Windows.Storage.ApplicationData.Current.LocalSettings
                .CreateContainer(containerName, Windows.Storage.ApplicationDataCreateDisposition.Always);

            if (container == null)
            {
                throw new Exception("Could not create data container for saving");
            }

            // Both branches have the same outcome: any earlier value under the key is replaced.
            if (container.Values.ContainsKey(key))
            {
                container.Values[key] = data;
            }
            else
            {
                container.Values.Add(key, data);
            }
		}

        public void DeleteKey(SettingKey settingKey)
        {
            string containerName = settingKey.ContainerName;
            string key = settingKey.Name;

            // Unlike Get and Set, names made only of whitespace are rejected here.
            if (string.IsNullOrWhiteSpace(containerName) || string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentOutOfRangeException("Argument to DeleteKey incorrect");
            }


            ApplicationDataContainer container = null;
            // Deleting a key or container that does not exist does nothing, and any storage error
            // is swallowed by the catch below.
            try
            {
                container = Windows.Storage.ApplicationData.Current.LocalSettings
                    .CreateContainer(containerName, Windows.Storage.ApplicationDataCreateDisposition.Existing);
                //Can be null if key not found
                if (container != null && container.Values.ContainsKey(key))
                {
                    container.Values.Remove(key);
                }
            }
            catch (Exception)
            {
            }

        }

        public void SaveSecureString(SettingKey settingKey, string data)
        {
            if(settingKey == null)
            {
                throw new ArgumentNullException();
            }
            // The plaintext may not be empty or whitespace, so an empty string can never be saved
            // through this method.
            if(string.IsNullOrWhiteSpace(settingKey.ContainerName) || 
                string.IsNullOrWhiteSpace(settingKey.Name) || 
                string.IsNullOrWhiteSpace(data))
            {
                throw new ArgumentOutOfRangeException("Argument to SaveSecureString null or empty");
            }

            // The provider is opened before the key lookup because its BlockLength is needed if a
            // new IV must be generated.
            SymmetricKeyAlgorithmProvider objAlgProv = SymmetricKeyAlgorithmProvider.OpenAlgorithm(ENCRYPTION_ALGORITHM);

            // Key material is resolved only once per instance: from the vault if it holds both
            // entries, otherwise by generating a new pair.
            if(string.IsNullOrWhiteSpace(ms_encryptionKey) || string.IsNullOrWhiteSpace(ms_initializationVector))
            {
                //First look in password vault
                PasswordVault vault = new PasswordVault();

                PasswordCredential key = null;
                PasswordCredential iv = null;
                // A lookup that throws, for instance when nothing is stored under the resource
                // yet, leaves both credentials null so the generate branch runs.
                try
                {
                    var resourceCredentials = vault.FindAllByResource(this.PasswordVaultName);
                    if (resourceCredentials != null)
                    {
                        key = vault.Retrieve(this.PasswordVaultName, KEY_PASSWORD);
                        iv = vault.Retrieve(this.PasswordVaultName, IV_PASSWORD);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }

                // Both credentials must be present; if only one was found, a fresh pair is
                // generated and added to the vault.
                if (key != null && iv != null)
                {
                    //fetch the tokens from vault
                    ms_encryptionKey = key.Password;
                    ms_initializationVector = iv.Password;
                }
                else
                {
                    //Generate and save in password vault
                    var keyBuffer = CryptographicBuffer.GenerateRandom(32);
                    // 32 random bytes give a 256-bit AES key, which Base64 encodes as a
                    // 44-character string.
                    ms_encryptionKey = CryptographicBuffer.EncodeToBase64String(keyBuffer);
                    // The IV is one cipher block long; for AES that is 16 bytes, or 24 Base64
                    // characters.
                    var ivBuffer = CryptographicBuffer.GenerateRandom(objAlgProv.BlockLength);
                    ms_initializationVector = CryptographicBuffer.EncodeToBase64String(ivBuffer);

                    // Both values are persisted so that later instances and LoadSecureString can
                    // decrypt what is saved now.
                    vault.Add(new PasswordCredential(this.PasswordVaultName, KEY_PASSWORD, ms_encryptionKey));
                    vault.Add(new PasswordCredential(this.PasswordVaultName, IV_PASSWORD, ms_initializationVector));

                }
            }



            // The cached Base64 strings are decoded to raw bytes on every call; every value this
            // instance saves uses the same key and IV.
            IBuffer keyBufferVal = CryptographicBuffer.DecodeFromBase64String(this.ms_encryptionKey);
            IBuffer ivBufferVal = CryptographicBuffer.DecodeFromBase64String(this.ms_initializationVector);

            CryptographicKey symmetricKey = objAlgProv.CreateSymmetricKey(keyBufferVal);

            // Example: "hello" is 5 UTF-8 bytes, PKCS7 pads it to one 16-byte block, and the
            // stored setting becomes a 24-character Base64 string.
            IBuffer tmpBuffer = CryptographicBuffer.ConvertStringToBinary(data, BinaryStringEncoding.Utf8);
            IBuffer crypted = CryptographicEngine.Encrypt(symmetricKey, tmpBuffer, ivBufferVal);
            string valSave = CryptographicBuffer.EncodeToBase64String(crypted);

            // The ciphertext goes through Set like any other string, so it lands in the container
            // and key named by settingKey.
            this.Set(settingKey, valSave);
        }

        public string LoadSecureString(SettingKey settingKey)
        {
            if (settingKey == null)
            {
                throw new ArgumentNullException();
            }
            if (string.IsNullOrWhiteSpace(settingKey.ContainerName) ||
                string.IsNullOrWhiteSpace(settingKey.Name))
            {
                throw new ArgumentOutOfRangeException("Argument to SaveSecureString null or empty");
            }

            // A missing setting, or one whose AsString gives null, returns null before any
            // cryptographic work.
            LocationAwareSettingValue setting = this.Get(settingKey);
            string encStr = null;
            if(setting != null)
            {
                encStr = setting.AsString();
            }

            if (encStr == null)
            {
                return null;
            }

            SymmetricKeyAlgorithmProvider objAlgProv = SymmetricKeyAlgorithmProvider.OpenAlgorithm(ENCRYPTION_ALGORITHM);

            string returnVal = null;
            // Same lazy vault lookup as in SaveSecureString, but loading never generates key
            // material.
            if (string.IsNullOrWhiteSpace(ms_encryptionKey) || string.IsNullOrWhiteSpace(ms_initializationVector))
            {
                //First look in password vault
                PasswordVault vault = new PasswordVault();

                PasswordCredential key = null;
                PasswordCredential iv = null;
                try
                {
                    var resourceCredentials = vault.FindAllByResource(this.PasswordVaultName);
                    if (resourceCredentials != null)
                    {
                        key = vault.Retrieve(this.PasswordVaultName, KEY_PASSWORD);
                        iv = vault.Retrieve(this.PasswordVaultName, IV_PASSWORD);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }

                if (key != null && iv != null)
                {
                    //fetch the tokens from vault
                    ms_encryptionKey = key.Password;
                    ms_initializationVector = iv.Password;
                }
                
                // Without a complete key and IV nothing can be decrypted, so null is returned
                // instead of throwing.
                if(string.IsNullOrWhiteSpace(ms_encryptionKey) ||
                    string.IsNullOrWhiteSpace(ms_initializationVector))
                {
                    //key vault does not contain the key to unencrypt
                    return null;
                }
            }

            IBuffer keyBufferVal = CryptographicBuffer.DecodeFromBase64String(this.ms_encryptionKey);
            IBuffer ivBufferVal = CryptographicBuffer.DecodeFromBase64String(this.ms_initializationVector);
            // Decryption reverses SaveSecureString step by step: Base64 decode, AES-CBC decrypt
            // with the shared key and IV, then UTF-8 decode.
            IBuffer encryptedBuffer = CryptographicBuffer.DecodeFromBase64String(encStr);


            CryptographicKey symmetricKey = objAlgProv.CreateSymmetricKey(keyBufferVal);

            IBuffer decrypted = CryptographicEngine.Decrypt(symmetricKey, encryptedBuffer, ivBufferVal);
            returnVal = CryptographicBuffer.ConvertBinaryToString(BinaryStringEncoding.Utf8, decrypted);


            return returnVal;
        }

        #endregion
        
        #region PrivateMethods

        private string PasswordVaultName
        {
            get
            {
                // The vault resource name is the application title from the service locator plus a
                // fixed suffix, e.g. title "Foo" gives "FooPasswordVault"; a different title looks
                // in a different resource, so previously stored keys are not found.
                return ServiceLocator.ServiceManager.GetInstance().Resolve<IApplicationInformation>(null).Title + PASSWORD_VAULT_NAME;
            }
        }
        #endregion
        
    }
}
