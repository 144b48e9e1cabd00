/*
 * Builds a numeric badge. The number is stored at construction, GetContent writes it into badge
 * XML text, GetXml parses that text into an XmlDocument, and CreateNotification wraps the document
 * in a BadgeNotification.
 */
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace Common.Utilities.NotificationsExtensions.BadgeContent
{
    /// <summary>
    /// A badge that shows a number.
    /// </summary>
    public sealed class BadgeNumericNotificationContent : INotificationContent
    {
        private readonly uint _number;

        public BadgeNumericNotificationContent(uint number)
        {
            _number = number;
        }

        public string GetContent()
        {
            // For example, 12 gives <badge value="12"/>; a uint has no sign, so the text never
            // starts with a minus.
            return "<badge value=\"" + _number + "\"/>";
        }

        public XmlDocument GetXml()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(GetContent());
            return xml;
        }

        public BadgeNotification CreateNotification()
        {
            return new BadgeNotification(GetXml());
        }
    }
}
