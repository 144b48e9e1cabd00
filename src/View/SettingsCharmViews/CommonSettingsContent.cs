using System.Text;
using System.Threading.Tasks;
using Common.Model;
using Common.Services;
using Common.Services.ServiceLocator;
using Common.Services.Settings;
using Common.Utilities.Logging;
using Windows.ApplicationModel.Resources;
using Windows.Networking.Connectivity;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Common.View.SettingsCharmViews
{
    public class CommonSettingsContent
    {
        private ApplicationSettingsPopup m_popup;
        private CommonSettingsContentViewModel m_viewModel;

        private TermsAndConditionsSettingsContent m_termsPopup;
        private AboutSettingsContent m_aboutContent;

        private MainSettingsContent m_settingsContent;

        private ISettingsAgent m_settingsManager;
        private ResourceLoader m_resLoader;

        /// <summary>
        /// Builds the About and Settings pages over one view model and adds both to the settings
        /// charm.
        /// </summary>
        public CommonSettingsContent()
        {
            m_settingsManager = ServiceManager.GetInstance().Resolve<ISettingsAgent>();
            m_resLoader = new ResourceLoader("Common/Resources");
            m_viewModel = new CommonSettingsContentViewModel(m_settingsManager, ServiceManager.GetInstance().Resolve<IApplicationInformation>());
            m_popup = new ApplicationSettingsPopup();
            m_termsPopup = new TermsAndConditionsSettingsContent();
            m_aboutContent = new AboutSettingsContent();
            m_settingsContent = new MainSettingsContent();

            m_aboutContent.DataContext = m_viewModel;
            m_settingsContent.DataContext = m_viewModel;
            m_aboutContent.PrivacyClick += HandlePrivacy;
            m_aboutContent.TermsClick += HandleTermsAndConditions;

            m_popup.AddSetting("About", m_resLoader.GetString("Common_About"), ShowAbout);
            m_popup.AddSetting("Settings", m_resLoader.GetString("Common_Settings"), ShowSettings);
        }

        /// <summary>
        /// Content is appended to the settings page; the data context is set only when one is
        /// supplied, otherwise the element keeps its inherited one.
        /// </summary>
        public void AddSettingsContent(FrameworkElement content, object dataContext = null)
        {
            if (content != null)
            {
                if (dataContext != null)
                {
                    content.DataContext = dataContext;
                }

                m_settingsContent.AddExtraContent(content);
            }
            else
            {
                //This should never happen, if it does remember that the api is designed
                //where this should always be non-null.
                Logger.Log(LogSeverity.Error, "CommonSettingsContent AddSettingsContent FrameworkElement is null");
            }
        }

        public Task ShowAbout()
        {
            m_popup.SetPageTitle(m_resLoader.GetString("Common_About"));
            m_popup.DisplayControl(m_aboutContent);
            // The page is shown synchronously, so the returned task is already complete.
            return Task.FromResult(true);
        }

        private void HandlePrivacy(object sender, RoutedEventArgs e)
        {
            m_viewModel.NavigateToPrivacySite();
        }

        private void HandleTermsAndConditions(object sender, RoutedEventArgs e)
        {
            m_termsPopup.Show();
        }

        /// <summary>
        /// True when the usage stats value comes from AD policy or AD preference rather than from
        /// the user.
        /// </summary>
        public bool IsAllowUsageStatsConfiguredByAD {
            get {
                LocationAwareSettingValue value = m_settingsManager.Get(CommonSettingsContentViewModel.MainSettingsSectionSettings.AllowUsageStats);
                return (value.Location == Services.Settings.SettingLocation.AdPolicy || value.Location == Services.Settings.SettingLocation.AdPreference);
            }
        }

        public Task ShowSettings()
        {
            // Only disables the page; nothing here sets IsEnabled back to true, so once locked the
            // page stays disabled for this instance.
            if (IsAllowUsageStatsConfiguredByAD) {
                //if allowmitigationUsage is policy enabled or pref enabled we disallow changing to disabled
                m_settingsContent.IsEnabled = false;
            }

            m_popup.SetPageTitle(m_resLoader.GetString("Common_Settings"));
            m_popup.DisplayControl(m_settingsContent);

            //Issue:Checkbox value may not reflect latest value 
            //e.g. User may have opted out, causing all background tasks to be unregistered, but the setting 
            //will not update until updated here
            m_viewModel.UpdateToLatestUsageSetting();
            // A completed task, like ShowAbout.
            return Task.FromResult(true);
        }
    }
}
