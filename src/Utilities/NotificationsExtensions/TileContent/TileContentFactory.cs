namespace Common.Utilities.NotificationsExtensions.TileContent
{
    /// <summary>
    /// Creates empty tile content, one method per tile template.
    /// </summary>
    public static class TileContentFactory
    {
        public static ITileSquareBlock CreateTileSquareBlock()
        {
            return new TileSquareBlock();
        }

        public static ITileSquareImage CreateTileSquareImage()
        {
            return new TileSquareImage();
        }

        public static ITileSquarePeekImageAndText01 CreateTileSquarePeekImageAndText01()
        {
            return new TileSquarePeekImageAndText01();
        }

        public static ITileSquarePeekImageAndText02 CreateTileSquarePeekImageAndText02()
        {
            return new TileSquarePeekImageAndText02();
        }

        public static ITileSquarePeekImageAndText03 CreateTileSquarePeekImageAndText03()
        {
            return new TileSquarePeekImageAndText03();
        }

        public static ITileSquarePeekImageAndText04 CreateTileSquarePeekImageAndText04()
        {
            return new TileSquarePeekImageAndText04();
        }

        public static ITileSquareText01 CreateTileSquareText01()
        {
            return new TileSquareText01();
        }

        public static ITileSquareText02 CreateTileSquareText02()
        {
            return new TileSquareText02();
        }

        public static ITileSquareText03 CreateTileSquareText03()
        {
            return new TileSquareText03();
        }

        public static ITileSquareText04 CreateTileSquareText04()
        {
            return new TileSquareText04();
        }

        public static ITileWideBlockAndText01 CreateTileWideBlockAndText01()
        {
            return new TileWideBlockAndText01();
        }

        public static ITileWideBlockAndText02 CreateTileWideBlockAndText02()
        {
            return new TileWideBlockAndText02();
        }

        public static ITileWideImage CreateTileWideImage()
        {
            return new TileWideImage();
        }

        public static ITileWideImageAndText01 CreateTileWideImageAndText01()
        {
            return new TileWideImageAndText01();
        }

        public static ITileWideImageAndText02 CreateTileWideImageAndText02()
        {
            return new TileWideImageAndText02();
        }

        public static ITileWideImageCollection CreateTileWideImageCollection()
        {
            return new TileWideImageCollection();
        }

        public static ITileWidePeekImage01 CreateTileWidePeekImage01()
        {
            return new TileWidePeekImage01();
        }

        public static ITileWidePeekImage02 CreateTileWidePeekImage02()
        {
            return new TileWidePeekImage02();
        }

        public static ITileWidePeekImage03 CreateTileWidePeekImage03()
        {
            return new TileWidePeekImage03();
        }

        public static ITileWidePeekImage04 CreateTileWidePeekImage04()
        {
            return new TileWidePeekImage04();
        }

        public static ITileWidePeekImage05 CreateTileWidePeekImage05()
        {
            return new TileWidePeekImage05();
        }

        public static ITileWidePeekImage06 CreateTileWidePeekImage06()
        {
            return new TileWidePeekImage06();
        }

        public static ITileWidePeekImageAndText01 CreateTileWidePeekImageAndText01()
        {
            return new TileWidePeekImageAndText01();
        }

        public static ITileWidePeekImageAndText02 CreateTileWidePeekImageAndText02()
        {
            return new TileWidePeekImageAndText02();
        }

        public static ITileWidePeekImageCollection01 CreateTileWidePeekImageCollection01()
        {
            return new TileWidePeekImageCollection01();
        }

        public static ITileWidePeekImageCollection02 CreateTileWidePeekImageCollection02()
        {
            return new TileWidePeekImageCollection02();
        }

        public static ITileWidePeekImageCollection03 CreateTileWidePeekImageCollection03()
        {
            return new TileWidePeekImageCollection03();
        }

        public static ITileWidePeekImageCollection04 CreateTileWidePeekImageCollection04()
        {
            return new TileWidePeekImageCollection04();
        }

        public static ITileWidePeekImageCollection05 CreateTileWidePeekImageCollection05()
        {
            return new TileWidePeekImageCollection05();
        }

        public static ITileWidePeekImageCollection06 CreateTileWidePeekImageCollection06()
        {
            return new TileWidePeekImageCollection06();
        }

        public static ITileWideSmallImageAndText01 CreateTileWideSmallImageAndText01()
        {
            return new TileWideSmallImageAndText01();
        }

        public static ITileWideSmallImageAndText02 CreateTileWideSmallImageAndText02()
        {
            return new TileWideSmallImageAndText02();
        }

        public static ITileWideSmallImageAndText03 CreateTileWideSmallImageAndText03()
        {
            return new TileWideSmallImageAndText03();
        }

        public static ITileWideSmallImageAndText04 CreateTileWideSmallImageAndText04()
        {
            return new TileWideSmallImageAndText04();
        }

        public static ITileWideText01 CreateTileWideText01()
        {
            return new TileWideText01();
        }

        public static ITileWideText02 CreateTileWideText02()
        {
            return new TileWideText02();
        }

        public static ITileWideText03 CreateTileWideText03()
        {
            return new TileWideText03();
        }

        public static ITileWideText04 CreateTileWideText04()
        {
            return new TileWideText04();
        }

        public static ITileWideText05 CreateTileWideText05()
        {
            return new TileWideText05();
        }

        public static ITileWideText06 CreateTileWideText06()
        {
            return new TileWideText06();
        }

        public static ITileWideText07 CreateTileWideText07()
        {
            return new TileWideText07();
        }

        public static ITileWideText08 CreateTileWideText08()
        {
            return new TileWideText08();
        }

        public static ITileWideText09 CreateTileWideText09()
        {
            return new TileWideText09();
        }

        public static ITileWideText10 CreateTileWideText10()
        {
            return new TileWideText10();
        }

        public static ITileWideText11 CreateTileWideText11()
        {
            return new TileWideText11();
        }
    }
}
