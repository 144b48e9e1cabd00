/*
 * Declares the operations on the app's tile and badge: clearing the tile, the badge or both,
 * creating tile content for a template type, queueing tile notifications and setting a badge
 * count.
 */
using Common.Utilities.NotificationsExtensions;
using Windows.UI.Notifications;

namespace Common.Services
{
    /// <summary>
    /// Tile and badge updates of the application.
    /// </summary>
    public interface INotificationTemplateWrapper
    {
        void Clear();
        void ClearLiveTile();
        void ClearBadge();
        T CreateTile<T>(TileTemplateType templateType) where T : INotificationContent;
        void EnableNotificationQueue(bool enable);
        void UpdateBadgeCount(int numMessages);
        void UpdateTileWithNotification(TileNotification notification);
    }
}
