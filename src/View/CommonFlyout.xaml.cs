using System.Xml.Serialization;
using Common.View;
using Windows.ApplicationModel.Resources;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

// The User Control item template is documented at http://go.microsoft.com/fwlink/?LinkId=234236

namespace Common.View
{
    public sealed partial class CommonFlyout
    {
        public CommonFlyout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each change takes the previous content out of the grid and adds the new one, so
        /// ContentGrid holds only the current FlyoutContent; null leaves it empty.
        /// </summary>
        private static void ContentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var contentFlyout = dependencyObject as CommonFlyout;
            if (contentFlyout != null)
            {
                contentFlyout.ContentGrid.Children.Remove(args.OldValue as FrameworkElement);

                // The element is parented here, so it must not already belong to another panel
                // when assigned.
                if (contentFlyout.FlyoutContent != null)
                {
                    contentFlyout.ContentGrid.Children.Add(contentFlyout.FlyoutContent);
                }
            }
        }

        public FrameworkElement FlyoutContent
        {
            get { return (FrameworkElement)GetValue(FlyoutContentProperty); }
            set { SetValue(FlyoutContentProperty, value); }
        }

        /// <summary>
        /// Changes arrive through ContentChanged, which is why the property is wired with that
        /// callback rather than handled in the setter.
        /// </summary>
        private static DependencyProperty FlyoutContentProperty =
            DependencyProperty.Register("FlyoutContent", typeof(FrameworkElement), typeof(CommonFlyout),
            new PropertyMetadata(null, ContentChanged));
    }
}
