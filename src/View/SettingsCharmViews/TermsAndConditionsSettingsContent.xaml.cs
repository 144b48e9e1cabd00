/*
 * A full-window page holds the terms and conditions in a popup. The root grid takes the window's
 * size when the page is built and again on each window size change. Show opens the popup and the
 * back button closes it.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

// The User Control item template is documented at http://go.microsoft.com/fwlink/?LinkId=234236

namespace Common.View.SettingsCharmViews
{
    public sealed partial class TermsAndConditionsSettingsContent
    {
        public TermsAndConditionsSettingsContent()
        {
            InitializeComponent();

            //Hook up resizing events
            RootGrid.Width = Window.Current.Bounds.Width;
            RootGrid.Height = Window.Current.Bounds.Height;
            // Without this subscription the grid would keep the size taken above after the window
            // is resized.
            Window.Current.SizeChanged += WindowSizeChanged;
        }

        void WindowSizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            RootGrid.Width = Window.Current.Bounds.Width;
            RootGrid.Height = Window.Current.Bounds.Height;
        }

        public void Show()
        {
            ContentPopup.IsOpen = true;
        }

        private void BackButtonClick(object sender, RoutedEventArgs e)
        {
            ContentPopup.IsOpen = false;
        }
    }
}
