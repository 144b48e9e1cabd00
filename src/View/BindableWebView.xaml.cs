using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Common.View
{
    /// <summary>
    /// A WebView that handles displaying differently when it is loading and when data has been loaded.
    /// Also allows the Source and SourceUrl to be bound to.
    /// </summary>
    public sealed partial class BindableWebView : UserControl
    {
        /// <summary>
        /// The web page loaded event.
        /// </summary>
        public event EventHandler WebPageLoaded;

        /// <summary>
        /// The string that represents the data to display in the WebView.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(string), typeof(BindableWebView), new PropertyMetadata(string.Empty, SourceChanged));

        /// <summary>
        /// The Uri to the webpage to display in the WebView.
        /// </summary>
        public static readonly DependencyProperty SourceUrlProperty =
            DependencyProperty.Register("SourceUrl", typeof(string), typeof(BindableWebView), new PropertyMetadata(string.Empty, SourceUrlChanged));

        /// <summary>
        /// Initializes a new instance of the BindableWebView class.
        /// </summary>
        public BindableWebView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Get the internal WebView.
        /// </summary>
        public WebView WebViewContent
        {
            get { return WebView; }
        }

        /// <summary>
        /// Gets or sets the Source string.
        /// </summary>
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SourceUrl string.
        /// </summary>
        public string SourceUrl
        {
            get { return (string)GetValue(SourceUrlProperty); }
            set { SetValue(SourceUrlProperty, value); }
        }

        /// <summary>
        /// The callback for whenever the Source property is changed.
        /// </summary>
        /// <param name="dependencyObject">The object containing the Source string.</param>
        /// <param name="args">PropertyChangedEventArgs.</param>
        private static void SourceChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            BindableWebView bindableWebView = (BindableWebView)dependencyObject;

            // Null, empty or whitespace values load nothing and leave the current content in
            // place.
            if (!string.IsNullOrWhiteSpace(args.NewValue as string))
            {
                // Load the source data.
                bindableWebView.WebView.NavigateToString(bindableWebView.Source);
            }
        }

        /// <summary>
        /// The callback for whenever the SourceUrl property is changed.
        /// </summary>
        /// <param name="dependencyObject">The object containing the SourceUrl string.</param>
        /// <param name="args">PropertyChangedEventArgs.</param>
        private static void SourceUrlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            BindableWebView bindableWebView = (BindableWebView)dependencyObject;

            if (!string.IsNullOrWhiteSpace(args.NewValue as string))
            {
                // Load the source uri.
                bindableWebView.WebView.Navigate(new Uri(bindableWebView.SourceUrl));
                // Subscribed on each change and removed in WebViewLoadCompleted; a handler still
                // attached from an earlier change is removed first, so only one is ever attached.
                bindableWebView.WebView.LoadCompleted -= bindableWebView.WebViewLoadCompleted;
                bindableWebView.WebView.LoadCompleted += bindableWebView.WebViewLoadCompleted;

                // Hide the web page until it is loaded.
                bindableWebView.WebView.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Callback for whenever the web view is done loading.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">NavigationEventArgs.</param>
        private void WebViewLoadCompleted(object sender, NavigationEventArgs e)
        {
            // The handler unsubscribes itself, so a later navigation inside the page does not
            // raise WebPageLoaded again.
            this.WebView.LoadCompleted -= WebViewLoadCompleted;
            this.WebView.Visibility = Visibility.Visible;

            // Checking for null skips the call when nothing has subscribed to WebPageLoaded.
            if (this.WebPageLoaded != null)
            {
                this.WebPageLoaded(this, new EventArgs());
            }
        }
    }
}
