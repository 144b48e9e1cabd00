using Common.Model;
using Common.Services;
using Common.Services.ServiceLocator;
using Common.Services.Settings;
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.Resources;
using Windows.Foundation;
using Windows.System.Threading;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace Common.View
{
    public sealed partial class MetricCollectionPromptPopup : UserControl
    {
        private ISettingsAgent m_settingsAgent;
        private AutoResetEvent m_resetEvent = new AutoResetEvent(false);

        /// <summary>
        /// Initializes a new instance of the MetricCollectionPromptPopup class.
        /// </summary>
        public MetricCollectionPromptPopup()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The show the prompt popup.
        /// </summary>
        public async Task ShowPopup()
        {
            // Resolved here rather than in the constructor; if this returns null, the button
            // handlers skip saving the choice but still release the wait.
            m_settingsAgent = ServiceManager.GetInstance().Resolve<ISettingsAgent>();
            ResourceLoader resourceLoader = new ResourceLoader("Common/Resources");
            IApplicationInformation applicationInformation = ServiceManager.GetInstance().Resolve<IApplicationInformation>();
            if (resourceLoader != null && applicationInformation != null)
            {
                var promptString = resourceLoader.GetString("Common_MetricPopupPrompt");
                // Every "%s" in the resource string is replaced by the application title, for
                // example "Allow %s to collect data?" becomes "Allow MyApp to collect data?".
                promptString = promptString.Replace("%s", applicationInformation.Title);
                PromptText.Text = promptString;
            }

            // Sized to the whole window so the grid covers the page beneath it while the prompt is
            // shown.
            PopupGrid.Width = Window.Current.Bounds.Width;
            PopupGrid.Height = Window.Current.Bounds.Height;
            PopupGrid.Visibility = Visibility.Visible;

            // Pause execution on this thread, as we need a popup here that is blocking.
            await Windows.System.Threading.ThreadPool.RunAsync(WaitForUserInput);
            PopupGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Pause execution on this thread while waiting for user input.
        /// </summary>
        /// <param name="operation">IAsyncAction</param>
        private void WaitForUserInput(IAsyncAction operation)
        {
            // Blocks until OkButtonClick or NoButtonClick calls Set; the AutoResetEvent then
            // resets itself, so each ShowPopup needs one new click.
            m_resetEvent.WaitOne();
        }

        /// <summary>
        /// Handle being notified that the user clicked Ok on our prompt.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            if (m_settingsAgent != null)
            {
                SettingKey key = new SettingKey()
                {
                    Name = "AllowUsageStats",
                    ValueType = typeof(bool),
                    DefaultValue = false,
                    ContainerName = "Settings"
                };

                m_settingsAgent.Set(key, true);
            }

            // Set runs even when no settings agent was resolved, so ShowPopup always completes
            // after a click.
            m_resetEvent.Set();
        }

        /// <summary>
        /// Handle being notified that the user clicked No on our prompt.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void NoButtonClick(object sender, RoutedEventArgs e)
        {
            BackgroundTasks_MetricCollection.IMetricCollectionAgent metricCollectionAgent = ServiceManager.GetInstance().Resolve<BackgroundTasks_MetricCollection.IMetricCollectionAgent>();
            if (metricCollectionAgent != null)
            {
                // The opt-out event is recorded before the setting is stored as false.
                metricCollectionAgent.AddEvent(BackgroundTasks_MetricCollection.MetricEvent.OptOutOfDataEvent());
            }

            if (m_settingsAgent != null)
            {
                SettingKey key = new SettingKey()
                {
                    Name = "AllowUsageStats",
                    ValueType = typeof(bool),
                    DefaultValue = false,
                    ContainerName = "Settings"
                };

                m_settingsAgent.Set(key, false);
            }

            m_resetEvent.Set();
        }
    }
}
