/*
 * These tests drive tiles and badges through the app's real notification updaters. LiveTileManager
 * turns EvritraMessages into tile notifications and badge counts, and NotificationTemplateWrapper
 * builds template content and sends, clears and queues the application tile. SecondaryTileManager
 * pins and removes section tiles, and BackgroundTaskRegistrar enrolls background tasks. Expected
 * XML is normalized by parsing it into an XmlDocument, so comparisons ignore formatting
 * differences in the GetContent strings. Updaters come from application-wide managers, so a test
 * first puts the tile or badge into a known state. Pinned tiles and task registrations use
 * GUID-suffixed names so that leftovers cannot match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Model;
using Common.Model.Messaging;
using Common.Services;
using Common.Services.ServiceLocator;
using Common.Utilities.NotificationsExtensions.BadgeContent;
using Common.Utilities.NotificationsExtensions.TileContent;
using Common.Utilities.Wrappers.Metro;
using Example;
using Windows.ApplicationModel.Background;
using Windows.Data.Xml.Dom;
using Windows.UI;
using Windows.UI.Notifications;
using Windows.UI.StartScreen;
using Xunit;

namespace Common.Tests
{
    public class TileTests
    {
        private static TileUpdater Tile
        {
            // Each access creates a new updater, but all updaters are for the application tile, so
            // reads see what any other updater sent.
            get { return TileUpdateManager.CreateTileUpdaterForApplication(); }
        }

        private static BadgeNotification Badge
        {
            get { return BadgeUpdateManager.CreateBadgeUpdaterForApplication().Badge; }
        }

        private static EvritraMessage Message(string tileXml, MessageType category = MessageType.CriticalAlert)
        {
            // A null tileXml leaves the Tile field null, one of the cases Update must skip. The
            // category defaults to CriticalAlert so the message is not an advertisement.
            return new EvritraMessage
            {
                MessageCategory = category,
                MessageContent = new MessageContent { Tile = tileXml == null ? null : new CDataField(tileXml) }
            };
        }

        private static string Xml(string tileXml)
        {
            // Round-trips the text through a parsed document, giving the same serialization the
            // tile updater reports.
            XmlDocument document = new XmlDocument();
            document.LoadXml(tileXml);
            return document.GetXml();
        }

        private static TileNotification StaleNotification()
        {
            // A square block tile, whose content differs from every message the tests send, so a
            // leftover is easy to tell apart.
            return new TileNotification(TileContentFactory.CreateTileSquareBlock().GetXml());
        }

        [Fact]
        public void UpdateReplacesTheLiveTileWithOneNotificationPerMessage()
        {
            TestHost.Start();
            // A stale notification and a disabled queue are set up first, so the assertions show
            // Update replacing old content and turning the queue on.
            Tile.Update(StaleNotification());
            Tile.EnableNotificationQueue(false);
            string first = TileContentFactory.CreateTileWideText01().GetContent();
            string second = TileContentFactory.CreateTileSquareText02().GetContent();

            new LiveTileManager(new NotificationTemplateWrapper()).Update(new[] { Message(first), Message(second) });

            // One notification per message, in message order, and the stale one is gone.
            Assert.Equal(new[] { Xml(first), Xml(second) }, Tile.Notifications.Select(n => n.Content.GetXml()));
            Assert.True(Tile.IsNotificationQueueEnabled);
        }

        [Fact]
        public void UpdateSkipsAdsEmptyMessagesAndBadXmlAndIgnoresANullList()
        {
            TestHost.Start();
            LiveTileManager manager = new LiveTileManager(new NotificationTemplateWrapper());
            string good = TileContentFactory.CreateTileWideText03().GetContent();
            string ad = TileContentFactory.CreateTileWideImage().GetContent();

            // Only the last entry is usable. The list holds a null message, an advertisement, a
            // message without content, a null tile and unclosed XML, and none of these yields a
            // notification.
            manager.Update(new[]
            {
                null,
                Message(ad, MessageType.InAppAdvertisement),
                new EvritraMessage(),
                Message(null),
                Message("<tile><visual>"),
                Message(good),
            });
            Assert.Equal(new[] { Xml(good) }, Tile.Notifications.Select(n => n.Content.GetXml()));

            // A null list leaves the tile untouched, so the single notification from the previous
            // update remains.
            manager.Update(null);
            Assert.Single(Tile.Notifications);
        }

        [Fact]
        public void UpdateBadgeShowsPositiveCountsAndZeroOrClearBadgeRemovesIt()
        {
            TestHost.Start();
            BadgeUpdateManager.CreateBadgeUpdaterForApplication().Clear();
            LiveTileManager manager = new LiveTileManager(new NotificationTemplateWrapper());
            string three = new BadgeNumericNotificationContent(3).GetContent();

            manager.UpdateBadge(3);
            Assert.Equal(Xml(three), Badge.Content.GetXml());
            // A negative count leaves the current badge of 3 in place.
            manager.UpdateBadge(-1);
            Assert.Equal(Xml(three), Badge.Content.GetXml());
            // A count of zero removes the badge rather than showing 0.
            manager.UpdateBadge(0);
            Assert.Null(Badge);

            manager.UpdateBadge(3);
            manager.ClearBadge();
            Assert.Null(Badge);
        }

        [Fact]
        public void CreateTileGivesContentOfEveryRequestedTemplate()
        {
            // No TestHost.Start is called, because this builds content only and sends nothing to a
            // tile.
            NotificationTemplateWrapper wrapper = new NotificationTemplateWrapper();
            foreach (TileTemplateType template in Enum.GetValues<TileTemplateType>())
            {
                // The caller asks for square or wide content, as the template is.
                ITileNotificationContent content = template.ToString().StartsWith("TileSquare")
                    ? wrapper.CreateTile<ISquareTileNotificationContent>(template) : wrapper.CreateTile<IWideTileNotificationContent>(template);
                // The binding element's template attribute carries the template's enum name, which
                // links the content back to its request.
                XmlElement binding = (XmlElement)content.GetXml().GetElementsByTagName("binding")[0];
                Assert.Equal(template.ToString(), binding.GetAttribute("template"));
            }
            // Requesting square content for a wide template throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => wrapper.CreateTile<ISquareTileNotificationContent>(TileTemplateType.TileWideText01));
        }

        [Fact]
        public void TemplateWrapperSendsClearsAndQueuesTheApplicationsTile()
        {
            TestHost.Start();
            NotificationTemplateWrapper wrapper = new NotificationTemplateWrapper();
            TileNotification notification = StaleNotification();

            wrapper.UpdateTileWithNotification(notification);
            wrapper.EnableNotificationQueue(true);
            // The updater hands back the same notification instance that was sent.
            Assert.Same(notification, Tile.Notifications.Last());
            Assert.True(Tile.IsNotificationQueueEnabled);

            wrapper.EnableNotificationQueue(false);
            // Clear empties the tile's notifications, and the queue stays off.
            wrapper.Clear();
            Assert.False(Tile.IsNotificationQueueEnabled);
            Assert.Empty(Tile.Notifications);

            wrapper.UpdateTileWithNotification(notification);
            // ClearLiveTile also empties the tile after a fresh send.
            wrapper.ClearLiveTile();
            Assert.Empty(Tile.Notifications);
        }

        [Fact]
        public async Task CreateSecondaryTilePinsTheSectionOnceUntilRemoved()
        {
            TestHost.Start();
            // Resolved from the service locator that TestHost.Start has set up.
            ISecondaryTileManager tiles = ServiceManager.GetInstance().Resolve<ISecondaryTileManager>();
            ExampleSection section = new ExampleSection("Pin" + Guid.NewGuid().ToString("N"), "Pinned", true, null, null);

            Assert.False(await tiles.DoesTileExist(section));
            Assert.True(await tiles.CreateSecondaryTile(section));
            Assert.True(await tiles.DoesTileExist(section));
            // A second create for a pinned section returns false instead of pinning again.
            Assert.False(await tiles.CreateSecondaryTile(section));

            Assert.True(await tiles.RemoveSecondaryTile(section));
            Assert.False(await tiles.DoesTileExist(section));
            // Removing a tile that no longer exists returns false.
            Assert.False(await tiles.RemoveSecondaryTile(section));
        }

        [Fact]
        public async Task CreateSecondaryTileTakesOptionalLogosAndRefusesIncompleteSections()
        {
            TestHost.Start();
            SecondaryTileManager tiles = new SecondaryTileManager();
            Uri logo = new Uri("ms-appx:///Assets/Logo.png");
            ExampleSection section = new ExampleSection("Logos" + Guid.NewGuid().ToString("N"), "Logos", true, null, null)
            {
                SecondaryTileImage = logo, SecondaryTileWideImage = new Uri("ms-appx:///Assets/Wide.png"), SecondaryTileSmallImage = new Uri("ms-appx:///Assets/Small.png")
            };

            Assert.True(await tiles.CreateSecondaryTile(section));
            SecondaryTile tile = (await SecondaryTile.FindAllForPackageAsync()).Single(t => t.TileId == section.ID);
            // The optional wide and small logos are passed through to the pinned tile.
            Assert.Equal(section.SecondaryTileWideImage, tile.WideLogo);
            Assert.Equal(section.SecondaryTileSmallImage, tile.SmallLogo);

            await Assert.ThrowsAsync<ArgumentNullException>(() => tiles.CreateSecondaryTile(null));
            await Assert.ThrowsAsync<ArgumentNullException>(() => tiles.DoesTileExist(null));
            await Assert.ThrowsAsync<ArgumentNullException>(() => tiles.RemoveSecondaryTile(null));
            string id = "Missing" + Guid.NewGuid().ToString("N");
            // An empty id, a null title or a missing logo each end in NullReferenceException.
            foreach (ExampleSection incomplete in new[]
            {
                new ExampleSection("", "No id", true, null, null) { SecondaryTileImage = logo },
                new ExampleSection(id, null, true, null, null) { SecondaryTileImage = logo },
                new ExampleSection(id, "No logo", true, null, null) { SecondaryTileImage = null },
            })
            {
                await Assert.ThrowsAsync<NullReferenceException>(() => tiles.CreateSecondaryTile(incomplete));
            }
            // None of the incomplete sections leaves a tile pinned.
            Assert.DoesNotContain(await SecondaryTile.FindAllForPackageAsync(), t => t.TileId == id || t.TileId == "");
        }

        private static List<BackgroundTaskRegistration> Registered(string name)
        {
            // Filters every registered background task by name, since task ids are not known in
            // advance.
            return BackgroundTaskRegistration.AllTasks.Values.Cast<BackgroundTaskRegistration>().Where(t => t.Name == name).ToList();
        }

        [Fact]
        public void EnrollRegistersABackgroundTaskOncePerName()
        {
            string name = "Task" + Guid.NewGuid().ToString("N");
            SystemTrigger trigger = new SystemTrigger(SystemTriggerType.InternetAvailable, false);
            SystemCondition condition = new SystemCondition(SystemConditionType.InternetAvailable);

            BackgroundTaskRegistrar.Enroll("Tasks.First", name, trigger, condition);
            // The second enroll reuses the name with another entry point and trigger and is
            // ignored, so exactly one registration exists.
            BackgroundTaskRegistrar.Enroll("Tasks.Second", name, new SystemTrigger(SystemTriggerType.TimeZoneChange, true), null);

            Assert.Single(Registered(name));
        }

        [Fact]
        public void EnrollRegistersNothingWithoutEntryPointNameOrTrigger()
        {
            string name = "Task" + Guid.NewGuid().ToString("N");
            SystemTrigger trigger = new SystemTrigger(SystemTriggerType.InternetAvailable, false);
            int before = BackgroundTaskRegistration.AllTasks.Count;

            // A missing or whitespace entry point, an empty or null name, or a null trigger each
            // register nothing.
            BackgroundTaskRegistrar.Enroll(null, name, trigger, null);
            BackgroundTaskRegistrar.Enroll(" ", name, trigger, null);
            BackgroundTaskRegistrar.Enroll("Tasks.Entry", "", trigger, null);
            BackgroundTaskRegistrar.Enroll("Tasks.Entry", null, trigger, null);
            BackgroundTaskRegistrar.Enroll("Tasks.Entry", name, null, null);
            Assert.Equal(before, BackgroundTaskRegistration.AllTasks.Count);

            // The condition is optional.
            BackgroundTaskRegistrar.Enroll("Tasks.Entry", name, trigger, null);
            Assert.Single(Registered(name));
        }
    }
}
