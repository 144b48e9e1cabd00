/*
 * Drives the application's live tile and badge through the platform's tile and badge update
 * managers. Every method asks for a fresh application-level updater when it is called, so no
 * updater is cached and the methods can be called in any order. CreateTile maps a template enum
 * value to an empty content object from TileContentFactory. The caller fills that object, builds a
 * TileNotification from it and passes it to UpdateTileWithNotification. The only state kept is the
 * badge count, which UpdateBadgeCount and ClearBadge write each time they change the badge.
 */
using System;
using Windows.UI.Notifications;
using Common.Utilities.NotificationsExtensions;
using Common.Utilities.NotificationsExtensions.BadgeContent;
using Common.Utilities.NotificationsExtensions.TileContent;
using Common.Utilities.Logging;
namespace Common.Services
{
    public class NotificationTemplateWrapper : INotificationTemplateWrapper
    {
        /// <summary>
        /// Last number sent to the badge. It is set to the positive count on an update, reset to 0
        /// when the badge is cleared, and left as it is when a negative count is ignored.
        /// </summary>
        private int _badgeCount;

        public NotificationTemplateWrapper()
        {
        }

        /// <summary>
        /// Removes every notification from the application's tile, including any held in the
        /// notification queue, so the tile falls back to its default content.
        /// </summary>
        public void ClearLiveTile()
        {
            TileUpdateManager.CreateTileUpdaterForApplication().Clear();
        }

        /// <summary>
        /// Performs the same tile clear as ClearLiveTile and leaves the badge alone; ClearBadge
        /// handles the badge.
        /// </summary>
        public void Clear()
        {
            TileUpdateManager.CreateTileUpdaterForApplication().Clear();
        }

        public void UpdateTileWithNotification(TileNotification notification)
        {
            try
            {
                TileUpdateManager.CreateTileUpdaterForApplication().Update(notification);
            }
            catch (Exception ex)
            {
                // Exceptions from the updater are logged and swallowed, so the caller gets no sign
                // that the tile did not change.
                Logger.Log(LogSeverity.Exception, "Exception while updating tile", ex);
            }
        }

        /// <summary>
        /// Returns a new, empty template object for the requested tile layout, cast to the content
        /// type the caller names. T must be a type that the factory's object for that template
        /// implements.
        /// </summary>
        public T CreateTile<T>(TileTemplateType templateType) where T : INotificationContent
        {
            // Starts as null, so a template value that has no case below reaches the cast
            // unchanged; with a reference-type T the method then returns null instead of throwing.
            INotificationContent tileContent = null;

            // Each case calls the factory method of the same name. Any value without a case here
            // leaves the content null.
            switch (templateType)
            {
                case TileTemplateType.TileSquareBlock:
                    tileContent = TileContentFactory.CreateTileSquareBlock();
                    break;
                case TileTemplateType.TileSquareImage:
                    tileContent = TileContentFactory.CreateTileSquareImage();
                    break;
                case TileTemplateType.TileSquarePeekImageAndText01:
                    tileContent = TileContentFactory.CreateTileSquarePeekImageAndText01();
                    break;
                case TileTemplateType.TileSquarePeekImageAndText02:
                    tileContent = TileContentFactory.CreateTileSquarePeekImageAndText02();
                    break;
                case TileTemplateType.TileSquarePeekImageAndText03:
                    tileContent = TileContentFactory.CreateTileSquarePeekImageAndText03();
                    break;
                case TileTemplateType.TileSquarePeekImageAndText04:
                    tileContent = TileContentFactory.CreateTileSquarePeekImageAndText04();
                    break;
                case TileTemplateType.TileSquareText01:
                    tileContent = TileContentFactory.CreateTileSquareText01();
                    break;
                case TileTemplateType.TileSquareText02:
                    tileContent = TileContentFactory.CreateTileSquareText02();
                    break;
                case TileTemplateType.TileSquareText03:
                    tileContent = TileContentFactory.CreateTileSquareText03();
                    break;
                case TileTemplateType.TileSquareText04:
                    tileContent = TileContentFactory.CreateTileSquareText04();
                    break;
                case TileTemplateType.TileWideBlockAndText01:
                    tileContent = TileContentFactory.CreateTileWideBlockAndText01();
                    break;
                case TileTemplateType.TileWideBlockAndText02:
                    tileContent = TileContentFactory.CreateTileWideBlockAndText02();
                    break;
                case TileTemplateType.TileWideImage:
                    tileContent = TileContentFactory.CreateTileWideImage();
                    break;
                case TileTemplateType.TileWideImageAndText01:
                    tileContent = TileContentFactory.CreateTileWideImageAndText01();
                    break;
                case TileTemplateType.TileWideImageAndText02:
                    tileContent = TileContentFactory.CreateTileWideImageAndText02();
                    break;
                case TileTemplateType.TileWideImageCollection:
                    tileContent = TileContentFactory.CreateTileWideImageCollection();
                    break;
                case TileTemplateType.TileWidePeekImage01:
                    tileContent = TileContentFactory.CreateTileWidePeekImage01();
                    break;
                case TileTemplateType.TileWidePeekImage02:
                    tileContent = TileContentFactory.CreateTileWidePeekImage02();
                    break;
                case TileTemplateType.TileWidePeekImage03:
                    tileContent = TileContentFactory.CreateTileWidePeekImage03();
                    break;
                case TileTemplateType.TileWidePeekImage04:
                    tileContent = TileContentFactory.CreateTileWidePeekImage04();
                    break;
                case TileTemplateType.TileWidePeekImage05:
                    tileContent = TileContentFactory.CreateTileWidePeekImage05();
                    break;
                case TileTemplateType.TileWidePeekImage06:
                    tileContent = TileContentFactory.CreateTileWidePeekImage06();
                    break;
                case TileTemplateType.TileWidePeekImageAndText01:
                    tileContent = TileContentFactory.CreateTileWidePeekImageAndText01();
                    break;
                case TileTemplateType.TileWidePeekImageAndText02:
                    tileContent = TileContentFactory.CreateTileWidePeekImageAndText02();
                    break;
                case TileTemplateType.TileWidePeekImageCollection01:
                    tileContent = TileContentFactory.CreateTileWidePeekImageCollection01();
                    break;
                case TileTemplateType.TileWidePeekImageCollection02:
                    tileContent = TileContentFactory.CreateTileWidePeekImageCollection02();
                    break;
                case TileTemplateType.TileWidePeekImageCollection03:
                    tileContent = TileContentFactory.CreateTileWidePeekImageCollection03();
                    break;
                case TileTemplateType.TileWidePeekImageCollection04:
                    tileContent = TileContentFactory.CreateTileWidePeekImageCollection04();
                    break;
                case TileTemplateType.TileWidePeekImageCollection05:
                    tileContent = TileContentFactory.CreateTileWidePeekImageCollection05();
                    break;
                case TileTemplateType.TileWidePeekImageCollection06:
                    tileContent = TileContentFactory.CreateTileWidePeekImageCollection06();
                    break;
                case TileTemplateType.TileWideSmallImageAndText01:
                    tileContent = TileContentFactory.CreateTileWideSmallImageAndText01();
                    break;
                case TileTemplateType.TileWideSmallImageAndText02:
                    tileContent = TileContentFactory.CreateTileWideSmallImageAndText02();
                    break;
                case TileTemplateType.TileWideSmallImageAndText03:
                    tileContent = TileContentFactory.CreateTileWideSmallImageAndText03();
                    break;
                case TileTemplateType.TileWideSmallImageAndText04:
                    tileContent = TileContentFactory.CreateTileWideSmallImageAndText04();
                    break;
                case TileTemplateType.TileWideText01:
                    tileContent = TileContentFactory.CreateTileWideText01();
                    break;
                case TileTemplateType.TileWideText02:
                    tileContent = TileContentFactory.CreateTileWideText02();
                    break;
                case TileTemplateType.TileWideText03:
                    tileContent = TileContentFactory.CreateTileWideText03();
                    break;
                case TileTemplateType.TileWideText04:
                    tileContent = TileContentFactory.CreateTileWideText04();
                    break;
                case TileTemplateType.TileWideText05:
                    tileContent = TileContentFactory.CreateTileWideText05();
                    break;
                case TileTemplateType.TileWideText06:
                    tileContent = TileContentFactory.CreateTileWideText06();
                    break;
                case TileTemplateType.TileWideText07:
                    tileContent = TileContentFactory.CreateTileWideText07();
                    break;
                case TileTemplateType.TileWideText08:
                    tileContent = TileContentFactory.CreateTileWideText08();
                    break;
                case TileTemplateType.TileWideText09:
                    tileContent = TileContentFactory.CreateTileWideText09();
                    break;
                case TileTemplateType.TileWideText10:
                    tileContent = TileContentFactory.CreateTileWideText10();
                    break;
                case TileTemplateType.TileWideText11:
                    tileContent = TileContentFactory.CreateTileWideText11();
                    break;
            }

            // The compiler does not check this cast. Content that does not implement T throws
            // InvalidCastException here, and null content with a value-type T throws
            // NullReferenceException.
            return (T)tileContent;
        }

        /// <summary>
        /// Turns the tile's notification queue on or off. While it is on, later updates join the
        /// queue and rotate on the tile instead of replacing the shown content, so call this before
        /// the updates it should affect.
        /// </summary>
        public void EnableNotificationQueue(bool enable)
        {
            TileUpdateManager.CreateTileUpdaterForApplication().EnableNotificationQueue(enable);
        }

        /// <summary>
        /// Puts numMessages on the badge and acts on its sign: a positive value shows the number,
        /// zero clears the badge, and a negative value changes nothing.
        /// </summary>
        public void UpdateBadgeCount(int numMessages)
        {
            // For example, 5 builds a numeric badge of 5 and stores 5 in _badgeCount. An input of
            // 0 goes to ClearBadge, and -2 matches neither branch, so both the badge and
            // _badgeCount stay as they were.
            if (numMessages > 0)
            {
                // The uint cast cannot wrap here because this branch only runs for values above
                // zero.
                var badgeContent = new BadgeNumericNotificationContent((uint)numMessages);
                BadgeUpdateManager.CreateBadgeUpdaterForApplication().Update(badgeContent.CreateNotification());
                // Set only after the badge call returns, so an exception from the badge updater
                // leaves the stored count unchanged.
                this._badgeCount = numMessages;
            }
            else if (numMessages == 0)
            {
                this.ClearBadge();
            }
        }

        /// <summary>
        /// Removes the badge from the application tile and resets the stored count to match it.
        /// </summary>
        public void ClearBadge()
        {
            BadgeUpdateManager.CreateBadgeUpdaterForApplication().Clear();
            this._badgeCount = 0;
        }
    }
}
