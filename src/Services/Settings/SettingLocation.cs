namespace Common.Services.Settings
{
    /// <summary>
    /// Where a setting's value came from.
    /// </summary>
    public enum SettingLocation
    {
        None,
        DefaultValue,
        AppSetting,
        AdPreference,
        AdPolicy
    }
}
