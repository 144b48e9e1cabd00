// Stand-in for the Windows Runtime: Windows.UI.Xaml.Controls buttons, text, images, scrolling, switches and the web view (no rendering).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml.Controls
{
    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    public sealed class TextBlock : FrameworkElement
    {
        public static DependencyProperty TextProperty { get; } =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(""));

        public TextBlock()
        {
            FontSize = 14.667;
            TextWrapping = TextWrapping.NoWrap;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// FontSize, Foreground and TextWrapping are plain properties here, not dependency
        /// properties as on the real TextBlock, so they cannot be bound.
        /// </summary>
        public double FontSize { get; set; }

        public Brush Foreground { get; set; }

        public TextWrapping TextWrapping { get; set; }
    }

    public sealed class Image : FrameworkElement
    {
        public static DependencyProperty SourceProperty { get; } =
            DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image), null);

        public Image()
        {
            Stretch = Stretch.Uniform;
        }

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Stretch Stretch { get; set; }
    }

    /// <summary>Keeps the offsets it is told to scroll to.</summary>
    public sealed class ScrollViewer : ContentControl
    {
        public double HorizontalOffset { get; private set; }

        public double VerticalOffset { get; private set; }

        /// <summary>
        /// The offset is stored as given, whereas the real ScrollViewer clamps it to the scrollable
        /// range.
        /// </summary>
        public void ScrollToHorizontalOffset(double offset)
        {
            HorizontalOffset = offset;
        }

        public void ScrollToVerticalOffset(double offset)
        {
            VerticalOffset = offset;
        }
    }

    public sealed class ToggleSwitch : Control
    {
        public static DependencyProperty IsOnProperty { get; } =
            DependencyProperty.Register("IsOn", typeof(bool), typeof(ToggleSwitch), new PropertyMetadata(false));

        /// <summary>
        /// This stub raises no Toggled event when IsOn changes, unlike the real ToggleSwitch.
        /// </summary>
        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }

        public object Header { get; set; }
    }

    /// <summary>
    /// A renderer is not rebuilt: the web view keeps what it was told to show and raises
    /// LoadCompleted shortly after Navigate or NavigateToString has returned.
    /// </summary>
    public sealed class WebView : FrameworkElement
    {
        private Uri source;

        public event LoadCompletedEventHandler LoadCompleted;

        public Uri Source
        {
            get { return source; }
            set { Navigate(value); }
        }

        /// <summary>The text last given to NavigateToString (null after Navigate).</summary>
        public string SourceString { get; private set; }

        public void Navigate(Uri source)
        {
            this.source = source;
            SourceString = null;
            RaiseLoadCompletedLater();
        }

        public void NavigateToString(string text)
        {
            source = null;
            SourceString = text;
            RaiseLoadCompletedLater();
        }

        private void RaiseLoadCompletedLater()
        {
            // LoadCompleted runs on a thread-pool thread here, with null as its navigation
            // argument, whereas the real WebView raises it on the UI thread.
            Task.Delay(1).ContinueWith(t =>
            {
                LoadCompletedEventHandler handler = LoadCompleted;
                if (handler != null)
                {
                    handler(this, new NavigationEventArgs(null));
                }
            });
        }
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public static DependencyProperty CommandProperty { get; } =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ButtonBase), null);

        public event RoutedEventHandler Click;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>Raises Click, then runs Command if it can execute (reached through the automation peers).</summary>
        internal void RaiseClick()
        {
            if (Click != null)
            {
                Click(this, new RoutedEventArgs { OriginalSource = this });
            }

            ICommand command = Command;
            // Command gets null as its parameter, and a disabled button still clicks; the real
            // ButtonBase passes CommandParameter.
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }

    [ContentProperty(Name = "Child")]
    public sealed class Popup : FrameworkElement
    {
        public static DependencyProperty IsOpenProperty { get; } =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Popup), new PropertyMetadata(false));

        private UIElement child;

        public event EventHandler<object> Opened;

        public event EventHandler<object> Closed;

        public UIElement Child
        {
            get { return child; }
            set { child = ReplaceChild(child, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public bool IsLightDismissEnabled { get; set; }

        internal override IEnumerable<UIElement> ChildElements
        {
            get { return child != null ? new[] { child } : new UIElement[0]; }
        }

        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnValueChanged(dp, oldValue, newValue);
            EventHandler<object> handler = IsOpen ? Opened : Closed;
            if (dp == IsOpenProperty && handler != null)
            {
                handler(this, null);
            }
        }
    }
}
