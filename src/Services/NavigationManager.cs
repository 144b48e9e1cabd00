using Common.Utilities.Logging;
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Common.Services
{

    public sealed class NavigationManager : INavigationManager
    {
        private Frame _navigableRoot;
        private Type _homePage;

        public event EventHandler AppClosing;
        public event EventHandler PopUpOpenedEvent;
        public event EventHandler PopUpClosedEvent;



        /// <summary>
        /// The frame is resolved lazily from the current window's content on first use.
        /// </summary>
        public NavigationManager()
        {
        }

        /// <summary>
        /// Initializes the navigation manager with a frame.
        /// </summary>
        public NavigationManager(Frame frame)
        {
            // A null frame is ignored here, leaving the lazy lookup in place.
            NavigableRoot = frame;
        }

        /// <summary>
        /// Navigates to the specified type
        /// </summary>
        public void Navigate(Type sourcePageType)
        {
            // Without a frame or a page type the call silently does nothing.
            if (NavigableRoot != null && sourcePageType != null)
            {
                NavigableRoot.Navigate(sourcePageType);
            }
        }

        /// <summary>
        /// Navigates to the specified type with parameters
        /// </summary>
        public void Navigate(Type sourcePageType, object parameter)
        {
            if (NavigableRoot != null && sourcePageType != null)
            {
                NavigableRoot.Navigate(sourcePageType, parameter);
            }
        }

        /// <summary>
        /// Navigates to the homepage
        /// </summary>
        public void NavigateHome()
        {
            // Does nothing until HomePage has been set, since Navigate skips a null type.
            Navigate(HomePage);
        }

        /// <summary>
        /// Returns true if back navigation is available.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                bool canGoBack = false;
                if (NavigableRoot != null)
                {
                    canGoBack = NavigableRoot.CanGoBack;
                }
                return canGoBack;
            }
        }

        /// <summary>
        /// Goes to back page in navigation using Frame.GoBack()
        /// </summary>
        public void GoBack()
        {
            // Frame.GoBack is only called when the frame reports a back entry.
            if (NavigableRoot != null && CanGoBack)
            {
                NavigableRoot.GoBack();
            }
        }

        /// <summary>
        /// Returns true if forward navigation is available.
        /// </summary>
        public bool CanGoForward
        {
            get
            {
                bool canGoForward = false;
                if (NavigableRoot != null)
                {
                    canGoForward = NavigableRoot.CanGoForward;
                }
                return canGoForward;
            }
        }

        /// <summary>
        /// Goes to next page in navigation using Frame.GoForward.
        /// </summary>
        public void GoForward()
        {
            if (NavigableRoot != null && CanGoForward)
            {
                NavigableRoot.GoForward();
            }
        }

        public void CloseApplication()
        {
            // Nothing happens, not even AppClosing, when there is no current window.
            if (Window.Current != null)
            {
                // Invoke method to let the caller to do any clean-up if needed
                if (AppClosing != null)
                {
                    // Raised before Close so handlers can clean up while the window is still open.
                    AppClosing.Invoke(this, new EventArgs());
                }
                Window.Current.Close();
            }

        }

        /// <summary>
        /// Informs the outside environment about the popup being opened.
        /// </summary>
        public void PopupOpened()
        {
            // The local copy keeps a handler removed after the null check from being invoked as
            // null.
            var handler = PopUpOpenedEvent;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Informs the outside environment about the popup being closed.
        /// </summary>
        public void PopupClosed()
        {
            var handler = PopUpClosedEvent;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// The navigable root
        /// </summary>
        public Frame NavigableRoot
        {
            get
            {
                // Content that is not a Frame leaves the field null, so the lookup repeats on
                // every read.
                if (_navigableRoot == null)
                {
                    try
                    {
                        _navigableRoot = Window.Current.Content as Frame;
                    }
                    catch (Exception exception)
                    {
                        // The failure is only logged; the getter then returns null.
                        Logger.Log(LogSeverity.Exception, "The window's current frame could not be found", exception);
                    }
                }

                return _navigableRoot;
            }
            set
            {
                // Null is ignored, so a frame once set can never be cleared.
                if (value != null)
                {
                    _navigableRoot = value;
                }
            }
        }

        /// <summary>
        /// The page type used as the "home page".
        /// </summary>
        public Type HomePage
        {
            get { return _homePage; }
            set
            {
                // Null is ignored, so the home page can be replaced but not cleared.
                if (value != null)
                {
                    _homePage = value;
                }
            }
        }



    }
}
