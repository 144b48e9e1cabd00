/*
 * Tests NavigationManager against the window's frame after TestHost.Start: with no frame passed
 * in, home, forward and back navigation change the content of the frame held in
 * Window.Current.Content. A second test checks that PopupOpened and PopupClosed raise their
 * matching events in the order they are called.
 */
using System;
using Common.Services;
using Common.View;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Common.Tests
{
    public class NavigationTests
    {
        private sealed class PageA : Page
        {
        }

        private sealed class PageB : Page
        {
        }

        [Fact]
        public void NavigatesForwardBackAndHomeOnTheWindowsFrame()
        {
            TestHost.Start();
            // Without a frame handed in, the manager finds the frame in the window's content.
            NavigationManager navigation = new NavigationManager { HomePage = typeof(PageA) };
            Frame frame = (Frame)Window.Current.Content;

            // Going home first makes PageA the entry that GoBack later returns to, so CanGoBack is
            // true after the single Navigate call.
            navigation.NavigateHome();
            navigation.Navigate(typeof(PageB), "parameter");
            Assert.IsType<PageB>(frame.Content);
            Assert.True(navigation.CanGoBack);

            navigation.GoBack();
            Assert.IsType<PageA>(frame.Content);
            Assert.True(navigation.CanGoForward);

            navigation.GoForward();
            Assert.IsType<PageB>(frame.Content);
        }

        [Fact]
        public void PopupEventsReachTheirHandlers()
        {
            TestHost.Start();
            NavigationManager navigation = new NavigationManager();
            // Both handlers append to one string, so the equality check also proves the order in
            // which the two events were raised.
            string raised = string.Empty;
            navigation.PopUpOpenedEvent += (s, e) => raised += "opened ";
            navigation.PopUpClosedEvent += (s, e) => raised += "closed";

            navigation.PopupOpened();
            navigation.PopupClosed();

            Assert.Equal("opened closed", raised);
        }
    }
}
