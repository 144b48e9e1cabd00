/*
 * UI tests for the Common view layer. Most start the host through StartHost, which also pins the
 * static online indicator to false. They navigate through services.Navigation, read named XAML
 * parts with Ui.Part, find elements by a breadth-first walk with Ui.Find, and click through
 * automation peers with Ui.Click. Layout tests resize Window.Current to drive a page between its
 * portrait, snapped and landscape states. Other tests feed converters and controls values
 * directly, including odd ones, and check both directions. Static state that is changed through
 * reflection is set before each use, and the dependency test restores the machine information in a
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Common.Controls;
using Common.Model;
using Common.Services;
using Common.Services.ServiceLocator;
using Common.Services.Settings;
using Common.Services.SystemInformation;
using Common.Utilities.Converters;
using Common.View;
using Common.View.SettingsCharmViews;
using Common.ViewModel;
using Example;
using GalaSoft.MvvmLight.Command;
using Windows.Foundation;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using Xunit;
using BrandType = Common.Model.MachineInformation.BrandType;

namespace Common.Tests
{
    /// <summary>Walks the element tree and plays the user's clicks.</summary>
    internal static class Ui
    {
        /// <summary>
        /// Walks breadth-first, yielding the root itself when it matches. It follows only Panel
        /// children, the content of UserControl and ContentControl, and the child of Border and
        /// Popup. Any other element is treated as childless, so items and template parts are never
        /// reached. Null children are enqueued but match nothing, and the walk runs lazily as the
        /// result is enumerated.
        /// </summary>
        public static IEnumerable<T> Find<T>(object root) where T : class
        {
            Queue<object> queue = new Queue<object>(new[] { root });
            while (queue.Count > 0)
            {
                object e = queue.Dequeue();
                if (e is T)
                {
                    yield return (T)e;
                }
                IEnumerable<object> children = e is Panel ? ((Panel)e).Children : e is UserControl ? new object[] { ((UserControl)e).Content }
                    : e is ContentControl ? new[] { ((ContentControl)e).Content } : e is Border ? new object[] { ((Border)e).Child }
                    : e is Popup ? new object[] { ((Popup)e).Child } : new object[0];
                foreach (object child in children)
                {
                    queue.Enqueue(child);
                }
            }
        }

        public static void Click(Button button)
        {
            // Invoking the automation peer raises the button's Click as a tap would, without any
            // input events.
            new ButtonAutomationPeer(button).Invoke();
        }

        /// <summary>
        /// Looks the name up in the element's namescope; a missing name gives null for a reference
        /// type, and a part of another type fails the cast.
        /// </summary>
        public static T Part<T>(FrameworkElement element, string name)
        {
            return (T)element.FindName(name);
        }
    }

    public class ViewTests
    {
        /// <summary>
        /// Turns off the snapped scroll view, so snapped layout moves the content into
        /// SnappedNonScrollingGrid, which the snapped test checks.
        /// </summary>
        private sealed class NonScrollingSnappedPage : CommonPageBase
        {
            public NonScrollingSnappedPage()
            {
                UseSnappedScrollView = false;
            }
        }

        /// <summary>Machine information that arrives only when the test gives it.</summary>
        private sealed class LateSystemInformation : ISystemInformationManager
        {
            /// <summary>
            /// Both overloads return this one task, so every caller waits until the test calls
            /// SetResult; the greedy flag is ignored.
            /// </summary>
            public readonly TaskCompletionSource<MachineInformation> Answer = new TaskCompletionSource<MachineInformation>();

            public Task<MachineInformation> GetSystemInformationAsync()
            {
                return Answer.Task;
            }

            public Task<MachineInformation> GetSystemInformationAsync(bool greedy)
            {
                return Answer.Task;
            }
        }

        /// <summary>
        /// A private static field of the notice view's nested checker. Null means no answer is kept
        /// yet: the dependency test sets null and then waits for a value to appear.
        /// </summary>
        private static readonly FieldInfo OnlineIndicator = typeof(DependencyAvailabilityNotificationView)
            .GetNestedType("OnlineDependencyChecker", BindingFlags.NonPublic).GetField("_showDependencyEnabled", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Every page asks the online indicator once per process and keeps the answer; a kept
        /// "no" stops pages of these tests from asking the real address.
        /// </summary>
        private static ExampleServices StartHost()
        {
            ExampleServices services = TestHost.Start();
            // False is stored after Start, so pages built by these tests keep the notice off
            // without asking online.
            OnlineIndicator.SetValue(null, false);
            return services;
        }

        private static async Task<bool> Until(Func<bool> condition)
        {
            // Polls up to 200 times at 25 ms, about five seconds, awaiting between checks instead
            // of blocking. It returns the final check, so the caller asserts on the outcome.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                await Task.Delay(25);
            }
            return condition();
        }

        private static object To(IValueConverter converter, object value)
        {
            // Every conversion gets "en-US" as its language and no parameter.
            return converter.Convert(value, typeof(object), null, "en-US");
        }

        private static object Back(IValueConverter converter, object value)
        {
            return converter.ConvertBack(value, typeof(object), null, "en-US");
        }

        [Fact]
        public void EmbeddedBrowserPageOpensTheAddressInsideTheBaseLayout()
        {
            ExampleServices services = StartHost();
            // The string navigation parameter becomes the WebView's address.
            services.Navigation.Navigate(typeof(EmbeddedWebBrowserPage), "http://www.vendor.example/help");

            EmbeddedWebBrowserPage page = Assert.IsType<EmbeddedWebBrowserPage>(services.Frame.Content);
            WebView web = Ui.Part<WebView>(page, "TheWebView");
            Assert.Equal(new Uri("http://www.vendor.example/help"), web.Source);
            // The page's XAML content lands in ContentGrid; LayoutRoot stays the page's content.
            Assert.Same(page.FindName("ContentGrid"), ((FrameworkElement)web.Parent).Parent);
            Assert.Same(page.FindName("LayoutRoot"), page.Content);
            // The title comes from the app's name rather than from the page.
            Assert.Equal("Example Hub", Ui.Part<TextBlock>(page, "PageTitleText").Text);

            // A non-string parameter leaves the WebView without a Source.
            services.Navigation.Navigate(typeof(EmbeddedWebBrowserPage), 42);
            Assert.Null(Ui.Part<WebView>((FrameworkElement)services.Frame.Content, "TheWebView").Source);
        }

        [Fact]
        public void PageBaseBuildsItsTreeAndSwitchesLayoutWithTheWindow()
        {
            ExampleServices services = StartHost();
            services.Navigation.NavigateHome();
            CommonPageBase page = (CommonPageBase)services.Frame.Content;
            Grid content = new Grid(), flyout = new Grid();
            Storyboard landscape = new Storyboard(), portrait = new Storyboard(), snapped = new Storyboard();
            // Content and all three storyboards are set before any resize, so each state change
            // can be observed on them.
            page.PageContent = content;
            page.FlyoutContent = flyout;
            page.LandscapeViewState = landscape;
            page.PortraitViewState = portrait;
            page.SnappedViewState = snapped;

            Grid root = Ui.Part<Grid>(page, "LayoutRoot"), grid = Ui.Part<Grid>(page, "ContentGrid"), header = Ui.Part<Grid>(page, "BackButtonAndTitleGrid");
            ScrollViewer scroller = Ui.Part<ScrollViewer>(page, "MainScrollViewer");
            TextBlock title = Ui.Part<TextBlock>(page, "PageTitleText");
            Image logo = Ui.Part<Image>(page, "PageTitleImage");
            UIElement notifier = Ui.Part<DependencyAvailabilityNotificationView>(page, "DependencyAvailabilityNotification");
            // PageContent is placed in ContentGrid and FlyoutContent in FlyoutGrid. FlyoutGrid is
            // LayoutRoot's last child, so it is drawn over everything else.
            Assert.Same(grid, content.Parent);
            Assert.Same(Ui.Part<Grid>(page, "FlyoutGrid"), flyout.Parent);
            Assert.Same(flyout.Parent, root.Children.Last());
            Assert.Equal(new Uri("ms-appx:///Assets/Logo.png"), ((BitmapImage)logo.Source).UriSource);
            Assert.Equal(new ExampleApplicationInformation().PageTitleColor, ((SolidColorBrush)title.Foreground).Color);

            ResourceDictionary resources = Application.Current.Resources;
            // Checks the parts that every layout sets: the content margin, the scroll viewer, back
            // button and title styles compared by identity with Application resources, the title
            // font size, the logo width, and one visibility shared by both bookends and the
            // notice.
            Action<Thickness, string, string, string, double, double, Visibility> assertLayout = (margin, scrollStyle, backStyle, titleStyle, fontSize, logoSize, extras) =>
            {
                Assert.Equal(margin, grid.Margin);
                Assert.Same(resources[scrollStyle], scroller.Style);
                Assert.Same(resources[backStyle], Ui.Part<Button>(page, "BackButton").Style);
                Assert.Same(resources[titleStyle], title.Style);
                Assert.Equal(fontSize, title.FontSize);
                Assert.Equal(logoSize, logo.Width);
                Assert.Equal(extras, Ui.Part<Rectangle>(page, "LeftBookend").Visibility);
                Assert.Equal(extras, Ui.Part<Rectangle>(page, "RightBookend").Visibility);
                Assert.Equal(extras, notifier.Visibility);
            };

            // 768 wide by 1366 high is taller than wide, so the portrait layout applies: the
            // portrait storyboard runs and landscape is stopped.
            Window.Current.SetSize(768, 1366);
            assertLayout(new Thickness(110, 145, 110, 50), "HorizontalScrollViewerStyle", "PortraitBackButtonStyle", "PageHeaderTextStyle", 26, 60, Visibility.Visible);
            Assert.Equal(new Thickness(10, 0, 20, 0), header.Margin);
            Assert.Equal(ClockState.Active, portrait.GetCurrentState());
            Assert.Equal(ClockState.Stopped, landscape.GetCurrentState());

            // At 320 wide the page is snapped. The scroll viewer turns vertical and moves down 75
            // under the header, the header takes the hub background, the title is capped at 200,
            // and the extras collapse. This page keeps its content in ContentGrid while snapped.
            Window.Current.SetSize(320, 768);
            assertLayout(new Thickness(5, 0, 5, 10), "VerticalScrollViewerStyle", "SnappedBackButtonStyle", "SnappedPageHeaderTextStyle", 17, 20, Visibility.Collapsed);
            Assert.Equal(new Thickness(0, 75, 0, 0), scroller.Margin);
            Assert.Same(resources["HubBackgroundColor"], header.Background);
            Assert.Equal(200, title.MaxWidth);
            Assert.Same(grid, content.Parent);
            Assert.Equal(ClockState.Active, snapped.GetCurrentState());

            // In landscape both margins return to zero, the header turns transparent, and the
            // title's MaxWidth follows the window width of 1366.
            Window.Current.SetSize(1366, 768);
            assertLayout(new Thickness(110, 100, 110, 50), "HorizontalScrollViewerStyle", "BackButtonStyle", "PageHeaderTextStyle", 42, 60, Visibility.Visible);
            Assert.Equal(new Thickness(0), scroller.Margin);
            Assert.Equal(new Thickness(0), header.Margin);
            Assert.Equal(Colors.Transparent, ((SolidColorBrush)header.Background).Color);
            Assert.Equal(1366, title.MaxWidth);
            Assert.Equal(ClockState.Active, landscape.GetCurrentState());

            // A new PageContent or FlyoutContent replaces the old child rather than adding to it,
            // and null empties the grid.
            Grid otherContent = new Grid(), otherFlyout = new Grid();
            page.PageContent = otherContent;
            page.FlyoutContent = otherFlyout;
            Assert.Same(otherContent, Assert.Single(grid.Children));
            Assert.Same(otherFlyout, Assert.Single(Ui.Part<Grid>(page, "FlyoutGrid").Children));
            page.PageContent = null;
            page.FlyoutContent = null;
            Assert.Empty(grid.Children);
            Assert.Empty(Ui.Part<Grid>(page, "FlyoutGrid").Children);
        }

        [Fact]
        public void SnappedPageWithoutScrollViewMovesItsContentOutOfTheScrollViewerAndBack()
        {
            ExampleServices services = StartHost();
            services.Navigation.Navigate(typeof(NonScrollingSnappedPage));
            CommonPageBase page = (CommonPageBase)services.Frame.Content;
            Grid content = new Grid();
            page.PageContent = content;
            Grid snappedGrid = Ui.Part<Grid>(page, "SnappedNonScrollingGrid"), grid = Ui.Part<Grid>(page, "ContentGrid");
            ScrollViewer scroller = Ui.Part<ScrollViewer>(page, "MainScrollViewer");

            // Both widths are snapped; at 300 the content sits alone in SnappedNonScrollingGrid
            // and the scroll viewer is collapsed.
            Window.Current.SetSize(320, 768);
            Window.Current.SetSize(300, 768);
            Assert.Same(content, Assert.Single(snappedGrid.Children));
            Assert.Equal(Visibility.Visible, snappedGrid.Visibility);
            Assert.Equal(Visibility.Collapsed, scroller.Visibility);

            // Leaving snapped for landscape moves the content back into ContentGrid and swaps the
            // two visibilities again.
            Window.Current.SetSize(1366, 768);
            Assert.Same(grid, content.Parent);
            Assert.Empty(snappedGrid.Children);
            Assert.Equal(Visibility.Collapsed, snappedGrid.Visibility);
            Assert.Equal(Visibility.Visible, scroller.Visibility);

            // Going from snapped to portrait also returns the content to ContentGrid.
            Window.Current.SetSize(320, 768);
            Window.Current.SetSize(768, 1366);
            Assert.Same(grid, content.Parent);
            Assert.Equal(Visibility.Visible, scroller.Visibility);

            // Content set while snapped goes straight into the snapped grid. Clearing it while
            // snapped leaves both grids empty after leaving snapped.
            Window.Current.SetSize(320, 768);
            Grid other = new Grid();
            page.PageContent = other;
            Assert.Same(other, Assert.Single(snappedGrid.Children));
            page.PageContent = null;
            Window.Current.SetSize(1366, 768);
            Assert.Empty(snappedGrid.Children);
            Assert.Empty(grid.Children);
        }

        [Fact]
        public void BackButtonGoesBackOrHomeWithoutHistory()
        {
            ExampleServices services = StartHost();
            services.Navigation.Navigate(typeof(EmbeddedWebBrowserPage));

            // With no page before it, Back opens the home page.
            Ui.Click(Ui.Part<Button>((FrameworkElement)services.Frame.Content, "BackButton"));
            Assert.IsType<ExampleHomePage>(services.Frame.Content);

            // From home, Back returns to the browser page, and the history is then empty.
            Ui.Click(Ui.Part<Button>((FrameworkElement)services.Frame.Content, "BackButton"));
            Assert.IsType<EmbeddedWebBrowserPage>(services.Frame.Content);
            Assert.False(services.Frame.CanGoBack);
        }

        [Fact]
        public void FocusingAControlThatSticksOutScrollsItIntoView()
        {
            ExampleServices services = StartHost();
            services.Navigation.NavigateHome();
            CommonPageBase page = (CommonPageBase)services.Frame.Content;
            // ContentGrid sits at (110, 100) in the 1366x768 scroll viewer, so the button spans
            // x 1300..1400 and y 740..780: 34 out on the right, 12 below.
            Button button = new Button { Width = 100, Height = 40, Margin = new Thickness(1190, 640, 0, 0) };
            page.PageContent = button;
            // Measure and arrange at the window size give the button a position before it takes
            // focus.
            page.Measure(new Size(1366, 768));
            page.Arrange(new Rect(0, 0, 1366, 768));

            // Taking focus makes the page scroll the control into view; the offsets equal the
            // overhangs exactly, 34 and 12.
            button.Focus(FocusState.Programmatic);

            ScrollViewer scroller = Ui.Part<ScrollViewer>(page, "MainScrollViewer");
            Assert.Equal(34, scroller.HorizontalOffset);
            Assert.Equal(12, scroller.VerticalOffset);
        }

        [Fact]
        public async Task BindableWebViewShowsStringsAndRevealsAPageOnceLoaded()
        {
            StartHost();
            BindableWebView view = new BindableWebView();
            // Blank strings are ignored: neither SourceString nor Source gets set.
            view.Source = " ";
            view.SourceUrl = " ";
            Assert.Null(view.WebViewContent.SourceString);
            Assert.Null(view.WebViewContent.Source);
            // HTML in Source is shown through SourceString.
            view.Source = "<p>Hello</p>";
            Assert.Equal("<p>Hello</p>", view.WebViewContent.SourceString);

            BindableWebView page = new BindableWebView();
            WebView web = page.WebViewContent;
            Visibility atLoad = Visibility.Visible;
            // Subscribed first, so it sees the view as it was before the page's own handler ran.
            web.LoadCompleted += (s, e) => atLoad = web.Visibility;
            TaskCompletionSource<Visibility> loaded = new TaskCompletionSource<Visibility>();
            page.WebPageLoaded += (s, e) => loaded.TrySetResult(web.Visibility);
            // The URL goes into the WebView's Source. The view is collapsed while loading, which
            // atLoad captures, and is visible again by the time WebPageLoaded fires; the wait is
            // bounded at five seconds.
            page.SourceUrl = "http://www.vendor.example/news";

            Assert.Equal(new Uri("http://www.vendor.example/news"), web.Source);
            Assert.Equal(Visibility.Visible, await loaded.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            Assert.Equal(Visibility.Collapsed, atLoad);
        }

        [Fact]
        public void FlyoutAndGridItemsPutContentAndBrushesInTheirNamedGrids()
        {
            StartHost();
            CommonFlyout flyout = new CommonFlyout { FlyoutContent = new Grid() };
            // FlyoutContent is placed in the flyout's ContentGrid; assigning another replaces it,
            // and null empties the grid.
            Assert.Same(flyout.FindName("ContentGrid"), flyout.FlyoutContent.Parent);
            Grid flyoutGrid = (Grid)flyout.FindName("ContentGrid"), second = new Grid();
            flyout.FlyoutContent = second;
            Assert.Same(second, Assert.Single(flyoutGrid.Children));
            flyout.FlyoutContent = null;
            Assert.Empty(flyoutGrid.Children);

            SolidColorBrush red = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0)), blue = new SolidColorBrush(Color.FromArgb(255, 0, 0, 255));
            // Contents go into TopGrid and BottomGrid, and the two brushes become those grids'
            // backgrounds, compared by identity.
            TwoToneGridItem twoTone = new TwoToneGridItem { TopContent = new Grid(), BottomContent = new Grid(), TopColor = red, BottomColor = blue };
            Grid top = Ui.Part<Grid>(twoTone, "TopGrid"), bottom = Ui.Part<Grid>(twoTone, "BottomGrid");
            Assert.Same(top, twoTone.TopContent.Parent);
            Assert.Same(bottom, twoTone.BottomContent.Parent);
            Assert.Same(red, top.Background);
            Assert.Same(blue, bottom.Background);
            // The chained assignment sets both contents to null, and each grid is emptied.
            twoTone.TopContent = twoTone.BottomContent = null;
            Assert.Empty(top.Children);
            Assert.Empty(bottom.Children);

            SwappedTwoToneGridItem swapped = new SwappedTwoToneGridItem { TopContent = new Grid(), BottomContent = new Grid() };
            Assert.Same(swapped.FindName("TopGrid"), swapped.TopContent.Parent);
            Assert.Same(swapped.FindName("BottomGrid"), swapped.BottomContent.Parent);
            swapped.TopContent = swapped.BottomContent = null;
            Assert.Empty(Ui.Part<Grid>(swapped, "TopGrid").Children);
            Assert.Empty(Ui.Part<Grid>(swapped, "BottomGrid").Children);

            // This item has a single area: GridContent goes into LayoutRoot itself, and
            // BackgroundColor paints it.
            SolidColorGridItem solid = new SolidColorGridItem { GridContent = new Grid(), BackgroundColor = red };
            Grid layoutRoot = Ui.Part<Grid>(solid, "LayoutRoot");
            Assert.Same(layoutRoot, solid.GridContent.Parent);
            Assert.Same(red, layoutRoot.Background);
        }

        [Fact]
        public void WrapPanelWrapsChildrenIntoRowsOrColumns()
        {
            Func<Orientation, double[], WrapPanel> panel = (orientation, sizes) =>
            {
                WrapPanel wrap = new WrapPanel { Orientation = orientation };
                // sizes holds width and height pairs, one rectangle per pair.
                for (int i = 0; i < sizes.Length; i += 2)
                {
                    wrap.Children.Add(new Rectangle { Width = sizes[i], Height = sizes[i + 1] });
                }
                return wrap;
            };
            // Maps each child's top-left corner into the panel's coordinates.
            Func<WrapPanel, Point[]> positions = wrap => wrap.Children
                .Select(c => c.TransformToVisual(wrap).TransformBounds(new Rect(0, 0, 0, 0))).Select(r => new Point(r.X, r.Y)).ToArray();

            WrapPanel rows = panel(Orientation.Horizontal, new double[] { 40, 20, 50, 30, 30, 10, 80, 15 });
            // Width 100: 40+50 fits and the 30 would make 120, so row 1 is 90 wide and 30 high.
            // The 30 starts row 2 at y 30, and the 80 would make 110, so row 2 is 10 high. The 80
            // starts row 3 at y 40 with height 15. The desired size is the widest row, 90, by
            // 30+10+15 = 55.
            rows.Measure(new Size(100, double.PositiveInfinity));
            Assert.Equal(new Size(90, 55), rows.DesiredSize);
            rows.Arrange(new Rect(0, 0, 100, 55));
            Assert.Equal(new[] { new Point(0, 0), new Point(40, 0), new Point(0, 30), new Point(0, 40) }, positions(rows));

            WrapPanel columns = panel(Orientation.Vertical, new double[] { 20, 40, 30, 50, 10, 30, 15, 80 });
            // The same sums with the axes swapped, height 100: the columns are 30, 10 and 15 wide
            // at x 0, 30 and 40, giving 55 by 90.
            columns.Measure(new Size(double.PositiveInfinity, 100));
            Assert.Equal(new Size(55, 90), columns.DesiredSize);
            columns.Arrange(new Rect(0, 0, 55, 100));
            Assert.Equal(new[] { new Point(0, 0), new Point(0, 40), new Point(30, 0), new Point(40, 0) }, positions(columns));
        }

        [Fact]
        public async Task AccessibleViewsNameEachItemContainerAfterItsSection()
        {
            ExampleServices services = StartHost();
            ObservableCollection<SectionViewModel> sections = new ObservableCollection<SectionViewModel>(
                (await new ExampleSectionFactory().GetApplicableSectionsAsync()).Select(s => new SectionViewModel(s, services.Navigation)));

            foreach (ListViewBase view in new ListViewBase[] { new AccessibleGridView(), new AccessibleListView() })
            {
                // Both the grid and the list variant get containers generated from the same
                // sections, and each container's automation name must be its section's title, in
                // order.
                view.ItemsSource = sections;
                Assert.Equal(new[] { "Welcome", "Messages", "Support" }, sections.Select(s => AutomationProperties.GetName(view.ContainerFromItem(s))));
            }
        }

        [Fact]
        public void HyperlinkButtonTextShowsTheHandOnlyWhileThePointerIsOverIt()
        {
            StartHost();
            HyperlinkButtonText link = new HyperlinkButtonText();
            CoreWindow window = Window.Current.CoreWindow;

            // Entering sets the window cursor to Hand and exiting restores Arrow.
            link.RaisePointerEntered();
            Assert.Equal(CoreCursorType.Hand, window.PointerCursor.Type);
            link.RaisePointerExited();
            Assert.Equal(CoreCursorType.Arrow, window.PointerCursor.Type);

            // If focus moves away after the pointer entered, the cursor is back to Arrow even
            // without a pointer exit.
            link.Focus(FocusState.Programmatic);
            link.RaisePointerEntered();
            new Button().Focus(FocusState.Programmatic);
            Assert.Equal(CoreCursorType.Arrow, window.PointerCursor.Type);
        }

        [Fact]
        public async Task DependencyNoticeOffersTheInstallOnThinkMachinesWithoutTheDriver()
        {
            using (LocalWebServer server = new LocalWebServer())
            {
                // Serves the online answer "Show" at the path the checker asks for through the
                // proxy.
                server.Answer("/metro/subscriptions/dependency.xml", "<dependency>Show</dependency>");
                // Null discards any kept answer, so the next notice asks the server.
                OnlineIndicator.SetValue(null, null);
                // A new start on a machine with these DMI values: the app has read the machine
                // information before its first page makes the notice.
                Func<Dictionary<string, string>, Task<DependencyAvailabilityNotificationView>> notice = async dmi =>
                {
                    // Each call restarts the host, routes requests through the local server,
                    // writes the given values and reads the machine information greedily, all
                    // before the home page is built.
                    ExampleServices services = TestHost.StartFresh();
                    server.UseAsProxy();
                    TestHost.WriteDmiFolder(dmi);
                    await services.SystemInformation.GetSystemInformationAsync(true);
                    // Hiding is kept for later instances in a static; start from shown.
                    typeof(DependencyAvailabilityNotificationViewModel).GetField("_globalIsVisible", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
                    // A view model built on the fresh services is registered, so the home page's
                    // notice binds to it.
                    ServiceManager.GetInstance().RegisterInstance<IDependencyAvailabilityNotificationViewModel>(
                        new DependencyAvailabilityNotificationViewModel(services.SystemInformation, services.Driver));
                    services.Navigation.NavigateHome();
                    return Ui.Part<DependencyAvailabilityNotificationView>((FrameworkElement)services.Frame.Content, "DependencyAvailabilityNotification");
                };
                try
                {
                    DependencyAvailabilityNotificationView view = await notice(new Dictionary<string, string> { { "product_version", "Think Desk 7" } });
                    // A Think machine without the driver shows the banner and the install panel.
                    Assert.True(await Until(() => Ui.Part<Grid>(view, "VisibilityContainer").Visibility == Visibility.Visible));
                    Assert.Equal(Visibility.Visible, Ui.Find<StackPanel>(view).Single().Visibility);
                    TextBlock text = Ui.Find<TextBlock>(view).Single();
                    Assert.Contains("Install it now", text.Text);
                    // The only button opens the support page through Launcher, and the text then
                    // asks for a restart.
                    Ui.Click(Ui.Find<Button>(view).Single());
                    Assert.Equal(new Uri("http://www.vendor-support.example/support/windows8/"), Launcher.LaunchedUris.Last());
                    Assert.Contains("restart the app", text.Text);

                    // For another brand the banner still shows, but the install panel is
                    // collapsed.
                    view = await notice(new Dictionary<string, string> { { "product_version", "Idea Slate 3" } });
                    Assert.Equal(Visibility.Visible, Ui.Part<Grid>(view, "VisibilityContainer").Visibility);
                    Assert.Equal(Visibility.Collapsed, Ui.Find<StackPanel>(view).Single().Visibility);

                    // The brand may be known only after the view has bound to the view model.
                    LateSystemInformation late = new LateSystemInformation();
                    ServiceManager.GetInstance().RegisterInstance<IDependencyAvailabilityNotificationViewModel>(
                        new DependencyAvailabilityNotificationViewModel(late, new DriverMachineInformationAgent()));
                    // The view is built and bound while the task is pending; setting the answer
                    // afterwards must still reveal the panel.
                    StackPanel shown = Ui.Find<StackPanel>(new DependencyAvailabilityNotificationView()).Single();
                    late.Answer.SetResult(new MachineInformation { Brand = BrandType.Think });
                    Assert.True(await Until(() => shown.Visibility == Visibility.Visible));

                    // The driver's serial number means the component is there.
                    view = await notice(new Dictionary<string, string> { { "product_version", "Think Desk 7" }, { "product_serial", "EV0ABCDE" } });
                    Assert.True(await Until(() => Ui.Find<StackPanel>(view).Single().Visibility == Visibility.Collapsed));

                    // Any other answer than "Show" hides the banner. After the kept answer is
                    // cleared, a new view asks again, and Until waits for the checker to store its
                    // answer before the banner is checked.
                    server.Answer("/metro/subscriptions/dependency.xml", "<dependency>hidden</dependency>");
                    OnlineIndicator.SetValue(null, null);
                    Grid banner = Ui.Part<Grid>(new DependencyAvailabilityNotificationView(), "VisibilityContainer");
                    Assert.True(await Until(() => OnlineIndicator.GetValue(null) != null));
                    Assert.Equal(Visibility.Collapsed, banner.Visibility);
                }
                finally
                {
                    // Restores the machine information so later tests don't see these values.
                    TestHost.ResetSystemInformation();
                }
            }
        }

        [Fact]
        public async Task UsagePromptStoresTheUsersAnswer()
        {
            ExampleServices services = StartHost();
            MetricCollectionPromptPopup popup = new MetricCollectionPromptPopup();
            Grid grid = Ui.Part<Grid>(popup, "PopupGrid");
            SettingKey key = CommonSettingsContentViewModel.MainSettingsSectionSettings.AllowUsageStats;
            Func<string, Button> button = text => Ui.Find<Button>(popup).Single(b => (string)b.Content == text);

            // The task is kept rather than awaited here because it completes only after a button
            // is clicked; each wait is bounded at five seconds.
            Task shown = popup.ShowPopup();
            Assert.Equal("Allow Example Hub to collect anonymous usage data to help improve the app?", Ui.Part<TextBlock>(popup, "PromptText").Text);
            Assert.Equal(Visibility.Visible, grid.Visibility);
            // The prompt grid covers the whole 1366 by 768 window.
            Assert.Equal(new Size(1366, 768), new Size(grid.Width, grid.Height));
            Ui.Click(button("Ok"));
            await shown.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(Visibility.Collapsed, grid.Visibility);
            // Ok stores true and records no metric event.
            Assert.True(services.Settings.Get(key).AsBool());
            Assert.Empty(services.Metrics.Events);

            shown = popup.ShowPopup();
            Ui.Click(button("No"));
            await shown.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(Visibility.Collapsed, grid.Visibility);
            // No stores false as an app setting and records exactly one OptOutOfData event.
            Assert.Equal(SettingLocation.AppSetting, services.Settings.Get(key).Location);
            Assert.False(services.Settings.Get(key).AsBool());
            Assert.Equal("OptOutOfData", Assert.Single(services.Metrics.Events).Name);
        }

        [Fact]
        public void ThemeManagerMergesTheThemeOfTheMachinesBrand()
        {
            StartHost();
            IList<ResourceDictionary> merged = Application.Current.Resources.MergedDictionaries;
            Func<MachineInformation, Uri> apply = information =>
            {
                // Reports the Source of the dictionary that ApplyBestTheme appended, or null when
                // nothing was added.
                int count = merged.Count;
                new ThemeManager(merged, information).ApplyBestTheme();
                return merged.Count == count ? null : merged.Last().Source;
            };

            Assert.Equal(new Uri("ms-appx:///Common/View/Styles/Idea.xaml"), apply(new MachineInformation { Brand = BrandType.Idea }));
            Assert.Equal(new Uri("ms-appx:///Common/View/Styles/Think.xaml"), apply(new MachineInformation { Brand = BrandType.Think }));
            // An Evritra machine gets the Think theme, and no machine information adds no theme.
            Assert.Equal(new Uri("ms-appx:///Common/View/Styles/Think.xaml"), apply(new MachineInformation { Brand = BrandType.Evritra }));
            Assert.Null(apply(null));
        }

        [Fact]
        public void BooleanConvertersMapBothWaysAndTreatOddValuesAsTheirCommentsSay()
        {
            BooleanNegationConverter negation = new BooleanNegationConverter();
            // Negation turns everything except true into true, including null and a non-boolean
            // string; back conversion does the same.
            Assert.Equal(new object[] { false, true, true, true }, new object[] { true, false, null, "x" }.Select(v => To(negation, v)));
            Assert.Equal(new object[] { false, true, true }, new object[] { true, false, null }.Select(v => Back(negation, v)));

            BooleanToVisibilityConverter visibility = new BooleanToVisibilityConverter();
            // Only boolean true is Visible; the string "true" collapses. Back, only
            // Visibility.Visible gives true, not the string "Visible".
            Assert.Equal(new object[] { Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed },
                new object[] { true, false, null, "true" }.Select(v => To(visibility, v)));
            Assert.Equal(new object[] { true, false, false }, new object[] { Visibility.Visible, Visibility.Collapsed, "Visible" }.Select(v => Back(visibility, v)));

            BooleanNegationToVisibilityConverter negatedVisibility = new BooleanNegationToVisibilityConverter();
            // The negated form shows for false and null. Back, only Collapsed gives true.
            Assert.Equal(new object[] { Visibility.Collapsed, Visibility.Visible, Visibility.Visible }, new object[] { true, false, null }.Select(v => To(negatedVisibility, v)));
            Assert.Equal(new object[] { true, false, false }, new object[] { Visibility.Collapsed, Visibility.Visible, null }.Select(v => Back(negatedVisibility, v)));

            BooleanToHeightConverter height = new BooleanToHeightConverter();
            // True gives height 0 and anything else NaN. Back, only a boxed double 0 gives true;
            // an int 0 is not a double and gives false.
            Assert.Equal(new object[] { 0d, double.NaN, double.NaN }, new object[] { true, false, null }.Select(v => To(height, v)));
            Assert.Equal(new object[] { true, false, false }, new object[] { 0d, 5d, 0 }.Select(v => Back(height, v)));

            // Created by its type name from the assembly that holds BooleanToHeightConverter.
            IValueConverter command = (IValueConverter)Activator.CreateInstance(typeof(BooleanToHeightConverter).Assembly
                .GetType("Common.Utilities.Converters.RelayCommandCanExecuteToVisibilityConverter"));
            // Visible when a RelayCommand's CanExecute is true; a false command or a non-command
            // collapses, and conversion back throws.
            Assert.Equal(new object[] { Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed },
                new object[] { new RelayCommand(() => { }, () => true), new RelayCommand(() => { }, () => false), "x" }.Select(v => To(command, v)));
            Assert.Throws<NotImplementedException>(() => Back(command, Visibility.Visible));
        }

        [Fact]
        public void ValueConvertersMapColoursDatesAndImagesBothWays()
        {
            Color red = Color.FromArgb(0x80, 0xFF, 0, 0);
            ColorToBrushConverter brush = new ColorToBrushConverter();
            // A Color becomes a SolidColorBrush of that color and any other value gives null.
            // Back, a solid brush gives its color and any other brush gives Transparent.
            Assert.Equal(red, ((SolidColorBrush)To(brush, red)).Color);
            Assert.Null(To(brush, "red"));
            Assert.Equal(red, Back(brush, new SolidColorBrush(red)));
            Assert.Equal(Colors.Transparent, Back(brush, new ImageBrush()));

            HexToColorConverter hex = new HexToColorConverter();
            // The uint read as ARGB gives alpha 0x80 and red 0xFF, equal to red. The same bits as
            // an int give Transparent, so only a uint is converted; back, a non-color gives 0.
            Assert.Equal(red, To(hex, 0x80FF0000u));
            Assert.Equal(Colors.Transparent, To(hex, unchecked((int)0x80FF0000)));
            Assert.Equal(0x80FF0000u, Back(hex, red));
            Assert.Equal(0u, Back(hex, "x"));

            DateToStringConverter date = new DateToStringConverter();
            // Formats as two-digit month, two-digit day and four-digit year joined by hyphens; a
            // value that isn't a DateTime gives an empty string.
            Assert.Equal("07-03-2014", To(date, new DateTime(2014, 7, 3)));
            Assert.Equal(string.Empty, To(date, "2014-07-03"));
            DateTime before = DateTime.Now;
            // Back conversion ignores the text and returns a time taken during the call, as the
            // range from before to after shows.
            DateTime back = (DateTime)Back(date, "07-03-2014");
            Assert.InRange(back, before, DateTime.Now);

            Uri logo = new Uri("ms-appx:///Assets/Logo.png");
            UriToBitmapImageConverter image = new UriToBitmapImageConverter();
            // A Uri becomes a BitmapImage with that UriSource, while a string gives a BitmapImage
            // with no source rather than null. Back, a BitmapImage gives its UriSource, and
            // anything else gives null.
            Assert.Equal(logo, ((BitmapImage)To(image, logo)).UriSource);
            Assert.Null(((BitmapImage)To(image, "ms-appx:///Assets/Logo.png")).UriSource);
            Assert.Equal(logo, Back(image, new BitmapImage(logo)));
            Assert.Null(Back(image, new BitmapImage()));
            Assert.Null(Back(image, logo));
        }
    }
}
