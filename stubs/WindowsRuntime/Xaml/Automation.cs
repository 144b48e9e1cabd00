// Stand-in for the Windows Runtime: Windows.UI.Xaml.Automation (automation names, and the peers through which the host clicks buttons).
using Windows.UI.Xaml.Controls;

namespace Windows.UI.Xaml.Automation
{
    public sealed class AutomationProperties
    {
        public static DependencyProperty NameProperty { get; } =
            DependencyProperty.RegisterAttached("Name", typeof(string), typeof(AutomationProperties), new PropertyMetadata(""));

        public static string GetName(DependencyObject element)
        {
            return (string)element.GetValue(NameProperty);
        }
    }
}

namespace Windows.UI.Xaml.Automation.Peers
{
    public class ButtonAutomationPeer
    {
        private readonly Button owner;

        public ButtonAutomationPeer(Button owner)
        {
            this.owner = owner;
        }

        /// <summary>Clicks the button: raises its Click event.</summary>
        public void Invoke()
        {
            owner.RaiseClick();
        }
    }

    public class HyperlinkButtonAutomationPeer
    {
        private readonly HyperlinkButton owner;

        public HyperlinkButtonAutomationPeer(HyperlinkButton owner)
        {
            this.owner = owner;
        }

        /// <summary>Clicks the hyperlink button: raises its Click event.</summary>
        public void Invoke()
        {
            owner.RaiseClick();
        }
    }
}
