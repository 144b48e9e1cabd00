using Windows.Data.Xml.Dom;

namespace Common.Utilities.NotificationsExtensions
{
    /// <summary>
    /// The content of a tile, badge or toast notification.
    /// </summary>
    public interface INotificationContent
    {
        /// <summary>
        /// The notification's XML as text.
        /// </summary>
        string GetContent();

        /// <summary>
        /// The notification's XML as a document.
        /// </summary>
        XmlDocument GetXml();
    }
}
