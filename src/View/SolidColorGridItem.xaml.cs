/*
 * Hosts one FrameworkElement inside the LayoutRoot panel and paints that panel with a brush.
 * GridContent and BackgroundColor are dependency properties, and each change callback pushes the
 * new value straight into LayoutRoot, so values set from XAML or code reach the visual tree right
 * away. LayoutRoot is only usable after InitializeComponent has run in the constructor, and both
 * callbacks rely on that.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Common.View
{
    public sealed partial class SolidColorGridItem : UserControl
    {
        public SolidColorGridItem()
        {
            this.InitializeComponent();
        }

        #region Dependency Properties

        /// <summary>
        /// The default is null, so a new control hosts nothing until GridContent is set, and
        /// ContentChanged does not run for that default.
        /// </summary>
        private static readonly DependencyProperty GridContentProperty = DependencyProperty.Register(
            "GridContent",
            typeof(FrameworkElement),
            typeof(SolidColorGridItem),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback(ContentChanged)));

        private static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register(
            "BackgroundColor",
            typeof(SolidColorBrush),
            typeof(SolidColorGridItem),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback(BackgroundColorChanged)));

        #region Properties

        public FrameworkElement GridContent
        {
            get { return (FrameworkElement)GetValue(GridContentProperty); }
            set { SetValue(GridContentProperty, value); }
        }

        public SolidColorBrush BackgroundColor
        {
            get { return (SolidColorBrush)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        #endregion Properties

        /// <summary>
        /// Each change takes the previous GridContent out of LayoutRoot's children and adds the
        /// current one; null leaves LayoutRoot empty.
        /// </summary>
        private static void ContentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            SolidColorGridItem ctrl = dependencyObject as SolidColorGridItem;

            if (null != ctrl)
            {
                // The old element is removed before the new one is added, so replacing GridContent
                // swaps the child instead of stacking a second one. The new element is read back
                // through the GridContent property rather than from args.NewValue.
                ctrl.LayoutRoot.Children.Remove(args.OldValue as FrameworkElement);
                if (null != ctrl.GridContent)
                {
                    ctrl.LayoutRoot.Children.Add(ctrl.GridContent);
                }
            }
        }

        private static void BackgroundColorChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            SolidColorGridItem ctrl = dependencyObject as SolidColorGridItem;

            if (null != ctrl)
            {
                // The brush reference itself is assigned, so later changes to the same
                // SolidColorBrush object, such as its Color, also show on LayoutRoot. A null value
                // clears the background.
                ctrl.LayoutRoot.Background = ctrl.BackgroundColor;
            }
        }

        #endregion Dependency Properties
    }
}
