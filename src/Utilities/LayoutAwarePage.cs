using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Common.Utilities
{
    /// <summary>
    /// A page that is told when the window size, and so its layout, changes.
    /// </summary>
    public class LayoutAwarePage : Page
    {
        public LayoutAwarePage()
        {
            Window.Current.SizeChanged += WindowSizeChanged;
        }

        /// <summary>
        /// Called whenever the window size changes. Does nothing here; derived pages switch their
        /// layout.
        /// </summary>
        protected virtual void HandleLayoutChange()
        {
        }

        private void WindowSizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            HandleLayoutChange();
        }
    }
}
