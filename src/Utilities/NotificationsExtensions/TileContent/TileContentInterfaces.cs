namespace Common.Utilities.NotificationsExtensions.TileContent
{
    /// <summary>
    /// The content of a tile notification.
    /// </summary>
    public interface ITileNotificationContent : INotificationContent
    {
    }

    /// <summary>
    /// The content of a square tile notification.
    /// </summary>
    public interface ISquareTileNotificationContent : ITileNotificationContent
    {
    }

    /// <summary>
    /// The content of a wide tile notification.
    /// </summary>
    public interface IWideTileNotificationContent : ITileNotificationContent
    {
    }

    public interface ITileSquareBlock : ISquareTileNotificationContent
    {
    }

    public interface ITileSquareImage : ISquareTileNotificationContent
    {
    }

    public interface ITileSquarePeekImageAndText01 : ISquareTileNotificationContent
    {
    }

    public interface ITileSquarePeekImageAndText02 : ISquareTileNotificationContent
    {
    }

    public interface ITileSquarePeekImageAndText03 : ISquareTileNotificationContent
    {
    }

    public interface ITileSquarePeekImageAndText04 : ISquareTileNotificationContent
    {
    }

    public interface ITileSquareText01 : ISquareTileNotificationContent
    {
    }

    public interface ITileSquareText02 : ISquareTileNotificationContent
    {
    }

    public interface ITileSquareText03 : ISquareTileNotificationContent
    {
    }

    public interface ITileSquareText04 : ISquareTileNotificationContent
    {
    }

    public interface ITileWideBlockAndText01 : IWideTileNotificationContent
    {
    }

    public interface ITileWideBlockAndText02 : IWideTileNotificationContent
    {
    }

    public interface ITileWideImage : IWideTileNotificationContent
    {
    }

    public interface ITileWideImageAndText01 : IWideTileNotificationContent
    {
    }

    public interface ITileWideImageAndText02 : IWideTileNotificationContent
    {
    }

    public interface ITileWideImageCollection : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImage01 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImage02 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImage03 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImage04 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImage05 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImage06 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImageAndText01 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImageAndText02 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImageCollection01 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImageCollection02 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImageCollection03 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImageCollection04 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImageCollection05 : IWideTileNotificationContent
    {
    }

    public interface ITileWidePeekImageCollection06 : IWideTileNotificationContent
    {
    }

    public interface ITileWideSmallImageAndText01 : IWideTileNotificationContent
    {
    }

    public interface ITileWideSmallImageAndText02 : IWideTileNotificationContent
    {
    }

    public interface ITileWideSmallImageAndText03 : IWideTileNotificationContent
    {
    }

    public interface ITileWideSmallImageAndText04 : IWideTileNotificationContent
    {
    }

    public interface ITileWideText01 : IWideTileNotificationContent
    {
    }

    public interface ITileWideText02 : IWideTileNotificationContent
    {
    }

    public interface ITileWideText03 : IWideTileNotificationContent
    {
    }

    public interface ITileWideText04 : IWideTileNotificationContent
    {
    }

    public interface ITileWideText05 : IWideTileNotificationContent
    {
    }

    public interface ITileWideText06 : IWideTileNotificationContent
    {
    }

    public interface ITileWideText07 : IWideTileNotificationContent
    {
    }

    public interface ITileWideText08 : IWideTileNotificationContent
    {
    }

    public interface ITileWideText09 : IWideTileNotificationContent
    {
    }

    public interface ITileWideText10 : IWideTileNotificationContent
    {
    }

    public interface ITileWideText11 : IWideTileNotificationContent
    {
    }
}
