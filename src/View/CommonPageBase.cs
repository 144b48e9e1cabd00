/*
 * Builds a page base whose whole visual tree is made in code: a layered root grid holding a
 * background image, a horizontally scrolling content area framed by bookend strips, a back button
 * and title bar, a dependency notification panel and a flyout layer. Derived pages supply their
 * body through PageContent, which XAML child content fills, plus optional FlyoutContent and one
 * custom storyboard per view state. On navigation the root slides in, and HandleLayoutChange picks
 * the landscape, portrait or snapped settings. Each view switch resets the shared controls and
 * then starts the matching custom storyboard. When UseSnappedScrollView is false, the snapped
 * switch moves PageContent out of the scroll viewer into a non-scrolling grid, and the other
 * switches move it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;

using Common.Services.ServiceLocator;
using Common.Services;
using Common.Model;
using Common.Utilities.Converters;

namespace Common.View
{
    /// <summary>
    /// XAML child content placed inside a derived page element sets PageContent instead of Content,
    /// so it cannot replace the LayoutRoot tree built in InitializePage.
    /// </summary>
    [Windows.UI.Xaml.Markup.ContentProperty(Name = "PageContent")]
    public class CommonPageBase : Utilities.LayoutAwarePage 
    {
        /// <summary>
        /// Each registered property has a change callback in the Event Listeners region. The
        /// PageContent and FlyoutContent callbacks move elements between grids, and the three
        /// storyboard callbacks copy the new value into the matching m_ fields.
        /// </summary>
        private static DependencyProperty PageContentProperty =
             DependencyProperty.Register("PageContent", typeof(FrameworkElement), typeof(CommonPageBase), new PropertyMetadata(null, new PropertyChangedCallback(PageContentChanged)));

        private static DependencyProperty FlyoutContentProperty =
             DependencyProperty.Register("FlyoutContent", typeof(FrameworkElement), typeof(CommonPageBase), new PropertyMetadata(null, new PropertyChangedCallback(FlyoutContentChanged)));

        private static DependencyProperty LandscapeViewStateProperty =
             DependencyProperty.Register("LandscapeViewState", typeof(Storyboard), typeof(CommonPageBase), new PropertyMetadata(null, new PropertyChangedCallback(LandscapeViewStateChanged)));

        private static DependencyProperty PortraitViewStateProperty =
             DependencyProperty.Register("PortraitViewState", typeof(Storyboard), typeof(CommonPageBase), new PropertyMetadata(null, new PropertyChangedCallback(PortraitViewStateChanged)));

        private static DependencyProperty SnappedViewStateProperty =
             DependencyProperty.Register("SnappedViewState", typeof(Storyboard), typeof(CommonPageBase), new PropertyMetadata(null, new PropertyChangedCallback(SnappedViewStateChanged)));

        /// <summary>
        /// Resolved once in the constructor; when it is null the back button does nothing.
        /// </summary>
        INavigationManager m_navManager;
        /// <summary>
        /// Cached copies of the three storyboard properties, kept current by their change
        /// callbacks. Each is begun at the end of its view switch, after the base values are set;
        /// null means no custom storyboard.
        /// </summary>
        Storyboard m_landscapeCustomStoryboard;
        Storyboard m_portraitCustomStoryboard;
        Storyboard m_snappedCustomStoryboard;

        /// <summary>
        /// Built in InitializePage and reassigned by the view switches; they are plain protected
        /// fields, so derived pages reach them directly rather than by name lookup.
        /// </summary>
        protected Grid LayoutRoot;
        protected Image BackgroundImage;
         
        /// <summary>
        /// Stays collapsed until the snapped switch shows it, and only when UseSnappedScrollView is
        /// false.
        /// </summary>
        protected Grid SnappedNonScrollingGrid;
        protected ScrollViewer MainScrollViewer;
        protected Rectangle LeftBookend;
        protected Grid ContentGrid;    
        protected Rectangle RightBookend;

        protected Grid BackButtonAndTitleGrid;
        protected Button BackButton;
        protected StackPanel PageTitleStackPanel;
        protected TextBlock PageTitleText;
        protected Image PageTitleImage;

        protected DependencyAvailabilityNotificationView DependencyAvailabilityNotification;

        protected Grid FlyoutGrid;
        

        /// <summary>
        /// True keeps PageContent inside MainScrollViewer in snapped view and only restyles the
        /// viewer to scroll vertically; false makes the snapped view move PageContent into
        /// SnappedNonScrollingGrid. It is read on each view switch, so a change applies from the
        /// next switch on.
        /// </summary>
        bool mb_useSnappedScrollView = true;
        protected bool UseSnappedScrollView
        {
            get { return mb_useSnappedScrollView; }
            set { mb_useSnappedScrollView = value; }
        }

        public FrameworkElement PageContent
        {
            get { return (FrameworkElement)GetValue(PageContentProperty); }
            set { SetValue(PageContentProperty, value); }
        }

        public FrameworkElement FlyoutContent
        {
            get { return (FrameworkElement)GetValue(FlyoutContentProperty); }
            set { SetValue(FlyoutContentProperty, value); }
        }

        public Storyboard LandscapeViewState
        {
            get { return (Storyboard)GetValue(LandscapeViewStateProperty); }
            set { SetValue(LandscapeViewStateProperty, value); }
        }

        public Storyboard PortraitViewState
        {
            get { return (Storyboard)GetValue(PortraitViewStateProperty); }
            set { SetValue(PortraitViewStateProperty, value); }
        }

        public Storyboard SnappedViewState
        {
            get { return (Storyboard)GetValue(SnappedViewStateProperty); }
            set { SetValue(SnappedViewStateProperty, value); }
        }        

        /// <summary>
        /// The visual tree is built before the navigation manager is resolved; only the back button
        /// handler uses m_navManager, later.
        /// </summary>
        public CommonPageBase()
        {
            InitializePage();

            m_navManager = ServiceManager.GetInstance().Resolve<INavigationManager>();
        }

        /// <summary>
        /// No child of LayoutRoot sets a row or column, so all share one cell and overlap, each
        /// later child drawing above earlier ones: background image, snapped grid, scroll viewer,
        /// title bar, notifier panel, then flyout grid.
        /// </summary>
        private void InitializePage()
        {
            //
            // Layout Root
            //
            LayoutRoot = new Grid();
            LayoutRoot.Background = Application.Current.Resources["HubBackgroundColor"] as Brush;
            LayoutRoot.Name = "LayoutRoot";

            //
            // Background Image
            //
            BackgroundImage = new Image();
            // A binding with only a Path reads from the page's DataContext, here
            // BackgroundImagePath; PageTitle and EnableDependencyNotifier below are bound the same
            // way.
            BackgroundImage.SetBinding(Image.SourceProperty,
                new Windows.UI.Xaml.Data.Binding() { Path = new PropertyPath("BackgroundImagePath") });
            BackgroundImage.HorizontalAlignment = HorizontalAlignment.Right;
            BackgroundImage.VerticalAlignment = VerticalAlignment.Bottom;
            // Stretch.None with right and bottom alignment pins the image at its natural size to
            // the lower right corner.
            BackgroundImage.Stretch = Stretch.None;
            BackgroundImage.Name = "BackgroundImage";
            
            LayoutRoot.Children.Add(BackgroundImage);

            //
            // Snapped non scrolling grid
            //
            SnappedNonScrollingGrid = new Grid();
            SnappedNonScrollingGrid.Visibility = Visibility.Collapsed;
            // This margin equals the snapped scroll viewer's top margin of 75 plus the snapped
            // ContentGrid margin of 5, 0, 5, 10, so content lands in the same place whichever
            // snapped mode is used.
            SnappedNonScrollingGrid.Margin = new Thickness(5, 75, 5, 10);
            SnappedNonScrollingGrid.Name = "SnappedNonScrollingGrid";

            LayoutRoot.Children.Add(SnappedNonScrollingGrid);

            //
            // Main Scroll Viewer
            //
            MainScrollViewer = new ScrollViewer();
            MainScrollViewer.Style = Application.Current.Resources["HorizontalScrollViewerStyle"] as Style;
            MainScrollViewer.Name = "MainScrollViewer";
            LayoutRoot.Children.Add(MainScrollViewer);

            //
            // Content Grid
            //
            GridLength bookendWidth = new GridLength(10);

            Grid scrollContentGrid = new Grid();
            MainScrollViewer.Content = scrollContentGrid;

            ColumnDefinition columnDefinition1 = new ColumnDefinition();
            columnDefinition1.Width = bookendWidth;
            scrollContentGrid.ColumnDefinitions.Add(columnDefinition1);

            ColumnDefinition columnDefinition2 = new ColumnDefinition();
            columnDefinition2.Width = new GridLength(1, GridUnitType.Star);
            scrollContentGrid.ColumnDefinitions.Add(columnDefinition2);

            ColumnDefinition columnDefinition3 = new ColumnDefinition();
            columnDefinition3.Width = bookendWidth;
            scrollContentGrid.ColumnDefinitions.Add(columnDefinition3);

            // The bookend is 500 wide in a 10 wide column; the left margin of -490 places it from
            // x = -490 to x = 10, so 10 pixels show inside the column and the rest reaches past
            // the content's left edge. RightBookend mirrors this with a right margin of -490.
            LeftBookend = new Rectangle();
            LeftBookend.Width = 500;
            LeftBookend.Fill = Application.Current.Resources["EvritraRed"] as Brush;
            LeftBookend.Margin = new Thickness(-490, 0, 0, 0);
            LeftBookend.SetValue(Grid.ColumnProperty, 0);
            LeftBookend.Name = "LeftBookend";

            scrollContentGrid.Children.Add(LeftBookend);

            ContentGrid = new Grid();
            // The same margin SwitchToHorizontalView sets again, so the initial layout matches
            // landscape.
            ContentGrid.Margin = new Thickness(110, 100, 110, 50);
            ContentGrid.SetValue(Grid.ColumnProperty, 1);
            ContentGrid.Name = "ContentGrid";

            scrollContentGrid.Children.Add(ContentGrid);

            RightBookend = new Rectangle();
            RightBookend.Width = 500;
            RightBookend.Fill = Application.Current.Resources["EvritraRed"] as Brush;
            RightBookend.Margin = new Thickness(0, 0, -490, 0);
            RightBookend.SetValue(Grid.ColumnProperty, 2);
            RightBookend.Name = "RightBookend";

            scrollContentGrid.Children.Add(RightBookend);

            //
            // Back button and title
            //
            BackButtonAndTitleGrid = new Grid();
            BackButtonAndTitleGrid.VerticalAlignment = VerticalAlignment.Top;
            BackButtonAndTitleGrid.Name = "BackButtonAndTitleGrid";
            LayoutRoot.Children.Add(BackButtonAndTitleGrid);

            columnDefinition1 = new ColumnDefinition();
            // The Auto column sizes to the back button; the star column takes the rest, where the
            // title panel is right aligned.
            columnDefinition1.Width = new GridLength(1, GridUnitType.Auto);
            BackButtonAndTitleGrid.ColumnDefinitions.Add(columnDefinition1);

            columnDefinition2 = new ColumnDefinition();
            columnDefinition2.Width = new GridLength(1, GridUnitType.Star);
            BackButtonAndTitleGrid.ColumnDefinitions.Add(columnDefinition2);

            BackButton = new Button();
            BackButton.Style = Application.Current.Resources["BackButtonStyle"] as Style;
            BackButton.HorizontalAlignment = HorizontalAlignment.Left;

            Windows.UI.Xaml.Data.Binding backButtonIsEnabledBinding = new Windows.UI.Xaml.Data.Binding();
            backButtonIsEnabledBinding.Source = Frame.CanGoBackProperty;
            backButtonIsEnabledBinding.ElementName = "pageRoot";
            BackButton.SetBinding(Button.IsEnabledProperty, backButtonIsEnabledBinding);

            BackButton.SetValue(Grid.ColumnProperty, 0);
            BackButton.Name = "BackButton";

            BackButtonAndTitleGrid.Children.Add(BackButton);

            PageTitleStackPanel = new StackPanel();
            PageTitleStackPanel.Margin = new Thickness(0, 30, 40, 0);
            PageTitleStackPanel.Orientation = Orientation.Horizontal;
            PageTitleStackPanel.VerticalAlignment = VerticalAlignment.Top;
            PageTitleStackPanel.HorizontalAlignment = HorizontalAlignment.Right;
            PageTitleStackPanel.SetValue(Grid.ColumnProperty, 1);
            PageTitleStackPanel.Name = "PageTitleStackPanel";
            BackButtonAndTitleGrid.Children.Add(PageTitleStackPanel);

            PageTitleText = new TextBlock();
            PageTitleText.Style = Application.Current.Resources["PageHeaderTextStyle"] as Style;
            PageTitleText.FontSize = 42;
            PageTitleText.SetBinding(TextBlock.TextProperty,
                new Windows.UI.Xaml.Data.Binding() { Path = new PropertyPath("PageTitle") });
            PageTitleText.Name = "PageTitleText";

            PageTitleStackPanel.Children.Add(PageTitleText);

            PageTitleImage = new Image();
            PageTitleImage.Width = 60;
            PageTitleImage.Height = 60;
            PageTitleImage.VerticalAlignment = VerticalAlignment.Center;
            // The negative top margin lifts the logo 20 pixels relative to the title text beside
            // it.
            PageTitleImage.Margin = new Thickness(0, -20, 0, 0);
            PageTitleImage.Name = "PageTitleImage";

            PageTitleStackPanel.Children.Add(PageTitleImage);

            // The notifier sits in a canvas at the lower left, 50 pixels in from the left and
            // bottom edges. The canvas visibility follows the bound EnableDependencyNotifier value
            // through the converter, while the view switches set the notifier's own visibility, so
            // both must be visible for it to show.
            Canvas panel = new Canvas();
            panel.MinWidth = 320;
            panel.MinHeight = 110;
            panel.HorizontalAlignment = HorizontalAlignment.Left;
            panel.VerticalAlignment = VerticalAlignment.Bottom;
            panel.Margin = new Thickness(50, 0, 0, 50);
            panel.SetBinding(FrameworkElement.VisibilityProperty,
                new Windows.UI.Xaml.Data.Binding()
                {
                    Path = new PropertyPath("EnableDependencyNotifier"),
                    Converter = new Utilities.Converters.BooleanToVisibilityConverter()
                });

            LayoutRoot.Children.Add(panel);

            DependencyAvailabilityNotification = new DependencyAvailabilityNotificationView();
            DependencyAvailabilityNotification.Name = "DependencyAvailabilityNotification";
            panel.Children.Add(DependencyAvailabilityNotification);

            FlyoutGrid = new Grid();
            FlyoutGrid.Name = "FlyoutGrid";
            LayoutRoot.Children.Add(FlyoutGrid);

            // Without an IApplicationInformation service the title keeps its style's color and the
            // logo image has no source.
            IApplicationInformation appInfo = ServiceManager.GetInstance().Resolve<IApplicationInformation>();
            if (appInfo != null)
            {
                // Set banner logo
                PageTitleImage.Source = new Windows.UI.Xaml.Media.Imaging.BitmapImage(appInfo.LogoImage);
                // Set banner title foreground color
                PageTitleText.Foreground = new SolidColorBrush(appInfo.PageTitleColor);
            }

            BackButton.Click += HandleBackButton;
            // MainScrollViewer_GotFocus keeps a newly focused control inside the scroll viewer's
            // visible area.
            MainScrollViewer.GotFocus += MainScrollViewer_GotFocus;

            // Assigned last, once the whole tree and its handlers exist.
            Content = LayoutRoot;
        }

        /// <summary>
        /// Every navigation to the page replays the entrance animation and reapplies the current
        /// view state, so a page reached while snapped starts in its snapped layout.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The pop in starts the root 1366 pixels to the right and moves it into place over 800
            // ms; the storyboard is local and begun at once.
            PopInThemeAnimation popInThemeAnimation = new PopInThemeAnimation();
            popInThemeAnimation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 800));
            popInThemeAnimation.FromHorizontalOffset = 1366;
            Storyboard sb = new Storyboard();
            Storyboard.SetTarget(popInThemeAnimation, LayoutRoot);
            sb.Children.Add(popInThemeAnimation);
            sb.Begin();

            HandleLayoutChange();
        }

        /// <summary>
        /// Goes back when the navigation manager has history; with no back history it navigates
        /// home instead.
        /// </summary>
        private void HandleBackButton(object sender, RoutedEventArgs e)
        {
            if (m_navManager != null)
            {
                if (m_navManager.CanGoBack)
                {
                    m_navManager.GoBack();
                }
                else
                {
                    m_navManager.NavigateHome();
                }
            }
        }

        protected override void HandleLayoutChange()
        {
            // Filled is handled like full screen landscape; any other view state value leaves the
            // layout as it is.
            if (ApplicationView.Value == ApplicationViewState.FullScreenLandscape || ApplicationView.Value == ApplicationViewState.Filled)
            {
                SwitchToHorizontalView();
            }
            else if (ApplicationView.Value == ApplicationViewState.Snapped)
            {
                SwitchToSnappedView();
            }
            else if (ApplicationView.Value == ApplicationViewState.FullScreenPortrait)
            {
                SwitchToPortraitView();
            }
        }

        private void SwitchToHorizontalView()
        {
            // Undoes the non-scrolling snapped mode only when that grid is showing; with
            // UseSnappedScrollView true the content never left ContentGrid. The lines after it
            // reset the values the snapped and portrait switches change.
            if (!UseSnappedScrollView && SnappedNonScrollingGrid.Visibility == Visibility.Visible)
            {
                // Removal from the snapped grid comes first; the Contains check stops a second add
                // when the element is already in ContentGrid.
                SnappedNonScrollingGrid.Children.Remove(PageContent);
                SnappedNonScrollingGrid.Visibility = Visibility.Collapsed;

                if (PageContent != null && !ContentGrid.Children.Contains(PageContent))
                {
                    ContentGrid.Children.Add(PageContent);
                }

                MainScrollViewer.Visibility = Visibility.Visible;
            }

            MainScrollViewer.Style = Application.Current.Resources["HorizontalScrollViewerStyle"] as Style;
            MainScrollViewer.Margin = new Thickness(0, 0, 0, 0);
            LeftBookend.Visibility = Visibility.Visible;
            RightBookend.Visibility = Visibility.Visible;
            ContentGrid.Margin = new Thickness(110, 100, 110, 50);
            DependencyAvailabilityNotification.Visibility = Visibility.Visible;

            BackButtonAndTitleGrid.Background = new SolidColorBrush(Colors.Transparent);
            BackButtonAndTitleGrid.Margin = new Thickness(0, 0, 0, 0);

            BackButton.Style = Application.Current.Resources["BackButtonStyle"] as Style;

            PageTitleStackPanel.Margin = new Thickness(0, 30, 40, 0);

            PageTitleText.Style = Application.Current.Resources["PageHeaderTextStyle"] as Style;
            PageTitleText.FontSize = 42;
            // 1366 lifts the 200 pixel cap the snapped switch puts on the title.
            PageTitleText.MaxWidth = 1366;

            PageTitleImage.Width = 60;
            PageTitleImage.Height = 60;

            // Begun after the base values, so the derived page's storyboard starts from the
            // landscape layout.
            if (m_landscapeCustomStoryboard != null)
            {
                m_landscapeCustomStoryboard.Begin();
            }
        }

        /// <summary>
        /// Same steps as SwitchToHorizontalView with portrait values: ContentGrid starts 145 rather
        /// than 100 pixels down, the title bar gets side margins of 10 and 20, the back button
        /// takes the portrait style, and the title shrinks from 42 to 26 points.
        /// </summary>
        private void SwitchToPortraitView()
        {
            if (!UseSnappedScrollView && SnappedNonScrollingGrid.Visibility == Visibility.Visible)
            {
                SnappedNonScrollingGrid.Children.Remove(PageContent);
                SnappedNonScrollingGrid.Visibility = Visibility.Collapsed;

                if (PageContent != null && !ContentGrid.Children.Contains(PageContent))
                {
                    ContentGrid.Children.Add(PageContent);
                }

                MainScrollViewer.Visibility = Visibility.Visible;
            }

            MainScrollViewer.Style = Application.Current.Resources["HorizontalScrollViewerStyle"] as Style;
            MainScrollViewer.Margin = new Thickness(0, 0, 0, 0);
            LeftBookend.Visibility = Visibility.Visible;
            RightBookend.Visibility = Visibility.Visible;
            ContentGrid.Margin = new Thickness(110, 145, 110, 50);
            DependencyAvailabilityNotification.Visibility = Visibility.Visible;

            BackButtonAndTitleGrid.Background = new SolidColorBrush(Colors.Transparent);
            BackButtonAndTitleGrid.Margin = new Thickness(10, 0, 20, 0);

            BackButton.Style = Application.Current.Resources["PortraitBackButtonStyle"] as Style;

            PageTitleStackPanel.Margin = new Thickness(0, 30, 20, 0);

            PageTitleText.Style = Application.Current.Resources["PageHeaderTextStyle"] as Style;
            PageTitleText.FontSize = 26;
            // Snapped narrows the title to 200, so the portrait switch widens it again.
            PageTitleText.MaxWidth = 1366;

            PageTitleImage.Width = 60;
            PageTitleImage.Height = 60;

            if (m_portraitCustomStoryboard != null)
            {
                m_portraitCustomStoryboard.Begin();
            }
        }

        /// <summary>
        /// With UseSnappedScrollView false, PageContent moves to SnappedNonScrollingGrid and the
        /// scroll viewer is hidden, so its style and margins are left alone. With it true, the
        /// scroll viewer stays and is restyled to scroll vertically below a 75 pixel title strip,
        /// with bookends and the notifier hidden.
        /// </summary>
        private void SwitchToSnappedView()
        {
            if (!UseSnappedScrollView)
            {
                ContentGrid.Children.Remove(PageContent);
                MainScrollViewer.Visibility = Visibility.Collapsed;

                if (PageContent != null && !SnappedNonScrollingGrid.Children.Contains(PageContent))
                {
                    SnappedNonScrollingGrid.Children.Add(PageContent);
                }

                SnappedNonScrollingGrid.Visibility = Visibility.Visible;
            }
            else
            {
                MainScrollViewer.Style = Application.Current.Resources["VerticalScrollViewerStyle"] as Style;
                MainScrollViewer.Margin = new Thickness(0, 75, 0, 0);
                LeftBookend.Visibility = Visibility.Collapsed;
                RightBookend.Visibility = Visibility.Collapsed;
                ContentGrid.Margin = new Thickness(5, 0, 5, 10);
                DependencyAvailabilityNotification.Visibility = Visibility.Collapsed;
            }

            // In snapped view the title bar gets the page background color instead of transparent,
            // and the title drops to 17 points, wraps, and is capped at 200 wide beside a 20 pixel
            // logo.
            BackButtonAndTitleGrid.Background = Application.Current.Resources["HubBackgroundColor"] as Brush;
            BackButtonAndTitleGrid.Margin = new Thickness(0, 0, 0, 0);

            BackButton.Style = Application.Current.Resources["SnappedBackButtonStyle"] as Style;

            PageTitleStackPanel.Margin = new Thickness(0, 10, 5, 0);

            PageTitleText.Style = Application.Current.Resources["SnappedPageHeaderTextStyle"] as Style;
            PageTitleText.FontSize = 17;
            PageTitleText.TextWrapping = TextWrapping.Wrap;
            PageTitleText.MaxWidth = 200;

            PageTitleImage.Width = 20;
            PageTitleImage.Height = 20;

            if (m_snappedCustomStoryboard != null)
            {
                m_snappedCustomStoryboard.Begin();
            }
        }

        /// <summary>
        /// Handles GotFocus bubbling up from controls inside the scroll viewer, where
        /// e.OriginalSource is the focused element, and scrolls just far enough on each axis to
        /// bring that control's bounds inside the viewport.
        /// </summary>
        private void MainScrollViewer_GotFocus(object sender, RoutedEventArgs e)
        {
            // Get the ScrollViewer.
            ScrollViewer scrollViewer = sender as ScrollViewer;

            if (scrollViewer != null)
            {
                Control control = e.OriginalSource as Control;

                if (control != null)
                {
                    // A control with zero width or height has no area to bring into view, for
                    // instance before it has been laid out, so it is skipped.
                    if (0 != control.ActualWidth && 0 != control.ActualHeight)
                    {
                        // Bounds are in the scroll viewer's coordinates, so a negative Left or Top
                        // means the control is cut off before the viewport's start.
                        Rect bounds = control.TransformToVisual(scrollViewer).TransformBounds(new Rect(0, 0, control.ActualWidth, control.ActualHeight));

                        if (bounds.Left < 0)
                        {
                            // For example, with HorizontalOffset 200 and bounds.Left -30 the
                            // viewer scrolls to 170, bringing the control's left edge to the
                            // viewport edge.
                            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + bounds.Left);
                        }
                        else if (bounds.Right > scrollViewer.ActualWidth)
                        {
                            // For example, with ActualWidth 1366, bounds.Right 1400 and
                            // HorizontalOffset 200 it scrolls to 234, bringing the right edge just
                            // inside; when the control is cut off on the left, that case wins
                            // instead.
                            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + (bounds.Right - scrollViewer.ActualWidth));
                        }

                        // The vertical axis follows the same rule, using Top, Bottom and
                        // ActualHeight.
                        if (bounds.Top < 0)
                        {
                            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + bounds.Top);
                        }
                        else if (bounds.Bottom > scrollViewer.ActualHeight)
                        {
                            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + (bounds.Bottom - scrollViewer.ActualHeight));
                        }
                    }
                }
            }
        }


        #region Event Listeners

        /// <summary>
        /// Runs whenever PageContent is set: the previous element leaves its grid and the new one
        /// joins ContentGrid, or SnappedNonScrollingGrid while that layout is showing; null
        /// leaves the grid empty. The layout switches later move this same element between
        /// ContentGrid and SnappedNonScrollingGrid. A UIElement can have only one parent, so it
        /// must leave one grid before it joins the other.
        /// </summary>
        private static void PageContentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            CommonPageBase pageBase = dependencyObject as CommonPageBase;

            if (pageBase != null)
            {
                // The target grid is the one holding the content in the current layout, judged by
                // whether the snapped grid is visible.
                Grid grid = pageBase.SnappedNonScrollingGrid.Visibility == Visibility.Visible ? pageBase.SnappedNonScrollingGrid : pageBase.ContentGrid;
                grid.Children.Remove(args.OldValue as FrameworkElement);
                // Reads the new value through the property, which inside this callback already
                // returns the value just set.
                if (pageBase.PageContent != null)
                {
                    grid.Children.Add(pageBase.PageContent);
                }
            }
        }

        /// <summary>
        /// Puts each assigned flyout element in FlyoutGrid in place of the previous one; null
        /// leaves FlyoutGrid empty. FlyoutGrid is added to LayoutRoot last, so the flyout draws
        /// above the other layers.
        /// </summary>
        private static void FlyoutContentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            CommonPageBase pageBase = dependencyObject as CommonPageBase;

            if (pageBase != null)
            {
                // FlyoutGrid holds at most the current flyout element, since the old one is
                // removed before the new one is added.
                pageBase.FlyoutGrid.Children.Remove(args.OldValue as FrameworkElement);
                if (pageBase.FlyoutContent != null)
                {
                    pageBase.FlyoutGrid.Children.Add(pageBase.FlyoutContent);
                }
            }
        }

        /// <summary>
        /// The three storyboard callbacks only copy the new value into the cached field, so a
        /// storyboard set while its view is showing does not start until the next switch into that
        /// view.
        /// </summary>
        private static void LandscapeViewStateChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            CommonPageBase pageBase = dependencyObject as CommonPageBase;

            if (pageBase != null)
            {
                pageBase.m_landscapeCustomStoryboard = pageBase.LandscapeViewState;
            }
        }

        private static void PortraitViewStateChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            CommonPageBase pageBase = dependencyObject as CommonPageBase;

            if (pageBase != null)
            {
                pageBase.m_portraitCustomStoryboard = pageBase.PortraitViewState;
            }
        }

        private static void SnappedViewStateChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            CommonPageBase pageBase = dependencyObject as CommonPageBase;

            if (pageBase != null)
            {
                pageBase.m_snappedCustomStoryboard = pageBase.SnappedViewState;
            }
        }

        #endregion Event Listeners
    }
}
