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
}
