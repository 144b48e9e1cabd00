/*
 * Reads Active Directory settings for the running app package from an XML file in the app's local
 * folder, and answers setting lookups from the cached result. RefreshSettingsAsync must run before
 * Get can return anything: it deserializes the file into _policySettings. On later calls it
 * re-reads the file only once the file's creation time is more than thirty minutes old. Get picks
 * the entry whose package name matches this package and searches its four policy and preference
 * sections in a fixed order through FindSettingMatch. Every write-style member of the settings
 * interface throws NotSupportedException.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Services.Settings;
using Windows.Storage;
using Windows.Storage.Streams;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using Common.Utilities.Logging;

namespace Common.Services.ActiveDirectory
{
    public class ActiveDirectoryAgent : ISettingsAgent, IActiveDirectoryAgent
    {
        /// <summary>
        /// Public so that other code can test for the same file; both deserialization and the
        /// refresh age check look it up in ApplicationData.Current.LocalFolder.
        /// </summary>
        public const string ADXmlFilename = "ADSettings.xml";
        /// <summary>
        /// Age in minutes, measured from the file's creation time, after which RefreshSettingsAsync
        /// re-reads settings that are already cached.
        /// </summary>
        private const int NumMinutesBetweenActiveDirectoryRefresh = 30;

        /// <summary>
        /// Package family name, compared case-insensitively against each AppSettings.PackageName in
        /// Get.
        /// </summary>
        private readonly string _appName;
        /// <summary>
        /// Cached parse result; it is null until a refresh succeeds, and a refresh that finds no
        /// readable file sets it back to null.
        /// </summary>
        private EvritraSettings _policySettings;

        #region Public Methods
        /// <summary>
        /// Throws ArgumentException when the package family name is null, empty or whitespace, so
        /// Get can rely on _appName being usable.
        /// </summary>
        public ActiveDirectoryAgent()
        {
            _appName = Windows.ApplicationModel.Package.Current.Id.FamilyName;

            if (string.IsNullOrWhiteSpace(_appName))
            {
                throw new ArgumentException("appName is invalid");
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the file is missing, cannot be opened or does not
        /// deserialize; RefreshSettingsAsync treats null as failure.
        /// </summary>
        private async Task<EvritraSettings> DeserializeSettingsAsync()
        {
            EvritraSettings activeDirectorySettings = null;
            
            StorageFolder storageFolder = ApplicationData.Current.LocalFolder;            
            XmlSerializer serializer = new XmlSerializer(typeof(EvritraSettings));

            try
            {
                var file = await storageFolder.GetFileAsync(ADXmlFilename);

                using (IRandomAccessStream stream = await file.OpenAsync(FileAccessMode.Read))
                {
                    using (Stream readStream = stream.AsStreamForRead())
                    {
                        // DTD processing is prohibited, so a file that contains a DTD fails to
                        // parse and the method returns null.
                        using (XmlReader reader = XmlReader.Create(readStream, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit }))
                        {
                            // The as cast yields null if the deserialized root is not an
                            // EvritraSettings.
                            activeDirectorySettings = serializer.Deserialize(reader) as EvritraSettings;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Okay if we can't find the file.  We just don't have a setting value for this.
            }

            return activeDirectorySettings;
        }

        /// <summary>
        /// Returns true when settings are cached and still fresh, or when a fresh read produced
        /// settings; returns false when a required read found nothing.
        /// </summary>
        public async Task<bool> RefreshSettingsAsync()
        {
            bool success = false;
            bool refreshSettings = true;

            try
            {
                // With nothing cached, the age check is skipped and the file is always read.
                if (_policySettings != null)
                {
                    StorageFolder storageFolder = ApplicationData.Current.LocalFolder;                    
                    // If the file has gone, this throws and the catch leaves refreshSettings true,
                    // so the re-read that follows clears the cache to null.
                    StorageFile file = await storageFolder.GetFileAsync(ADXmlFilename);
                    DateTimeOffset creationTime = file.DateCreated;
                    DateTimeOffset timeToSeeIfFileIsNewer = creationTime.AddMinutes(NumMinutesBetweenActiveDirectoryRefresh);

                    // Example: a file created at 10:00 gives 10:30; at 10:20 that is still later
                    // than now, so the cached copy is kept, while at 10:40 it is not and the file
                    // is re-read.
                    if (timeToSeeIfFileIsNewer.CompareTo(DateTimeOffset.Now) > 0)
                    {
                        refreshSettings = false;
                    }
                }
            }
            catch(Exception ex)
            {
                // Error determining if file needs to be refreshed.  Just refresh it.
            }

            if (refreshSettings)
            {
                // Overwrites the cache even with null, so a failed read discards previously loaded
                // settings.
                _policySettings = await DeserializeSettingsAsync();

                if (_policySettings != null)
                {
                    success = true;
                }
            }
            else
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Returns null for a null key, before any successful refresh, or when no section holds a
        /// setting with a matching name and type. Computer policies win over user policies, then
        /// computer preferences, then user preferences; the first two report AdPolicy and the last
        /// two AdPreference.
        /// </summary>
        public LocationAwareSettingValue Get(SettingKey settingKey)
        {
            LocationAwareSettingValue locationAwareSetting = null;

            if (settingKey != null && _policySettings != null)
            {
                // Only the first AppSettings entry whose PackageName matches is searched; the
                // unconditional break after the user preferences lookup stops there even when
                // nothing was found.
                foreach (AppSettings appSetting in _policySettings.AppSettings)
                {
                    if (appSetting.PackageName.Equals(_appName, StringComparison.OrdinalIgnoreCase))
                    {
                        locationAwareSetting = FindSettingMatch(appSetting.ComputerPolicies, settingKey, SettingLocation.AdPolicy);

                        if (locationAwareSetting != null)
                        {
                            break;
                        }

                        locationAwareSetting = FindSettingMatch(appSetting.UserPolicies, settingKey, SettingLocation.AdPolicy);

                        if (locationAwareSetting != null)
                        {
                            break;
                        }

                        locationAwareSetting = FindSettingMatch(appSetting.ComputerPreferences, settingKey, SettingLocation.AdPreference);

                        if (locationAwareSetting != null)
                        {
                            break;
                        }

                        locationAwareSetting = FindSettingMatch(appSetting.UserPreferences, settingKey, SettingLocation.AdPreference);
                        break;
                    }
                }
            }

            return locationAwareSetting;
        }

        /// <summary>
        /// Scans containers whose name matches settingKey.ContainerName case-insensitively, then
        /// their settings by name. It builds a value only when the stored type fits
        /// settingKey.ValueType: IntSetting for bool or int, StringSetting for string,
        /// MultistringSetting for string[]. A name match with the wrong type is skipped and the
        /// scan continues, so a later setting with the same name can still match. Null sections,
        /// container arrays or keys give null.
        /// </summary>
        private LocationAwareSettingValue FindSettingMatch(ADSettings adSettings, SettingKey settingKey, SettingLocation location)
        {
            LocationAwareSettingValue locationAwareSetting = null;

            if (adSettings != null && adSettings.Containers != null && settingKey != null)
            {                
                foreach (var container in adSettings.Containers)
                {
                    // Containers with a blank name or no settings list are never matched.
                    if (locationAwareSetting == null
                        && !string.IsNullOrWhiteSpace(container.Name)
                        && container.ADSettingsList != null
                        && container.Name.Equals(settingKey.ContainerName, StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (var setting in container.ADSettingsList)
                        {
                            if (settingKey.Name.Equals(setting.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                //
                                // Deal with IntSetting types
                                //
                                if (setting is IntSetting)
                                {
                                    // For a bool key the integer is converted: 0 gives false, and
                                    // any other value, such as 1 or -1, gives true.
                                    if (settingKey.ValueType == typeof(bool))
                                    {
                                        var intSetting = setting as IntSetting;
                                        if (intSetting != null)
                                        {
                                            locationAwareSetting = new LocationAwareSettingValue()
                                            {
                                                Location = location,
                                                Value = intSetting.Value != 0
                                            };

                                            // This break leaves the inner loop, and the outer
                                            // container loop skips the remaining containers.
                                            break;
                                        }
                                    }
                                    else if (settingKey.ValueType == typeof(int))
                                    {
                                        var intSetting = setting as IntSetting;
                                        if (intSetting != null)
                                        {
                                            locationAwareSetting = new LocationAwareSettingValue()
                                            {
                                                Location = location,
                                                Value = intSetting.Value
                                            };

                                            break;
                                        }
                                    }
                                }

                                // Deal with StringSetting
                                if (setting is StringSetting && settingKey.ValueType == typeof(string))
                                {
                                    var stringSetting = setting as StringSetting;
                                    if (stringSetting != null)
                                    {
                                        locationAwareSetting = new LocationAwareSettingValue()
                                        {
                                            Location = location,
                                            Value = stringSetting.Value
                                        };

                                        break;
                                    }
                                }

                                // Deal with string[] types coming from MultistringSetting
                                if (setting is MultistringSetting && settingKey.ValueType == typeof(string[]))
                                {
                                    var multistring = setting as MultistringSetting;
                                    if (multistring != null)
                                    {
                                        // The Items array reference is placed into the result
                                        // directly.
                                        locationAwareSetting = new LocationAwareSettingValue()
                                        {
                                            Location = location,
                                            Value = multistring.Items
                                        };

                                        break;
                                    }
                                }
                            }
                        }
                    } 
                }
            }
            
            return locationAwareSetting;
        }

        /// <summary>
        /// Set and DeleteKey exist to satisfy ISettingsAgent but always throw
        /// NotSupportedException, so this agent is read-only.
        /// </summary>
        public void Set(SettingKey settingKey, object value)
        {
            // We will never set AD values.
            throw new NotSupportedException();
        }        

        public void DeleteKey(SettingKey settingKey)
        {
            // We will never set AD values.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Secure string storage is also unavailable through this agent; both this call and
        /// LoadSecureString always throw.
        /// </summary>
        public void SaveSecureString(SettingKey settingKey, string data)
        {
            // Not currently used
            throw new NotSupportedException();
        }

        public string LoadSecureString(SettingKey settingKey)
        {
            // Not currently used
            throw new NotSupportedException();
        }
        #endregion Public Methods
    }
}
