/*
 * Holds the state behind the About and Settings pages of the settings charm. The app title,
 * version text and logo come from the application information service, and the usage-statistics
 * choice is read from and written to the settings agent under one key. After construction, the
 * choice changes only through the AllowUsageStats setter. That setter notifies bindings and saves,
 * and it adds an opt-out metric event first when the new value is false.
 * UpdateToLatestUsageSetting pulls the stored value back through that same setter.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using BackgroundTasks_MetricCollection;
using Common.Services;
using Common.Services.Settings;
using Common.Utilities.Logging;
using GalaSoft.MvvmLight;
using Windows.ApplicationModel.Resources;
using Windows.System;
using Common.Model;
using Common.Services.ServiceLocator;

namespace Common.View.SettingsCharmViews
{
    /// <summary>
    /// ViewModel for the settings popup
    /// </summary>
    public class CommonSettingsContentViewModel : ViewModelBase, ICommonSettingsContentViewModel
    {
        /// <summary>
        /// Setting keys of the main settings section
        /// </summary>
        public static class MainSettingsSectionSettings
        {
            /// <summary>
            /// Whether or not to share experience data
            /// </summary>
            public static SettingKey AllowUsageStats = new SettingKey()
            {
                Name = "AllowUsageStats",
                ValueType = typeof(bool),
                DefaultValue = false,
                ContainerName = "Settings"
            };
        }

        private ISettingsAgent m_settingsManager;
        private IApplicationInformation _applicationInformation;
        
        /// <summary>
        /// Starts as the stored value; UpdateToLatestUsageSetting brings it into line with the
        /// stored value again.
        /// </summary>
        private bool mb_allowUsageStats;

        /// <summary>
        /// A null settings agent is logged and then rejected with ArgumentNullException, because
        /// every property and save below depends on it.
        /// </summary>
        public CommonSettingsContentViewModel(ISettingsAgent settingsManager, IApplicationInformation applicationInfoProvider)
        {
            if (settingsManager == null)
            {
                Logger.Log(LogSeverity.Error, "CommonSettingsContentViewModel Constructor argument null");
                throw new ArgumentNullException("Argument to CommonSettingsContentViewModel constructor null");
            }

            m_settingsManager = settingsManager;
            // The field is seeded directly rather than through the setter, so construction neither
            // raises a change notification nor writes the value back.
            mb_allowUsageStats = m_settingsManager.Get(MainSettingsSectionSettings.AllowUsageStats).AsBool();
            _applicationInformation = ServiceManager.GetInstance().Resolve<Model.IApplicationInformation>();
        }

        public async Task NavigateToHelpSite()
        {
            bool ignoredRetVal = await Launcher.LaunchUriAsync(new Uri("http://www.vendor.example"));
        }

        public async Task NavigateToPrivacySite()
        {
            ResourceLoader resourceLoader = new ResourceLoader("Common/Resources");           
            bool ignoredRetVal = await Launcher.LaunchUriAsync(new Uri(resourceLoader.GetString("Common_PrivacyWebsite")));
        }

        public void UpdateToLatestUsageSetting()
        {
            // Going through the setter means a stored value that differs from the field raises the
            // change notification and is saved again. An equal value does nothing.
            AllowUsageStats = m_settingsManager.Get(MainSettingsSectionSettings.AllowUsageStats).AsBool();
        }

        #region Properties

        public string AppVersionText
        {
            get 
            {
                ResourceLoader resources = new ResourceLoader("Common/Resources");
                // For example, a resource string "Version" and an application version of 1.2 give
                // "Version 1.2".
                return resources.GetString("Common_Version") + " " + _applicationInformation.Version;
            }
        }

        public string ApplicationName
        {
            get
            {
                return _applicationInformation.Title;
            }
        }

        public bool AllowUsageStats
        {
            get { return this.mb_allowUsageStats; }
            set
            {
                // Only a real change notifies and saves, so a binding echoing back the value it
                // just received causes no extra write or event.
                if (this.mb_allowUsageStats != value)
                {
                    this.mb_allowUsageStats = value;
                    RaisePropertyChanged("AllowUsageStats");
                    SaveSettings();
                }
            }
        }

        public Uri ApplicationLogo
        {
            get
            {
                return _applicationInformation.SettingsPageLogoImage;
            }
        }
        #endregion

        private void SaveSettings()
        {
            // Turning the setting off records an opt-out event before the value is stored.
            if (!mb_allowUsageStats)
            {
                IMetricCollectionAgent manager = ServiceManager.GetInstance().Resolve<IMetricCollectionAgent>();
                manager.AddEvent(MetricEvent.OptOutOfDataEvent());
            }

            m_settingsManager.Set(MainSettingsSectionSettings.AllowUsageStats, this.mb_allowUsageStats);
        }
    }
}
