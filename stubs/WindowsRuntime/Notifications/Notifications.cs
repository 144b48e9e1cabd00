// Stand-in for the Windows Runtime: Windows.UI.Notifications (tile and badge updaters that keep what they were sent).
using System.Collections.Generic;
using Windows.Data.Xml.Dom;

namespace Windows.UI.Notifications
{
    /// <summary>The Windows 8 tile templates the library names.</summary>
    public enum TileTemplateType
    {
        /// <summary>
        /// The numbers follow this order alone, so when cast to or from int they need not match the
        /// values Windows gives these templates.
        /// </summary>
        TileSquareBlock,
        TileSquareImage,
        TileSquarePeekImageAndText01,
        TileSquarePeekImageAndText02,
        TileSquarePeekImageAndText03,
        TileSquarePeekImageAndText04,
        TileSquareText01,
        TileSquareText02,
        TileSquareText03,
        TileSquareText04,
        TileWideBlockAndText01,
        TileWideBlockAndText02,
        TileWideImage,
        TileWideImageAndText01,
        TileWideImageAndText02,
        TileWideImageCollection,
        TileWidePeekImage01,
        TileWidePeekImage02,
        TileWidePeekImage03,
        TileWidePeekImage04,
        TileWidePeekImage05,
        TileWidePeekImage06,
        TileWidePeekImageAndText01,
        TileWidePeekImageAndText02,
        TileWidePeekImageCollection01,
        TileWidePeekImageCollection02,
        TileWidePeekImageCollection03,
        TileWidePeekImageCollection04,
        TileWidePeekImageCollection05,
        TileWidePeekImageCollection06,
        TileWideSmallImageAndText01,
        TileWideSmallImageAndText02,
        TileWideSmallImageAndText03,
        TileWideSmallImageAndText04,
        TileWideText01,
        TileWideText02,
        TileWideText03,
        TileWideText04,
        TileWideText05,
        TileWideText06,
        TileWideText07,
        TileWideText08,
        TileWideText09,
        TileWideText10,
        TileWideText11
    }

    public sealed class TileNotification
    {
        public TileNotification(XmlDocument content)
        {
            Content = content;
        }

        public XmlDocument Content { get; private set; }
    }

    public sealed class BadgeNotification
    {
        public BadgeNotification(XmlDocument content)
        {
            Content = content;
        }

        public XmlDocument Content { get; private set; }
    }

    public static class TileUpdateManager
    {
        public static TileUpdater CreateTileUpdaterForApplication()
        {
            return new TileUpdater();
        }
    }

    public static class BadgeUpdateManager
    {
        public static BadgeUpdater CreateBadgeUpdaterForApplication()
        {
            return new BadgeUpdater();
        }
    }

    /// <summary>Every updater shares the application's one tile.</summary>
    public sealed class TileUpdater
    {
        private static readonly List<TileNotification> s_notifications = new List<TileNotification>();
        private static bool s_queueEnabled;

        internal TileUpdater()
        {
        }

        /// <summary>Host state: the notifications sent since the last Clear, in order.</summary>
        public IReadOnlyList<TileNotification> Notifications
        {
            get
            {
                lock (s_notifications)
                {
                    return s_notifications.ToArray();
                }
            }
        }

        /// <summary>Host state: the last EnableNotificationQueue value.</summary>
        public bool IsNotificationQueueEnabled
        {
            get { return s_queueEnabled; }
        }

        /// <summary>
        /// Each notification is kept whatever the queue setting, with no limit. Windows shows only
        /// the latest one without the queue and cycles at most five with it.
        /// </summary>
        public void Update(TileNotification notification)
        {
            lock (s_notifications)
            {
                s_notifications.Add(notification);
            }
        }

        public void Clear()
        {
            lock (s_notifications)
            {
                s_notifications.Clear();
            }
        }

        /// <summary>
        /// Only the flag is stored; it changes nothing in what Update keeps.
        /// </summary>
        public void EnableNotificationQueue(bool enable)
        {
            s_queueEnabled = enable;
        }
    }

    /// <summary>Every updater shares the application's one badge.</summary>
    public sealed class BadgeUpdater
    {
        private static BadgeNotification s_badge;

        internal BadgeUpdater()
        {
        }

        /// <summary>Host state: the last badge sent; null after Clear.</summary>
        public BadgeNotification Badge
        {
            get { return s_badge; }
        }

        public void Update(BadgeNotification notification)
        {
            s_badge = notification;
        }

        public void Clear()
        {
            s_badge = null;
        }
    }
}
