// Stand-in for the Windows Runtime: Windows.UI.Xaml.Controls controls, content controls, pages and the frame.
using System;
using System.Collections.Generic;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml.Controls
{
    public class Control : FrameworkElement
    {
        public static DependencyProperty IsEnabledProperty { get; } =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));

        private static Control focused;

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// The control that had focus loses it (OnLostFocus); then GotFocus is raised on this
        /// control and on each of its parents, with this control as OriginalSource.
        /// </summary>
        public bool Focus(FocusState value)
        {
            // This always returns true and ignores both value and IsEnabled, whereas the real
            // Control.Focus returns false when the control cannot take focus, for example when it
            // is disabled.
            if (focused != this)
            {
                Control previous = focused;
                focused = this;
                if (previous != null)
                {
                    previous.OnLostFocus(new RoutedEventArgs { OriginalSource = previous });
                }

                RaiseFocusEvent();
            }

            return true;
        }

        /// <summary>The host's part: the pointer enters the control.</summary>
        public void RaisePointerEntered()
        {
            // Neither this nor RaisePointerExited exists on the real Control; both only call the
            // overridable handler, and this stub has no PointerEntered or PointerExited event.
            OnPointerEntered(new PointerRoutedEventArgs { OriginalSource = this });
        }

        /// <summary>The host's part: the pointer leaves the control.</summary>
        public void RaisePointerExited()
        {
            OnPointerExited(new PointerRoutedEventArgs { OriginalSource = this });
        }

        protected virtual void OnLostFocus(RoutedEventArgs e)
        {
        }

        protected virtual void OnPointerEntered(PointerRoutedEventArgs e)
        {
        }

        protected virtual void OnPointerExited(PointerRoutedEventArgs e)
        {
        }
    }

    public class ContentControl : Control
    {
        public static DependencyProperty ContentProperty { get; } =
            DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), null);

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override IEnumerable<UIElement> ChildElements
        {
            get { return Content is UIElement ? new[] { (UIElement)Content } : new UIElement[0]; }
        }

        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == ContentProperty)
            {
                RemoveChild(oldValue as UIElement);
                AddChild(newValue as UIElement);
            }

            base.OnValueChanged(dp, oldValue, newValue);
        }
    }

    [ContentProperty(Name = "Content")]
    public class UserControl : Control
    {
        public static DependencyProperty ContentProperty { get; } =
            DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), null);

        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override IEnumerable<UIElement> ChildElements
        {
            get { return Content != null ? new[] { Content } : new UIElement[0]; }
        }

        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == ContentProperty)
            {
                RemoveChild(oldValue as UIElement);
                AddChild(newValue as UIElement);
            }

            base.OnValueChanged(dp, oldValue, newValue);
        }
    }

    public class Page : UserControl
    {
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }
    }

    /// <summary>Creates a page per navigation; back and forward keep (type, parameter) stacks.</summary>
    public class Frame : ContentControl
    {
        public static DependencyProperty CanGoBackProperty { get; } =
            DependencyProperty.Register("CanGoBack", typeof(bool), typeof(Frame), new PropertyMetadata(false));

        public static DependencyProperty CanGoForwardProperty { get; } =
            DependencyProperty.Register("CanGoForward", typeof(bool), typeof(Frame), new PropertyMetadata(false));

        private readonly Stack<Tuple<Type, object>> backStack = new Stack<Tuple<Type, object>>();
        private readonly Stack<Tuple<Type, object>> forwardStack = new Stack<Tuple<Type, object>>();
        private Tuple<Type, object> current;

        public bool CanGoBack
        {
            get { return (bool)GetValue(CanGoBackProperty); }
        }

        public bool CanGoForward
        {
            get { return (bool)GetValue(CanGoForwardProperty); }
        }

        public bool Navigate(Type sourcePageType)
        {
            return Navigate(sourcePageType, null);
        }

        /// <summary>
        /// The page being left gets no OnNavigatedFrom call here, unlike the real Frame, which
        /// calls it before the next page is shown.
        /// </summary>
        public bool Navigate(Type sourcePageType, object parameter)
        {
            if (current != null)
            {
                backStack.Push(current);
            }

            forwardStack.Clear();
            Show(Tuple.Create(sourcePageType, parameter));
            return true;
        }

        public void GoBack()
        {
            if (backStack.Count > 0)
            {
                forwardStack.Push(current);
                Show(backStack.Pop());
            }
        }

        public void GoForward()
        {
            if (forwardStack.Count > 0)
            {
                backStack.Push(current);
                Show(forwardStack.Pop());
            }
        }

        private void Show(Tuple<Type, object> entry)
        {
            current = entry;
            SetValue(CanGoBackProperty, backStack.Count > 0);
            SetValue(CanGoForwardProperty, forwardStack.Count > 0);

            Page page = (Page)Activator.CreateInstance(entry.Item1);
            Content = page;
            page.OnNavigatedTo(new NavigationEventArgs(entry.Item2));
        }
    }
}
