using System;
using System.Threading.Tasks;

namespace Common.View.SettingsCharmViews
{
    /// <summary>
    /// What the About and Settings pages of the settings charm show.
    /// </summary>
    public interface ICommonSettingsContentViewModel
    {
        string ApplicationName { get; }
        string AppVersionText { get; }
        Uri ApplicationLogo { get; }
        bool AllowUsageStats { get; set; }

        Task NavigateToHelpSite();
        Task NavigateToPrivacySite();
        void UpdateToLatestUsageSetting();
    }
}
