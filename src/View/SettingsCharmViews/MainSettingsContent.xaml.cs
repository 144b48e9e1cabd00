using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Common.View.SettingsCharmViews
{
    /// <summary>
    /// The Settings page of the settings charm: the usage data switch, bound to AllowUsageStats of
    /// its data context, and below it the content the application adds.
    /// </summary>
    public sealed partial class MainSettingsContent : UserControl
    {
        public MainSettingsContent()
        {
            this.InitializeComponent();
        }

        public void AddExtraContent(FrameworkElement content)
        {
            ExtraContentPanel.Children.Add(content);
        }
    }
}
