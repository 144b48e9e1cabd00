/*
 * Declares the navigation service that the app registers in the container: a frame to navigate and
 * a home page type, moving by type, back and forward, closing the app, and events for closing and
 * for popups opening and closing.
 */
using System;
using Windows.UI.Xaml.Controls;

namespace Common.Services
{
    /// <summary>
    /// Moves between the application's pages and tells listeners about popups and closing.
    /// </summary>
    public interface INavigationManager
    {
        event EventHandler AppClosing;
        event EventHandler PopUpOpenedEvent;
        event EventHandler PopUpClosedEvent;

        Frame NavigableRoot { get; set; }
        Type HomePage { get; set; }
        bool CanGoBack { get; }
        bool CanGoForward { get; }

        void Navigate(Type sourcePageType);
        void Navigate(Type sourcePageType, object parameter);
        void NavigateHome();
        void GoBack();
        void GoForward();
        void CloseApplication();
        void PopupOpened();
        void PopupClosed();
    }
}
