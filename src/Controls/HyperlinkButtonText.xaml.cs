/*
 * Switches the whole window's pointer cursor to a hand while the pointer is over this hyperlink
 * button, and back to an arrow when the pointer leaves or the button loses focus.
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
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

namespace Common.Controls
{
    public sealed class HyperlinkButtonText : HyperlinkButton
    {
        /// <summary>
        /// Created once and shared by every instance, so hovering does not build a new cursor each
        /// time.
        /// </summary>
        private static CoreCursor _handCursor = new CoreCursor(CoreCursorType.Hand, 1);
        private static CoreCursor _arrowCursor = new CoreCursor(CoreCursorType.Arrow, 2);

        protected override void OnPointerEntered(PointerRoutedEventArgs e)
        {
            base.OnPointerEntered(e);

            SetHotCursor(true);
        }

        protected override void OnPointerExited(PointerRoutedEventArgs e)
        {
            base.OnPointerExited(e);

            SetHotCursor(false);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            SetHotCursor(false);
        }

        private void SetHotCursor(bool hot)
        {
            // Sets the cursor on the current CoreWindow, not on this control, so it lasts until
            // the next SetHotCursor call or other code changes it.
            Window.Current.CoreWindow.PointerCursor = hot ? _handCursor : _arrowCursor;
        }
    }
}
