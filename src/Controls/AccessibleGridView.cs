/*
 * Binds each grid item container's automation name to the item's AccessibleTitle property, so
 * screen readers announce that value for the item.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;

namespace Common.Controls
{
    public class AccessibleGridView : GridView
    {
        protected override void PrepareContainerForItemOverride(Windows.UI.Xaml.DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var elementAsFE = element as FrameworkElement;

            if (elementAsFE != null)
            {
                // The explicit Source points the path at the item itself instead of the
                // container's DataContext.
                elementAsFE.SetBinding(AutomationProperties.NameProperty,
                    new Binding
                    {
                        Source = item,
                        Path = new PropertyPath("AccessibleTitle"),
                    });
            }

        }
    }
}
