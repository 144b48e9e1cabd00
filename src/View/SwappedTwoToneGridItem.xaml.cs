/*
 * Places one FrameworkElement in TopGrid and another in BottomGrid, the two named panels created
 * by InitializeComponent. TopContent and BottomContent are independent dependency properties. Each
 * change callback updates only its own grid, so the two slots can be set in any order and one can
 * stay empty. Unlike TwoToneGridItem, this control sets no backgrounds in code.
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
    public sealed partial class SwappedTwoToneGridItem : UserControl
    {
        #region Constructor

        public SwappedTwoToneGridItem()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Dependency Properties

        #region TopContentProperty

        /// <summary>
        /// The default is null, so TopGrid starts empty. The callback runs only on a real change,
        /// so setting the same element twice does not re-add it.
        /// </summary>
        private static readonly DependencyProperty TopContentProperty = DependencyProperty.Register(
            "TopContent",
            typeof(FrameworkElement),
            typeof(SwappedTwoToneGridItem),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback(TopContentChanged)));

        /// <summary>
        /// Each change takes the previous TopContent out of TopGrid's children and adds the
        /// current one; null leaves TopGrid empty.
        /// </summary>
        private static void TopContentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            SwappedTwoToneGridItem ctrl = dependencyObject as SwappedTwoToneGridItem;

            if (null != ctrl)
            {
                // The element being replaced is taken out first, so TopGrid never holds both the
                // old and the new TopContent. BottomGrid is not touched.
                ctrl.TopGrid.Children.Remove(args.OldValue as FrameworkElement);
                if (null != ctrl.TopContent)
                {
                    ctrl.TopGrid.Children.Add(ctrl.TopContent);
                }
            }
        }

        #endregion TopContentProperty

        #region BottomContentProperty

        /// <summary>
        /// Mirrors TopContentProperty but targets BottomGrid. Its default is also null, so the
        /// bottom slot is empty until it is set.
        /// </summary>
        private static readonly DependencyProperty BottomContentProperty = DependencyProperty.Register(
            "BottomContent",
            typeof(FrameworkElement),
            typeof(SwappedTwoToneGridItem),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback(BottomContentChanged)));

        /// <summary>
        /// Each change takes the previous BottomContent out of BottomGrid's children and adds the
        /// current one; null leaves BottomGrid empty.
        /// </summary>
        private static void BottomContentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            SwappedTwoToneGridItem ctrl = dependencyObject as SwappedTwoToneGridItem;

            if (null != ctrl)
            {
                // The old element is removed before the current value is added, so BottomGrid
                // holds at most one element that came from this property.
                ctrl.BottomGrid.Children.Remove(args.OldValue as FrameworkElement);
                if (null != ctrl.BottomContent)
                {
                    ctrl.BottomGrid.Children.Add(ctrl.BottomContent);
                }
            }
        }

        #endregion BottomContentProperty

        #region Properties

        /// <summary>
        /// The getter casts the stored value, which is null while the property is unset. The setter
        /// goes through SetValue, so TopContentChanged fires whenever the value actually changes.
        /// </summary>
        public FrameworkElement TopContent
        {
            get { return (FrameworkElement)GetValue(TopContentProperty); }
            set { SetValue(TopContentProperty, value); }
        }

        public FrameworkElement BottomContent
        {
            get { return (FrameworkElement)GetValue(BottomContentProperty); }
            set { SetValue(BottomContentProperty, value); }
        }

        #endregion Properties

        #endregion Dependency Properties
    }
}
