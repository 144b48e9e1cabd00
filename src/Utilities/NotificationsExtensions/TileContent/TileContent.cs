using Windows.Data.Xml.Dom;

namespace Common.Utilities.NotificationsExtensions.TileContent
{
    /// <summary>
    /// Tile content of one template: &lt;tile&gt;&lt;visual&gt;&lt;binding template="..."/&gt;&lt;/visual&gt;&lt;/tile&gt;.
    /// Square and wide content have their own class below, so wide content does not cast to the
    /// square content interface.
    /// </summary>
    internal abstract class TileNotificationContent : ITileNotificationContent
    {
        private readonly string _template;

        protected TileNotificationContent(string template)
        {
            _template = template;
        }

        public string GetContent()
        {
            return "<tile><visual><binding template=\"" + _template + "\"/></visual></tile>";
        }

        public XmlDocument GetXml()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(GetContent());
            return xml;
        }
    }

    internal sealed class SquareTileNotificationContent : TileNotificationContent, ISquareTileNotificationContent
    {
        public SquareTileNotificationContent(string template)
            : base(template)
        {
        }
    }

    internal sealed class WideTileNotificationContent : TileNotificationContent, IWideTileNotificationContent
    {
        public WideTileNotificationContent(string template)
            : base(template)
        {
        }
    }
}
