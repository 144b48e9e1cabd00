using Common.Services.Settings;

namespace Common.Services
{
    /// <summary>
    /// Reads and writes the application's settings by key.
    /// </summary>
    public interface ISettingsAgent
    {
        LocationAwareSettingValue Get(SettingKey settingKey);
        void Set(SettingKey settingKey, object data);
        void DeleteKey(SettingKey settingKey);
        void SaveSecureString(SettingKey settingKey, string data);
        string LoadSecureString(SettingKey settingKey);
    }
}
