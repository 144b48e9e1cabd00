using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Common.View.SettingsCharmViews
{
    /// <summary>
    /// The About page of the settings charm: the application's name, version and logo from its
    /// data context, and the privacy and terms links.
    /// </summary>
    public sealed partial class AboutSettingsContent : UserControl
    {
        public AboutSettingsContent()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Raised when the privacy link is clicked.
        /// </summary>
        public event RoutedEventHandler PrivacyClick;

        /// <summary>
        /// Raised when the terms link is clicked.
        /// </summary>
        public event RoutedEventHandler TermsClick;

        private void PrivacyLinkClick(object sender, RoutedEventArgs e)
        {
            if (PrivacyClick != null)
            {
                PrivacyClick(this, e);
            }
        }

        private void TermsLinkClick(object sender, RoutedEventArgs e)
        {
            if (TermsClick != null)
            {
                TermsClick(this, e);
            }
        }
    }
}
