using Common.Model;
using Common.Services.ServiceLocator;
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Common.View
{
    /// <summary>
    /// A page that displays a web site in an embedded browser.
    /// </summary>
    public sealed partial class EmbeddedWebBrowserPage : CommonPageBase, ICommonPageBaseProvider
    {
        /// <summary>
        /// Initializes a new instance of the EmbeddedWebBrowserPage class.
        /// </summary>
        public EmbeddedWebBrowserPage()
        {
			InitializeComponent();
            // The page binds to itself, so its own BackgroundImagePath, EnableDependencyNotifier
            // and PageTitle properties are the binding source.
            DataContext = this;
        }

        /// <summary>
        /// Called when this page is navigated to.
        /// </summary>
        /// <param name="e">Event Data.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Verify that the parameter is actually a string.
            if (e != null && e.Parameter is string)
            {
                string url = (e.Parameter as string);
                // The Uri constructor throws on a relative or malformed string, so the parameter
                // must be an absolute address.
                TheWebView.Navigate(new Uri( url));
            }
        }

        public string BackgroundImagePath
        {
            get { return String.Empty; }
        }

        public bool EnableDependencyNotifier
        {
            get { return false; }
        }

        public string PageTitle
        {
            get
            {
                // Read on every get rather than cached, so the title follows whatever
                // IApplicationInformation is registered at the time of binding.
                IApplicationInformation applicationInformation = ServiceManager.GetInstance().Resolve<IApplicationInformation>();
                return applicationInformation.Title;
            }
        }
    }
}
