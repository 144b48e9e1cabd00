using Windows.Data.Xml.Dom;

namespace Common.Utilities.NotificationsExtensions.TileContent
{
    /// <summary>
    /// Tile content of one template: &lt;tile&gt;&lt;visual&gt;&lt;binding template="..."/&gt;&lt;/visual&gt;&lt;/tile&gt;.
    /// Each template has its own class below, so content of one template does not cast to another
    /// template's interface.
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

    internal sealed class TileSquareBlock : TileNotificationContent, ITileSquareBlock
    {
        public TileSquareBlock()
            : base("TileSquareBlock")
        {
        }
    }

    internal sealed class TileSquareImage : TileNotificationContent, ITileSquareImage
    {
        public TileSquareImage()
            : base("TileSquareImage")
        {
        }
    }

    internal sealed class TileSquarePeekImageAndText01 : TileNotificationContent, ITileSquarePeekImageAndText01
    {
        public TileSquarePeekImageAndText01()
            : base("TileSquarePeekImageAndText01")
        {
        }
    }

    internal sealed class TileSquarePeekImageAndText02 : TileNotificationContent, ITileSquarePeekImageAndText02
    {
        public TileSquarePeekImageAndText02()
            : base("TileSquarePeekImageAndText02")
        {
        }
    }

    internal sealed class TileSquarePeekImageAndText03 : TileNotificationContent, ITileSquarePeekImageAndText03
    {
        public TileSquarePeekImageAndText03()
            : base("TileSquarePeekImageAndText03")
        {
        }
    }

    internal sealed class TileSquarePeekImageAndText04 : TileNotificationContent, ITileSquarePeekImageAndText04
    {
        public TileSquarePeekImageAndText04()
            : base("TileSquarePeekImageAndText04")
        {
        }
    }

    internal sealed class TileSquareText01 : TileNotificationContent, ITileSquareText01
    {
        public TileSquareText01()
            : base("TileSquareText01")
        {
        }
    }

    internal sealed class TileSquareText02 : TileNotificationContent, ITileSquareText02
    {
        public TileSquareText02()
            : base("TileSquareText02")
        {
        }
    }

    internal sealed class TileSquareText03 : TileNotificationContent, ITileSquareText03
    {
        public TileSquareText03()
            : base("TileSquareText03")
        {
        }
    }

    internal sealed class TileSquareText04 : TileNotificationContent, ITileSquareText04
    {
        public TileSquareText04()
            : base("TileSquareText04")
        {
        }
    }

    internal sealed class TileWideBlockAndText01 : TileNotificationContent, ITileWideBlockAndText01
    {
        public TileWideBlockAndText01()
            : base("TileWideBlockAndText01")
        {
        }
    }

    internal sealed class TileWideBlockAndText02 : TileNotificationContent, ITileWideBlockAndText02
    {
        public TileWideBlockAndText02()
            : base("TileWideBlockAndText02")
        {
        }
    }

    internal sealed class TileWideImage : TileNotificationContent, ITileWideImage
    {
        public TileWideImage()
            : base("TileWideImage")
        {
        }
    }

    internal sealed class TileWideImageAndText01 : TileNotificationContent, ITileWideImageAndText01
    {
        public TileWideImageAndText01()
            : base("TileWideImageAndText01")
        {
        }
    }

    internal sealed class TileWideImageAndText02 : TileNotificationContent, ITileWideImageAndText02
    {
        public TileWideImageAndText02()
            : base("TileWideImageAndText02")
        {
        }
    }

    internal sealed class TileWideImageCollection : TileNotificationContent, ITileWideImageCollection
    {
        public TileWideImageCollection()
            : base("TileWideImageCollection")
        {
        }
    }

    internal sealed class TileWidePeekImage01 : TileNotificationContent, ITileWidePeekImage01
    {
        public TileWidePeekImage01()
            : base("TileWidePeekImage01")
        {
        }
    }

    internal sealed class TileWidePeekImage02 : TileNotificationContent, ITileWidePeekImage02
    {
        public TileWidePeekImage02()
            : base("TileWidePeekImage02")
        {
        }
    }

    internal sealed class TileWidePeekImage03 : TileNotificationContent, ITileWidePeekImage03
    {
        public TileWidePeekImage03()
            : base("TileWidePeekImage03")
        {
        }
    }

    internal sealed class TileWidePeekImage04 : TileNotificationContent, ITileWidePeekImage04
    {
        public TileWidePeekImage04()
            : base("TileWidePeekImage04")
        {
        }
    }

    internal sealed class TileWidePeekImage05 : TileNotificationContent, ITileWidePeekImage05
    {
        public TileWidePeekImage05()
            : base("TileWidePeekImage05")
        {
        }
    }

    internal sealed class TileWidePeekImage06 : TileNotificationContent, ITileWidePeekImage06
    {
        public TileWidePeekImage06()
            : base("TileWidePeekImage06")
        {
        }
    }

    internal sealed class TileWidePeekImageAndText01 : TileNotificationContent, ITileWidePeekImageAndText01
    {
        public TileWidePeekImageAndText01()
            : base("TileWidePeekImageAndText01")
        {
        }
    }

    internal sealed class TileWidePeekImageAndText02 : TileNotificationContent, ITileWidePeekImageAndText02
    {
        public TileWidePeekImageAndText02()
            : base("TileWidePeekImageAndText02")
        {
        }
    }

    internal sealed class TileWidePeekImageCollection01 : TileNotificationContent, ITileWidePeekImageCollection01
    {
        public TileWidePeekImageCollection01()
            : base("TileWidePeekImageCollection01")
        {
        }
    }

    internal sealed class TileWidePeekImageCollection02 : TileNotificationContent, ITileWidePeekImageCollection02
    {
        public TileWidePeekImageCollection02()
            : base("TileWidePeekImageCollection02")
        {
        }
    }

    internal sealed class TileWidePeekImageCollection03 : TileNotificationContent, ITileWidePeekImageCollection03
    {
        public TileWidePeekImageCollection03()
            : base("TileWidePeekImageCollection03")
        {
        }
    }

    internal sealed class TileWidePeekImageCollection04 : TileNotificationContent, ITileWidePeekImageCollection04
    {
        public TileWidePeekImageCollection04()
            : base("TileWidePeekImageCollection04")
        {
        }
    }

    internal sealed class TileWidePeekImageCollection05 : TileNotificationContent, ITileWidePeekImageCollection05
    {
        public TileWidePeekImageCollection05()
            : base("TileWidePeekImageCollection05")
        {
        }
    }

    internal sealed class TileWidePeekImageCollection06 : TileNotificationContent, ITileWidePeekImageCollection06
    {
        public TileWidePeekImageCollection06()
            : base("TileWidePeekImageCollection06")
        {
        }
    }

    internal sealed class TileWideSmallImageAndText01 : TileNotificationContent, ITileWideSmallImageAndText01
    {
        public TileWideSmallImageAndText01()
            : base("TileWideSmallImageAndText01")
        {
        }
    }

    internal sealed class TileWideSmallImageAndText02 : TileNotificationContent, ITileWideSmallImageAndText02
    {
        public TileWideSmallImageAndText02()
            : base("TileWideSmallImageAndText02")
        {
        }
    }

    internal sealed class TileWideSmallImageAndText03 : TileNotificationContent, ITileWideSmallImageAndText03
    {
        public TileWideSmallImageAndText03()
            : base("TileWideSmallImageAndText03")
        {
        }
    }

    internal sealed class TileWideSmallImageAndText04 : TileNotificationContent, ITileWideSmallImageAndText04
    {
        public TileWideSmallImageAndText04()
            : base("TileWideSmallImageAndText04")
        {
        }
    }

    internal sealed class TileWideText01 : TileNotificationContent, ITileWideText01
    {
        public TileWideText01()
            : base("TileWideText01")
        {
        }
    }

    internal sealed class TileWideText02 : TileNotificationContent, ITileWideText02
    {
        public TileWideText02()
            : base("TileWideText02")
        {
        }
    }

    internal sealed class TileWideText03 : TileNotificationContent, ITileWideText03
    {
        public TileWideText03()
            : base("TileWideText03")
        {
        }
    }

    internal sealed class TileWideText04 : TileNotificationContent, ITileWideText04
    {
        public TileWideText04()
            : base("TileWideText04")
        {
        }
    }

    internal sealed class TileWideText05 : TileNotificationContent, ITileWideText05
    {
        public TileWideText05()
            : base("TileWideText05")
        {
        }
    }

    internal sealed class TileWideText06 : TileNotificationContent, ITileWideText06
    {
        public TileWideText06()
            : base("TileWideText06")
        {
        }
    }

    internal sealed class TileWideText07 : TileNotificationContent, ITileWideText07
    {
        public TileWideText07()
            : base("TileWideText07")
        {
        }
    }

    internal sealed class TileWideText08 : TileNotificationContent, ITileWideText08
    {
        public TileWideText08()
            : base("TileWideText08")
        {
        }
    }

    internal sealed class TileWideText09 : TileNotificationContent, ITileWideText09
    {
        public TileWideText09()
            : base("TileWideText09")
        {
        }
    }

    internal sealed class TileWideText10 : TileNotificationContent, ITileWideText10
    {
        public TileWideText10()
            : base("TileWideText10")
        {
        }
    }

    internal sealed class TileWideText11 : TileNotificationContent, ITileWideText11
    {
        public TileWideText11()
            : base("TileWideText11")
        {
        }
    }
}
