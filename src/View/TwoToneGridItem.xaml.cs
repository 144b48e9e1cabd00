/*
 * Splits the control into TopGrid and BottomGrid, the two named panels created by
 * InitializeComponent. Each panel has its own hosted element and its own background brush. The
 * four dependency properties each have a change callback that writes into exactly one panel: the
 * content callbacks swap a child of that grid, and the color callbacks replace its Background.
 * None of the callbacks reads another property, so contents and colors can be set in any order.
 * Unset properties stay null, which leaves a panel empty or without a background set by this code.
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
    public sealed partial class TwoToneGridItem : UserControl
    {
        #region Constructor

        public TwoToneGridItem()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Dependency Properties

        #region TopContentProperty

        /// <summary>
        /// The default is null, so the top half shows no hosted element until TopContent is
        /// assigned.
        /// </summary>
        private static readonly DependencyProperty TopContentProperty = DependencyProperty.Register(
            "TopContent",
            typeof(FrameworkElement),
            typeof(TwoToneGridItem),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback(TopContentChanged)));

        /// <summary>
        /// Each change takes the previous TopContent out of TopGrid's children and adds the
        /// current one; null leaves TopGrid empty.
        /// </summary>
        private static void TopContentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            TwoToneGridItem ctrl = dependencyObject as TwoToneGridItem;

            if (null != ctrl)
            {
                // Removing the old value before adding the new one keeps a replaced element from
                // lingering in TopGrid. Removing it also frees that element, so it can then be
                // hosted in another panel.
                ctrl.TopGrid.Children.Remove(args.OldValue as FrameworkElement);
                if (null != ctrl.TopContent)
                {
                    // The value is re-read through the TopContent getter. At this point it equals
                    // the new value that triggered the callback.
                    ctrl.TopGrid.Children.Add(ctrl.TopContent);
                }
            }
        }

        #endregion TopContentProperty

        #region BottomContentProperty

        /// <summary>
        /// Same pattern as TopContentProperty but targeting BottomGrid. Its default is also null.
        /// </summary>
        private static readonly DependencyProperty BottomContentProperty = DependencyProperty.Register(
            "BottomContent",
            typeof(FrameworkElement),
            typeof(TwoToneGridItem),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback(BottomContentChanged)));

        /// <summary>
        /// Each change takes the previous BottomContent out of BottomGrid's children and adds the
        /// current one; null leaves BottomGrid empty.
        /// </summary>
        private static void BottomContentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            TwoToneGridItem ctrl = dependencyObject as TwoToneGridItem;

            if (null != ctrl)
            {
                // The old element is taken out first, so assigning a new BottomContent replaces
                // the child instead of adding a second one next to it.
                ctrl.BottomGrid.Children.Remove(args.OldValue as FrameworkElement);
                if (null != ctrl.BottomContent)
                {
                    ctrl.BottomGrid.Children.Add(ctrl.BottomContent);
                }
            }
        }

        #endregion BottomContentProperty

        #region TopColorProperty

        /// <summary>
        /// Takes a SolidColorBrush rather than a Color. The default null leaves TopGrid's
        /// Background as set elsewhere until TopColor is first assigned.
        /// </summary>
        private static readonly DependencyProperty TopColorProperty = DependencyProperty.Register(
            "TopColor",
            typeof(SolidColorBrush),
            typeof(TwoToneGridItem),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback(TopColorChanged)));

        private static void TopColorChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            TwoToneGridItem ctrl = dependencyObject as TwoToneGridItem;

            if (null != ctrl)
            {
                // Stores the brush reference itself, not a copy. Editing that brush later, for
                // example its Color, repaints TopGrid without another property change. Setting
                // TopColor back to null clears the background.
                ctrl.TopGrid.Background = ctrl.TopColor;
            }
        }

        #endregion TopColorProperty

        #region BottomColorProperty

        /// <summary>
        /// The bottom counterpart of TopColorProperty, with a null default and a callback that
        /// writes only to BottomGrid.
        /// </summary>
        private static readonly DependencyProperty BottomColorProperty = DependencyProperty.Register(
            "BottomColor",
            typeof(SolidColorBrush),
            typeof(TwoToneGridItem),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback(BottomColorChanged)));

        private static void BottomColorChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            TwoToneGridItem ctrl = dependencyObject as TwoToneGridItem;

            if (null != ctrl)
            {
                // BottomGrid gets the same brush reference, so the same SolidColorBrush object
                // used for TopColor paints both halves with one color.
                ctrl.BottomGrid.Background = ctrl.BottomColor;
            }
        }

        #endregion BottomColorProperty

        #region Properties

        /// <summary>
        /// The content accessors cast GetValue to FrameworkElement. The registered type is
        /// FrameworkElement, so the cast matches whatever the property system stored.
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

        /// <summary>
        /// TopColor and BottomColor are independent. Assigning one never changes the other grid's
        /// background.
        /// </summary>
        public SolidColorBrush TopColor
        {
            get { return (SolidColorBrush)GetValue(TopColorProperty); }
            set { SetValue(TopColorProperty, value); }
        }

        public SolidColorBrush BottomColor
        {
            get { return (SolidColorBrush)GetValue(BottomColorProperty); }
            set { SetValue(BottomColorProperty, value); }
        }

        #endregion Properties

        #endregion Dependency Properties
    }
}
