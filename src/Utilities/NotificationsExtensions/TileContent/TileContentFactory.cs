/*
 * Maps each tile template name to content that names only that template. Every method returns a
 * new instance whose XML is <tile><visual><binding template="..."/></visual></tile> with its own
 * template name. The instance is typed as square or wide content, so the caller gets the interface
 * for that tile size. No method adds text or images, and each call gives a separate object.
 */
namespace Common.Utilities.NotificationsExtensions.TileContent
{
    /// <summary>
    /// Creates empty tile content, one method per tile template.
    /// </summary>
    public static class TileContentFactory
    {
        /// <summary>
        /// Square content, template TileSquareBlock; its GetContent gives
        /// &lt;tile&gt;&lt;visual&gt;&lt;binding
        /// template="TileSquareBlock"/&gt;&lt;/visual&gt;&lt;/tile&gt;.
        /// </summary>
        public static ISquareTileNotificationContent CreateTileSquareBlock()
        {
            return new SquareTileNotificationContent("TileSquareBlock");
        }

        /// <summary>
        /// Square content bound to the TileSquareImage template.
        /// </summary>
        public static ISquareTileNotificationContent CreateTileSquareImage()
        {
            return new SquareTileNotificationContent("TileSquareImage");
        }

        /// <summary>
        /// Square content, template TileSquarePeekImageAndText01.
        /// </summary>
        public static ISquareTileNotificationContent CreateTileSquarePeekImageAndText01()
        {
            return new SquareTileNotificationContent("TileSquarePeekImageAndText01");
        }

        /// <summary>
        /// Same as the 01 method except for the template name, TileSquarePeekImageAndText02.
        /// </summary>
        public static ISquareTileNotificationContent CreateTileSquarePeekImageAndText02()
        {
            return new SquareTileNotificationContent("TileSquarePeekImageAndText02");
        }

        /// <summary>
        /// Square content, template TileSquarePeekImageAndText03.
        /// </summary>
        public static ISquareTileNotificationContent CreateTileSquarePeekImageAndText03()
        {
            return new SquareTileNotificationContent("TileSquarePeekImageAndText03");
        }

        /// <summary>
        /// Square content, template TileSquarePeekImageAndText04.
        /// </summary>
        public static ISquareTileNotificationContent CreateTileSquarePeekImageAndText04()
        {
            return new SquareTileNotificationContent("TileSquarePeekImageAndText04");
        }

        /// <summary>
        /// Square content, template TileSquareText01.
        /// </summary>
        public static ISquareTileNotificationContent CreateTileSquareText01()
        {
            return new SquareTileNotificationContent("TileSquareText01");
        }

        /// <summary>
        /// Square content, template TileSquareText02.
        /// </summary>
        public static ISquareTileNotificationContent CreateTileSquareText02()
        {
            return new SquareTileNotificationContent("TileSquareText02");
        }

        /// <summary>
        /// Square content, template TileSquareText03.
        /// </summary>
        public static ISquareTileNotificationContent CreateTileSquareText03()
        {
            return new SquareTileNotificationContent("TileSquareText03");
        }

        /// <summary>
        /// The last square method, template TileSquareText04.
        /// </summary>
        public static ISquareTileNotificationContent CreateTileSquareText04()
        {
            return new SquareTileNotificationContent("TileSquareText04");
        }

        /// <summary>
        /// Wide content starts here; it is returned as IWideTileNotificationContent and does not
        /// cast to the square interface. Template TileWideBlockAndText01.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideBlockAndText01()
        {
            return new WideTileNotificationContent("TileWideBlockAndText01");
        }

        /// <summary>
        /// Wide content, template TileWideBlockAndText02.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideBlockAndText02()
        {
            return new WideTileNotificationContent("TileWideBlockAndText02");
        }

        /// <summary>
        /// Wide content bound to TileWideImage.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideImage()
        {
            return new WideTileNotificationContent("TileWideImage");
        }

        /// <summary>
        /// Wide content, template TileWideImageAndText01.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideImageAndText01()
        {
            return new WideTileNotificationContent("TileWideImageAndText01");
        }

        /// <summary>
        /// Wide content, template TileWideImageAndText02.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideImageAndText02()
        {
            return new WideTileNotificationContent("TileWideImageAndText02");
        }

        /// <summary>
        /// Wide content, template TileWideImageCollection.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideImageCollection()
        {
            return new WideTileNotificationContent("TileWideImageCollection");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImage01.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImage01()
        {
            return new WideTileNotificationContent("TileWidePeekImage01");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImage02.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImage02()
        {
            return new WideTileNotificationContent("TileWidePeekImage02");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImage03.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImage03()
        {
            return new WideTileNotificationContent("TileWidePeekImage03");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImage04.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImage04()
        {
            return new WideTileNotificationContent("TileWidePeekImage04");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImage05.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImage05()
        {
            return new WideTileNotificationContent("TileWidePeekImage05");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImage06.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImage06()
        {
            return new WideTileNotificationContent("TileWidePeekImage06");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImageAndText01.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImageAndText01()
        {
            return new WideTileNotificationContent("TileWidePeekImageAndText01");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImageAndText02.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImageAndText02()
        {
            return new WideTileNotificationContent("TileWidePeekImageAndText02");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImageCollection01.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImageCollection01()
        {
            return new WideTileNotificationContent("TileWidePeekImageCollection01");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImageCollection02.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImageCollection02()
        {
            return new WideTileNotificationContent("TileWidePeekImageCollection02");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImageCollection03.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImageCollection03()
        {
            return new WideTileNotificationContent("TileWidePeekImageCollection03");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImageCollection04.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImageCollection04()
        {
            return new WideTileNotificationContent("TileWidePeekImageCollection04");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImageCollection05.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImageCollection05()
        {
            return new WideTileNotificationContent("TileWidePeekImageCollection05");
        }

        /// <summary>
        /// Wide content, template TileWidePeekImageCollection06.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWidePeekImageCollection06()
        {
            return new WideTileNotificationContent("TileWidePeekImageCollection06");
        }

        /// <summary>
        /// Wide content, template TileWideSmallImageAndText01.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideSmallImageAndText01()
        {
            return new WideTileNotificationContent("TileWideSmallImageAndText01");
        }

        /// <summary>
        /// Wide content, template TileWideSmallImageAndText02.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideSmallImageAndText02()
        {
            return new WideTileNotificationContent("TileWideSmallImageAndText02");
        }

        /// <summary>
        /// Wide content, template TileWideSmallImageAndText03.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideSmallImageAndText03()
        {
            return new WideTileNotificationContent("TileWideSmallImageAndText03");
        }

        /// <summary>
        /// Wide content, template TileWideSmallImageAndText04.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideSmallImageAndText04()
        {
            return new WideTileNotificationContent("TileWideSmallImageAndText04");
        }

        /// <summary>
        /// Wide content, template TileWideText01; the text templates run from 01 to 11.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideText01()
        {
            return new WideTileNotificationContent("TileWideText01");
        }

        /// <summary>
        /// Wide content, template TileWideText02.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideText02()
        {
            return new WideTileNotificationContent("TileWideText02");
        }

        /// <summary>
        /// Wide content, template TileWideText03.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideText03()
        {
            return new WideTileNotificationContent("TileWideText03");
        }

        /// <summary>
        /// Wide content, template TileWideText04.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideText04()
        {
            return new WideTileNotificationContent("TileWideText04");
        }

        /// <summary>
        /// Wide content, template TileWideText05.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideText05()
        {
            return new WideTileNotificationContent("TileWideText05");
        }

        /// <summary>
        /// Wide content, template TileWideText06.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideText06()
        {
            return new WideTileNotificationContent("TileWideText06");
        }

        /// <summary>
        /// Wide content, template TileWideText07.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideText07()
        {
            return new WideTileNotificationContent("TileWideText07");
        }

        /// <summary>
        /// Wide content, template TileWideText08.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideText08()
        {
            return new WideTileNotificationContent("TileWideText08");
        }

        /// <summary>
        /// Wide content, template TileWideText09.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideText09()
        {
            return new WideTileNotificationContent("TileWideText09");
        }

        /// <summary>
        /// Wide content, template TileWideText10.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideText10()
        {
            return new WideTileNotificationContent("TileWideText10");
        }

        /// <summary>
        /// The last wide method, template TileWideText11; like every method here, its XML holds
        /// only the binding element.
        /// </summary>
        public static IWideTileNotificationContent CreateTileWideText11()
        {
            return new WideTileNotificationContent("TileWideText11");
        }
    }
}
