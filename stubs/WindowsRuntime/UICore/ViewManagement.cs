// Stand-in for the Windows Runtime: Windows.UI.ViewManagement (the view state follows Window.Current.Bounds).
using Windows.Foundation;
using Windows.UI.Xaml;

namespace Windows.UI.ViewManagement
{
    public enum ApplicationViewState
    {
        FullScreenLandscape = 0,
        Filled = 1,
        Snapped = 2,
        FullScreenPortrait = 3
    }

    public sealed class ApplicationView
    {
        private ApplicationView()
        {
        }

        /// <summary>320 wide or less is Snapped, taller than wide is FullScreenPortrait, else FullScreenLandscape.</summary>
        public static ApplicationViewState Value
        {
            get
            {
                Rect bounds = Window.Current.Bounds;
                if (bounds.Width <= 320)
                {
                    return ApplicationViewState.Snapped;
                }

                return bounds.Height > bounds.Width ? ApplicationViewState.FullScreenPortrait : ApplicationViewState.FullScreenLandscape;
            }
        }
    }
}
