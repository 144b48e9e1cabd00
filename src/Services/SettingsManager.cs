using Common.Services.Settings;
using Common.Utilities.Logging;

namespace Common.Services
{
    /// <summary>
    /// so this is a class that handles the abstract layer over the top of the various settings modes we currently use. Behind the scenes, there is no key-value pair data storage that is universal,
    ///  all of the values must be stored in different ways. This class abstracts that away.
    /// </summary>
    public sealed class SettingsManager : ISettingsAgent
    {
        #region Constructor

        public SettingsManager(ISettingsAgent metroSettingsAgent, ISettingsAgent activeDirectoryAgent)
        {
            _metroSettingsAgent = metroSettingsAgent;
            _activeDirectoryAgent = activeDirectoryAgent;

            // Fields are assigned before the checks, but the throw means no instance ever exists
            // with a null agent, so the other methods call both agents without null checks.
            if (_metroSettingsAgent == null)
            {
                throw new System.ArgumentNullException("_metroSettingsAgent is null");
            }

            if (_activeDirectoryAgent == null)
            {
                throw new System.ArgumentNullException("_activeDirectoryAgent is null");
            }
        }

        #endregion
        
        #region public methods

        /// <summary>
        /// this function will take a settings key, and return its value, since it now acts as the abstraction layer, it has to check both of the settings agents, for the highest level value, and return that.
        /// </summary>
        /// <param name="settingKey"></param>
        /// <returns></returns>
        public LocationAwareSettingValue Get(SettingKey settingKey)
        {
            LocationAwareSettingValue locationValue = null;

            // check that we actually got a key
            if (settingKey == null)
            {
                Logger.Log(LogSeverity.Error, "SettingsManager::Get() received null settingKey. Using empty setting.");
                // A null key has no DefaultValue to fall back on, so the result carries Location
                // None and a null Value instead of throwing.
                locationValue = new LocationAwareSettingValue { Location = SettingLocation.None, Value = null };
            }
            else
            {
                // try to get the value from AD Settings
                try 
                {
                    // A directory policy value wins over the local one, so a local value is only
                    // read when this returns null or throws; any exception is swallowed so a
                    // failing policy source never blocks the local lookup.
                    locationValue = _activeDirectoryAgent.Get(settingKey);
                } 
                catch(System.Exception)
                {
                    // do nothing here
                }

                // did we get a value
                if (locationValue == null)
                {
                    // try to get the value from Metro settings
                    try
                    {
                        locationValue = _metroSettingsAgent.Get(settingKey);
                    }
                    catch(System.Exception)
                    {
                        // do nothing here
                    }

                    if (locationValue == null)
                    {
                        // Reached only when neither agent produced a value; the location is
                        // reported as DefaultValue so callers can tell a fallback apart from a
                        // stored setting.
                        locationValue = new LocationAwareSettingValue { Location = SettingLocation.DefaultValue, Value = settingKey.DefaultValue };
                    }
                }
            }

            return locationValue;
        }

        /// <summary>
        /// this function sets the value of the setting in the local settings agent.
        /// </summary>
        /// <param name="settingKey"></param>
        /// <param name="value"></param>
        public void Set(SettingKey settingKey, object value)
        {
            // set the local value
            _metroSettingsAgent.Set(settingKey, value);
        }

        /// <summary>
        /// this will delete the value associated with that key from the local settings agent.
        /// </summary>
        /// <param name="settingKey"></param>
        public void DeleteKey(SettingKey settingKey)
        {
            // Only the local store is changed, so after deletion Get can still return a policy
            // value for the same key.
            _metroSettingsAgent.DeleteKey(settingKey);
        }

        /// <summary>
        /// This setting will save a secure string to the appropriate settings agent
        /// </summary>
        /// <param name="settingKey"></param>
        /// <param name="data"></param>
        public void SaveSecureString(SettingKey settingKey, string data)
        {
            // Secure strings go only to the local agent and never consult the policy source,
            // unlike Get.
            _metroSettingsAgent.SaveSecureString(settingKey, data);
        }

        /// <summary>
        /// This setting will load a secure string from the appropriate settings agent
        /// </summary>
        /// <param name="settingKey"></param>
        public string LoadSecureString(SettingKey settingKey)
        {
            return _metroSettingsAgent.LoadSecureString(settingKey);
        }

        #endregion

        #region private data members

        private ISettingsAgent _metroSettingsAgent; 
        private ISettingsAgent _activeDirectoryAgent; 

        #endregion
    }
}
