/*
 * Tests the messaging services: WebSubscriptionAgent fetching the subscription from LocalWebServer
 * with its settings cache and custom.data fallbacks, MessageRequestAgent and
 * TemporaryMessageRequestAgent, MessageManager and its two repositories, MessageStateManager, and
 * the rules of MachineEligibilityFilter and MessageActionResolver. The builders Message, Channel
 * and Subscription are internal so MessageFormatTests can use them too. Web tests start with
 * StartWithWebServiceAsync, which empties the subscription agent's static fields and saves machine
 * information whose web service is the local server's /subs/ path. LowLevelSettingsAgent reads and
 * writes settings containers directly, to seed the subscription cache and to inspect what the
 * repositories stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Common.EventCommunication;
using Common.Model;
using Common.Model.Messaging;
using Common.Services;
using Common.Services.Messaging;
using Common.Services.Settings;
using Common.Services.ServiceLocator;
using Common.Services.SystemInformation;
using Common.Utilities;
using Common.Utilities.Wrappers.Network;
using Common.Utilities.Wrappers.Storage;
using Example;
using GalaSoft.MvvmLight.Messaging;
using Windows.Storage;
using Xunit;
using Brand = Common.Model.MachineInformation.BrandType;

namespace Common.Tests
{
    public class MessagingTests
    {
        /// <summary>
        /// With the web service at BaseAddress + "/subs/" and ApplicationName "Example", this is
        /// the path the subscription agent requests, as the request log check shows.
        /// </summary>
        private const string SubscriptionPath = "/subs/example_subscription.xml";
        /// <summary>
        /// Settings container under which the settings repository keeps one sub-container per
        /// message, named by its id, for example "ApplicableMessageRepository/" followed by the
        /// Guid.
        /// </summary>
        private const string Repository = "ApplicableMessageRepository";
        /// <summary>
        /// The one id TemporaryMessageRequestAgent answers; any other id gives null.
        /// </summary>
        private static readonly Guid NoticeId = new Guid("{A8F14FE9-F21D-4BCD-A724-37DB0E28BDDA}");
        /// <summary>
        /// Direct access to settings containers, independent of the agents under test.
        /// </summary>
        private readonly LowLevelSettingsAgent _settings = new LowLevelSettingsAgent();

        /// <summary>
        /// Valid from today for expiresInDays days; a negative count, as in Message(-1), gives a
        /// message that has already expired.
        /// </summary>
        internal static EvritraMessage Message(int expiresInDays = 30, string tile = "<tile/>", string toast = "<toast/>")
        {
            return new EvritraMessage
            {
                DateCreated = new MessageDateStamp(DateTime.Today),
                DateExpired = new MessageDateStamp(DateTime.Today.AddDays(expiresInDays)),
                MessageFilter = new MessageFilter { Target = "Target" },
                MessageActionList = new MessageActionListType(),
                MessageContent = new MessageContent { Tile = new CDataField(tile), Toast = new CDataField(toast) },
            };
        }

        /// <summary>
        /// By default a channel has Brand.None and no country, which the eligibility tests show
        /// matches any machine.
        /// </summary>
        internal static SubscriptionChannel Channel(string name, Brand brand = Brand.None, string country = null, string url = "http://127.0.0.1/")
        {
            return new SubscriptionChannel { Id = Guid.NewGuid(), FriendlyName = name, Brand = brand, Country = country, BaseUrl = url };
        }

        internal static EvritraMetroSubscriptionType Subscription(params SubscriptionChannel[] channels)
        {
            // The section list is created empty so tests can add hide sections to it.
            EvritraMetroSubscriptionType subscription = new EvritraMetroSubscriptionType { ChannelList = new ChannelListType(), SectionList = new SectionListType() };
            subscription.ChannelList.AddRange(channels);
            return subscription;
        }

        private static string[] Templates(CDataField content)
        {
            // Lists the template attribute of each binding left in the content, showing which
            // language bindings the filter kept.
            return XDocument.Parse(content.InnerContent).Descendants("binding").Select(b => (string)b.Attribute("template")).ToArray();
        }

        /// <summary>
        /// WebSubscriptionAgent keeps the subscription in static fields for the life of the process;
        /// each test starts them empty, as a new run of the app does.
        /// </summary>
        private static void ForgetSubscription()
        {
            // Every static non-public field of WebSubscriptionAgent is set to null, so the next
            // agent reads the cache, web or custom.data again.
            foreach (FieldInfo field in typeof(WebSubscriptionAgent).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                field.SetValue(null, null);
            }
        }

        /// <summary>A clean host whose machine (Think, US) names the server's /subs/ as its web service.</summary>
        private static async Task<LocalWebServer> StartWithWebServiceAsync()
        {
            TestHost.Start();
            // Cleared before the machine information is saved, so no subscription from a previous
            // test is reused.
            ForgetSubscription();
            LocalWebServer server = new LocalWebServer();
            // The machine is brand Think in country "us", which the channel and hide section
            // checks below rely on.
            await new MachineInformationFileAgent().SaveMachineInformationAsync(
                new MachineInformation { Brand = Brand.Think, CountryCode = "us", Webservice = server.BaseAddress + "/subs/" });
            return server;
        }

        private static WebSubscriptionAgent NewSubscriptionAgent()
        {
            return new WebSubscriptionAgent(new WebRequestAgent(), new MachineInformationFileAgent()) { ApplicationName = "Example" };
        }

        private static async Task<string[]> ChannelNamesAsync()
        {
            IEnumerable<SubscriptionChannel> channels = await NewSubscriptionAgent().GetChannelsAsync();
            // A null channel list is passed through as null.
            return channels == null ? null : channels.Select(c => c.FriendlyName).ToArray();
        }

        private void Cache(EvritraMetroSubscriptionType subscription, int daysOld)
        {
            // The cached subscription is the serialized XML; the date is today minus daysOld,
            // written in the invariant culture.
            _settings.SetContainerValue("MessageSubscriptions", "CachedFileContents", SimpleSerializer.Serialize(subscription));
            _settings.SetContainerValue("MessageSubscriptions", "CacheCreationDate", DateTime.Now.Date.AddDays(-daysOld).ToString(CultureInfo.InvariantCulture));
        }

        [Fact]
        public async Task SubscriptionFromTheWebServiceGivesEligibleChannelsOnDemandAndHideSections()
        {
            using (LocalWebServer server = await StartWithWebServiceAsync())
            {
                // Five channels for a Think machine in "us": News matches brand and country
                // despite "US" in upper case, Idea fails on brand, German fails on country, All
                // has no limits, and OnDemand is kept out of the channel list.
                EvritraMetroSubscriptionType subscription = Subscription(Channel("News", Brand.Think, "US"), Channel("Idea", Brand.Idea),
                    Channel("German", country: "de"), Channel("All"), Channel("OnDemand"));
                // A hide section limited to brand Think, which applies to this machine.
                subscription.SectionList.Add(new HideSectionType { SectionId = "Support", Brand = Brand.Think });
                string served = SimpleSerializer.Serialize(subscription);
                server.Answer(SubscriptionPath, served);
                WebSubscriptionAgent agent = NewSubscriptionAgent();

                Assert.Equal(new[] { "News", "All" }, (await agent.GetChannelsAsync()).Select(c => c.FriendlyName));
                // The on-demand channel is the fifth in the list, index 4.
                Assert.Equal(subscription.ChannelList[4].Id, (await agent.GetOnDemandChannelAsync()).Id);
                Assert.Equal("Support", Assert.Single(await agent.GetHideSectionsAsync()).SectionId);
                // The served XML is cached verbatim, dated today.
                Assert.Equal(served, _settings.GetContainerValue("MessageSubscriptions", "CachedFileContents"));
                Assert.Equal(DateTime.Today, DateTime.Parse((string)_settings.GetContainerValue("MessageSubscriptions", "CacheCreationDate"), CultureInfo.InvariantCulture));
            }
        }

        [Fact]
        public async Task SubscriptionComesFromAFreshCacheElseTheWebElseCustomData()
        {
            // custom.data is looked for in the program folder, here AppContext.BaseDirectory.
            string metadata = Path.Combine(AppContext.BaseDirectory, "microsoft.system.package.metadata");
            string root = Path.Combine(AppContext.BaseDirectory, "custom.data");
            using (LocalWebServer server = await StartWithWebServiceAsync())
            {
                try
                {
                    server.Answer(SubscriptionPath, SimpleSerializer.Serialize(Subscription(Channel("Web"))));

                    // Seven days old is still fresh: no request.
                    Cache(Subscription(Channel("Cached")), 7);
                    // A seven-day-old cache is used and the server gets no request.
                    Assert.Equal(new[] { "Cached" }, await ChannelNamesAsync());
                    Assert.Empty(server.Requests);

                    // Without this the agent would keep the subscription it already read instead
                    // of reading the new cache.
                    ForgetSubscription();
                    Cache(Subscription(Channel("Cached")), 8);
                    // At eight days old the cache is stale, so the subscription comes from the
                    // web.
                    Assert.Equal(new[] { "Web" }, await ChannelNamesAsync());
                    // Requests holds "METHOD path body"; a GET has an empty body, which leaves the
                    // trailing space.
                    Assert.Equal(new[] { "GET " + SubscriptionPath + " " }, server.Requests);

                    // No web answer: custom.data in the program folder, the package metadata folder first.
                    server.Answer(SubscriptionPath, string.Empty, 404);
                    // A stale cache again, so with the web failing only custom.data can supply the
                    // channels.
                    Cache(Subscription(Channel("Cached")), 8);
                    File.WriteAllText(root, SimpleSerializer.Serialize(new CustomData { EvritraMetroSubscription = Subscription(Channel("Root")) }));
                    ForgetSubscription();
                    // Only the root copy exists, so it is used.
                    Assert.Equal(new[] { "Root" }, await ChannelNamesAsync());

                    Directory.CreateDirectory(metadata);
                    File.WriteAllText(Path.Combine(metadata, "custom.data"), SimpleSerializer.Serialize(new CustomData { EvritraMetroSubscription = Subscription(Channel("Metadata")) }));
                    Cache(Subscription(Channel("Cached")), 8);
                    ForgetSubscription();
                    // With both copies present, the metadata folder's copy is chosen.
                    Assert.Equal(new[] { "Metadata" }, await ChannelNamesAsync());

                    // The preloaded subscription was cached: it is read without custom.data.
                    File.Delete(root);
                    // Both custom.data copies are gone and the web still answers 404, so only the
                    // settings cache can give the channels.
                    Directory.Delete(metadata, true);
                    ForgetSubscription();
                    Assert.Equal(new[] { "Metadata" }, await ChannelNamesAsync());
                }
                finally
                {
                    // Removed even on failure, since other tests would read these files.
                    File.Delete(root);
                    if (Directory.Exists(metadata))
                    {
                        Directory.Delete(metadata, true);
                    }
                }
            }
        }

        [Fact]
        public async Task DownloadsAMessageFromTheOnDemandChannelInTheUsersLanguage()
        {
            CultureInfo language = CultureInfo.CurrentUICulture;
            using (LocalWebServer server = await StartWithWebServiceAsync())
            {
                try
                {
                    // The on-demand channel's address is the server's /msgs/ path, where messages
                    // are fetched from.
                    server.Answer(SubscriptionPath, SimpleSerializer.Serialize(Subscription(Channel("OnDemand", url: server.BaseAddress + "/msgs/"))));
                    EvritraMessage message = Message(tile: "<tile><visual><binding template='A' lang='en-US'/><binding template='B' lang='de-DE'/></visual></tile>",
                        toast: "<toast><visual><binding template='C' lang='fr-FR'/><binding template='D'/></visual></toast>");
                    // A message is fetched as its id followed by "_msg.xml" under the on-demand
                    // channel's address.
                    server.Answer("/msgs/" + message.Id + "_msg.xml", SimpleSerializer.Serialize(message));
                    // The empty id's file is truncated XML, which the last check shows gives null.
                    server.Answer("/msgs/" + Guid.Empty + "_msg.xml", "<EvritraMessage>");
                    // German UI language, so the German bindings are the ones to keep.
                    CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                    MessageRequestAgent agent = new MessageRequestAgent(new WebRequestAgent(), NewSubscriptionAgent());

                    EvritraMessage received = await agent.RequestMessageAsync(message.Id);

                    Assert.Equal(message.Id, received.Id);
                    // Of the tile's en-US and de-DE bindings only the German one is left.
                    Assert.Equal(new[] { "B" }, Templates(received.MessageContent.Tile));
                    // No binding in German: the one without lang.
                    Assert.Equal(new[] { "D" }, Templates(received.MessageContent.Toast));
                    // An id with no file on the server gets a 404 and the request gives null.
                    Assert.Null(await agent.RequestMessageAsync(Guid.NewGuid()));
                    Assert.Null(await agent.RequestMessageAsync(Guid.Empty));
                }
                finally
                {
                    CultureInfo.CurrentUICulture = language;
                }
            }
        }

        [Fact]
        public async Task TemporaryAgentServesTheRegistrationNoticeForAYear()
        {
            TemporaryMessageRequestAgent agent = new TemporaryMessageRequestAgent();

            EvritraMessage notice = await agent.RequestMessageAsync(NoticeId);

            Assert.Equal("Sections_Registration.Register", notice.MessageFilter.Target);
            // The notice expires one year from today and counts as valid.
            Assert.Equal(DateTime.Today.AddYears(1), notice.DateExpired.DateStamp.Date);
            Assert.True(notice.IsValid());
            Assert.Null(await agent.RequestMessageAsync(Guid.NewGuid()));
        }

        [Fact]
        public async Task MessageManagerAddsFindsAndRemovesMessagesAndNeedsBothDependencies()
        {
            TestHost.Start();
            // A manager over the settings repository and the agent that only knows the
            // registration notice.
            MessageManager manager = new MessageManager(new LocalSettingsMessageRepository(), new TemporaryMessageRequestAgent());

            // An unknown id is not found, so nothing is added and the result is null.
            Assert.Null(await manager.AddMessageAsync(Guid.NewGuid()));
            Assert.Equal(NoticeId, (await manager.AddMessageAsync(NoticeId)).Id);
            // A new manager finds the stored notice by its target, in any case.
            Assert.Equal(NoticeId, Assert.Single(await new MessageManager(new LocalSettingsMessageRepository(), new TemporaryMessageRequestAgent())
                .GetMessagesAsync("sections_registration.register")).Id);
            // A blank target matches no message.
            Assert.Empty(await manager.GetMessagesAsync(" "));
            Assert.Empty(await manager.GetMessagesAsync("Other.Target"));
            Assert.Equal(NoticeId, (await manager.GetMessageAsync(NoticeId)).Id);
            Assert.True(await manager.RemoveMessageAsync(NoticeId));
            Assert.Null(await manager.GetMessageAsync(NoticeId));
            Assert.False(await manager.RemoveMessageAsync(NoticeId));
            // Either dependency being null throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new MessageManager(null, new TemporaryMessageRequestAgent()));
            Assert.Throws<ArgumentNullException>(() => new MessageManager(new LocalSettingsMessageRepository(), null));
        }

        [Fact]
        public async Task LocalSettingsRepositoryAddsManyUpdatesAndDeletes()
        {
            TestHost.Start();
            int sent = 0;
            // Counts MessageRepositoryUpdated notifications sent through the MvvmLight messenger
            // while the repository works.
            Messenger.Default.Register<MessageRepositoryUpdated>(this, m => sent++);
            LocalSettingsMessageRepository repository = new LocalSettingsMessageRepository();
            EvritraMessage first = Message(), second = Message(), unsaved = Message();
            // An action type with no token cannot be written.
            unsaved.MessageActionList.Add(new MessageActionType((MessageActionTypes)9, "command"));

            // One stored message.
            Assert.True(await repository.AddMessageAsync(first));
            Assert.True(await repository.AddMultipleMessageAsync(new MessageCollection { second, Message() }));
            // A batch holding the unwritable message reports false, yet its other message is
            // stored: the count below is four, from first, the two of the earlier batch and this
            // one.
            Assert.False(await repository.AddMultipleMessageAsync(new MessageCollection { unsaved, Message() }));
            // An empty batch stores nothing and reports false.
            Assert.False(await repository.AddMultipleMessageAsync(new MessageCollection()));
            Assert.Equal(4, (await repository.GetAllAsync()).Count());
            // Four notifications by this point; the update and the two deletes below bring the
            // total to six.
            Assert.Equal(4, sent);

            EvritraMessage replacement = Message(tile: "<tile>new</tile>");
            replacement.Id = first.Id;
            // The replacement has first's id, so it overwrites first's stored copy.
            Assert.True(await repository.UpdateMessageAsync(replacement));
            Assert.True(await repository.DeleteMessageAsync(second.Id));
            // Deleting the same id again reports false.
            Assert.False(await repository.DeleteMessageAsync(second.Id));
            Assert.Equal(6, sent);

            LocalSettingsMessageRepository reread = new LocalSettingsMessageRepository();
            // A new repository reads the settings: four added minus one deleted gives three, with
            // first's updated tile.
            Assert.Equal(3, (await reread.GetAllAsync()).Count());
            Assert.Equal("<tile>new</tile>", (await reread.GetMessageAsync(first.Id)).MessageContent.Tile.InnerContent);
        }

        [Fact]
        public async Task LocalSettingsRepositoryChunksLongMessagesAndDropsInvalidOnes()
        {
            TestHost.Start();
            // 7000 characters of tile text make the XML longer than two chunks; the second message
            // expired yesterday.
            EvritraMessage longMessage = Message(tile: "<tile>" + new string('x', 7000) + "</tile>"), expired = Message(-1);
            await new LocalSettingsMessageRepository().AddMultipleMessageAsync(new MessageCollection { longMessage, expired });
            string withoutCount = Repository + "/" + Guid.NewGuid();
            // A message container with Message_0 but no ChunkCount value.
            _settings.SetContainerValue(withoutCount, "Message_0", SimpleSerializer.Serialize(Message()));

            // Over 6144 characters of XML: three chunks of at most 3072.
            string path = Repository + "/" + longMessage.Id;
            int chunks = (int)_settings.GetContainerValue(path, "ChunkCount");
            IEnumerable<string> values = Enumerable.Range(0, chunks).Select(i => (string)_settings.GetContainerValue(path, "Message_" + i)).ToList();
            Assert.Equal(3, chunks);
            // Each chunk holds 1 to 3072 characters; an XML length from 6145 to 9216 gives three
            // chunks.
            Assert.All(values, v => Assert.InRange(v.Length, 1, 3072));
            // Joining the chunks in index order gives back the serialized message exactly.
            Assert.Equal(SimpleSerializer.Serialize(longMessage), string.Concat(values));

            // Only the long message loads: the expired one and the container without ChunkCount
            // give no message.
            EvritraMessage loaded = Assert.Single(await new LocalSettingsMessageRepository().GetAllAsync());
            Assert.Equal(longMessage.MessageContent.Tile.InnerContent, loaded.MessageContent.Tile.InnerContent);
            // Only the long message's sub-container is left in the repository container.
            Assert.Equal(new[] { longMessage.Id.ToString() }, _settings.GetSubContainers(Repository));
        }

        [Fact]
        public async Task SingleFileRepositoryStartsEmptyAndUpdatesOnlyKnownMessages()
        {
            TestHost.Start();
            // This repository keeps every message in ApplicableMessages/Messages.xml under the
            // given folder.
            SingleFileMessageRepository repository = new SingleFileMessageRepository(new StorageFolderWrapper(ApplicationData.Current.LocalFolder));
            EvritraMessage message = Message(), replacement = Message(tile: "<tile>new</tile>");

            Assert.Empty(await repository.GetAllAsync());
            // Updating a message it does not hold reports false and adds nothing.
            Assert.False(await repository.UpdateMessageAsync(replacement));
            Assert.True(await repository.AddMessageAsync(message));
            replacement.Id = message.Id;
            Assert.True(await repository.UpdateMessageAsync(replacement));

            Assert.True(File.Exists(Path.Combine(ApplicationData.Current.LocalFolder.Path, "ApplicableMessages", "Messages.xml")));
            SingleFileMessageRepository reread = new SingleFileMessageRepository(new StorageFolderWrapper(ApplicationData.Current.LocalFolder));
            Assert.Single(await reread.GetAllAsync());
            Assert.Equal("<tile>new</tile>", (await reread.GetMessageAsync(message.Id)).MessageContent.Tile.InnerContent);
        }

        [Fact]
        public async Task StateManagerKeepsDisplayedAndToastedFlags()
        {
            TestHost.Start();
            EvritraMessage message = Message();
            // A message with an empty state, so both flags start false.
            message.MessageState = new EvritraMessage.MessageStateCollection();
            MessageStateManager manager = new MessageStateManager();

            EvritraMessage.MessageStateCollection state = await manager.GetMessageState(message);
            Assert.False(state.HasBeenDisplayed || state.HasToastBeenDisplayed);
            Assert.True(await manager.SetHasBeenDisplayedAsync(message, true));
            Assert.True(await manager.SetHasToastBeenDisplayedAsync(message, true));
            // Clearing a flag that was set also reports true.
            Assert.True(await manager.SetHasToastBeenDisplayedAsync(message, false));

            // A new manager reads the stored flags: displayed stays set and toasted was cleared.
            state = await new MessageStateManager().GetMessageState(message);
            Assert.True(state.HasBeenDisplayed);
            Assert.False(state.HasToastBeenDisplayed);
        }

        [Fact]
        public async Task StateManagerWritesAFlagOnlyWhenItChanges()
        {
            TestHost.Start();
            EvritraMessage message = Message();
            // The message already carries HasBeenDisplayed, so setting it to true again is no
            // change.
            message.MessageState = new EvritraMessage.MessageStateCollection { HasBeenDisplayed = true };

            Assert.True(await new MessageStateManager().SetHasBeenDisplayedAsync(message, true));

            // The call reported true but stored nothing, so a new manager reads false.
            Assert.False((await new MessageStateManager().GetMessageState(message)).HasBeenDisplayed);
            // A message whose MessageState was never set gives false.
            Assert.False(await new MessageStateManager().SetHasBeenDisplayedAsync(Message(), true));
        }

        private static HideSectionType Hide(string id, Brand brand, string country = null)
        {
            return new HideSectionType { SectionId = id, Brand = brand, Country = country };
        }

        [Fact]
        public void SectionsAreHiddenByBrandByCountryOrByBoth()
        {
            MachineInformation machine = new MachineInformation { Brand = Brand.Think, CountryCode = "US" };
            ISection support = new ExampleSection("Support", "Support", true, null, null);
            Func<HideSectionType[], bool> eligible = rules => MachineEligibilityFilter.IsSectionEligible(support, machine, rules);

            // Section ids are compared without regard to case, so "support" hides "Support" for a
            // Think machine.
            Assert.False(eligible(new[] { Hide("support", Brand.Think) }));
            // A rule for another brand does not hide the section.
            Assert.True(eligible(new[] { Hide("Support", Brand.Idea) }));
            Assert.True(eligible(new[] { Hide("Welcome", Brand.Think) }));
            // A rule with Brand.None and a country hides by country alone; "us" matches the
            // machine's "US".
            Assert.False(eligible(new[] { Hide("Support", Brand.None, "us") }));
            Assert.True(eligible(new[] { Hide("Support", Brand.None, "de") }));
            // A rule with both brand and country needs both to match: Think matches but "de" does
            // not, so the section stays.
            Assert.True(eligible(new[] { Hide("Support", Brand.Think, "de") }));
            // Any one matching rule among several hides the section.
            Assert.False(eligible(new[] { Hide("Support", Brand.Think), Hide("Support", Brand.None, "us") }));
        }

        [Fact]
        public void ChannelsAreEligibleByBrandAndCountry()
        {
            MachineInformation machine = new MachineInformation { Brand = Brand.Think, CountryCode = "US" };

            Assert.True(MachineEligibilityFilter.IsChannelEligible(Channel("All"), machine));
            Assert.True(MachineEligibilityFilter.IsChannelEligible(Channel("Both", Brand.Think, "us"), machine));
            Assert.False(MachineEligibilityFilter.IsChannelEligible(Channel("Brand", Brand.Idea, "us"), machine));
            Assert.False(MachineEligibilityFilter.IsChannelEligible(Channel("Country", Brand.Think, "de"), machine));
            // A null channel or a null machine is never eligible.
            Assert.False(MachineEligibilityFilter.IsChannelEligible(null, machine));
            Assert.False(MachineEligibilityFilter.IsChannelEligible(Channel("All"), null));
        }

        private static EvritraMessage Filtered(Action<MessageFilter> set)
        {
            EvritraMessage message = Message();
            // Every list matches the machine of the next test: brand None or Think, sub-brand
            // "think desk" against "Think Desk", country not DE but us, language "EN-us" against
            // "en-US", plus family and MTM.
            message.MessageFilter = new MessageFilter
            {
                BrandList = new List<NegatableBrand> { new NegatableBrand(false, Brand.None), new NegatableBrand(false, Brand.Think) },
                SubBrandList = new List<NegatableString> { new NegatableString(false, "think desk") },
                CountryList = new List<NegatableString> { new NegatableString(true, "DE"), new NegatableString(false, "us") },
                FamilyList = new List<NegatableString> { new NegatableString(false, "Desk 7") },
                LangList = new List<string> { "EN-us" },
                MtmList = new List<NegatableString> { new NegatableString(false, "7Q0042EV") },
            };
            set(message.MessageFilter);
            return message;
        }

        [Fact]
        public void MessagesAreEligibleWhenEveryFilterListMatchesTheMachine()
        {
            MachineInformation machine = new MachineInformation { Brand = Brand.Think, SubBrand = "Think Desk", CountryCode = "US", Family = "Desk 7", Locale = "en-US", MTM = "7Q0042EV" };
            Func<EvritraMessage, bool> eligible = m => MachineEligibilityFilter.IsMessageEligible(m, machine);
            EvritraMessage matching = Filtered(f => { });
            EvritraMessage noContent = Message();
            noContent.MessageContent = null;

            Assert.True(eligible(matching));
            // After the check the brand list holds only Think; the Brand.None entry was removed
            // from the message's own list.
            Assert.Equal(new[] { Brand.Think }, matching.MessageFilter.BrandList.Select(b => b.Value));
            Assert.False(eligible(null));
            Assert.False(eligible(noContent));
            // An expired message is not eligible even with matching filters.
            Assert.False(eligible(Message(-1)));
            Assert.False(eligible(Filtered(f => f.BrandList = new List<NegatableBrand> { new NegatableBrand(true, Brand.Think) })));
            // A list holding only Brand.None does not exclude this machine.
            Assert.True(eligible(Filtered(f => f.BrandList = new List<NegatableBrand> { new NegatableBrand(false, Brand.None) })));
            Assert.False(eligible(Filtered(f => f.SubBrandList[0].Value = "Think Tower")));
            // Excluding the machine's country, in any case, makes the message ineligible.
            Assert.False(eligible(Filtered(f => f.CountryList = new List<NegatableString> { new NegatableString(true, "US") })));
            Assert.False(eligible(Filtered(f => f.FamilyList[0].Value = "Book 9")));
            // "en" does not match "en-US": the whole language tag is compared.
            Assert.False(eligible(Filtered(f => f.LangList[0] = "en")));
            Assert.False(eligible(Filtered(f => f.MtmList[0].Value = "7Q0043EV")));
            // A list is not applied while the machine lacks that value.
            machine.SubBrand = null;
            // With SubBrand null, a sub-brand list that would fail is no longer applied.
            Assert.True(eligible(Filtered(f => f.SubBrandList[0].Value = "Think Tower")));
        }

        [Fact]
        public void ContentKeepsTheBindingOfTheUsersLanguageElseEnglish()
        {
            CultureInfo language = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                // For a German user the tile has French and British English bindings, so English
                // is kept; the toast's "DE-at" binding matches German by its language part in any
                // case.
                EvritraMessage english = MachineEligibilityFilter.FilterMessageContentLanguages(Message(
                    tile: "<tile><visual><binding template='A' lang='fr-FR'/><binding template='B' lang='en-GB'/></visual></tile>",
                    toast: "<toast><visual><binding template='C' lang='en-US'/><binding template='D' lang='DE-at'/></visual></toast>"));
                // A tile that is not valid XML is left as it stands, while the toast is still
                // filtered to its de-CH binding.
                EvritraMessage badTile = MachineEligibilityFilter.FilterMessageContentLanguages(Message(
                    tile: "<tile><visual>", toast: "<toast><visual><binding template='E' lang='fr-FR'/><binding template='F' lang='de-CH'/></visual></toast>"));
                CultureInfo.CurrentUICulture = new CultureInfo("zh-Hans-CN");
                // For zh-Hans-CN the binding with the same script is kept, not the zh-Hant-TW one.
                EvritraMessage chinese = MachineEligibilityFilter.FilterMessageContentLanguages(Message(
                    tile: "<tile><visual><binding template='G' lang='zh-Hant-TW'/><binding template='H' lang='zh-Hans-CN'/></visual></tile>"));

                Assert.Equal(new[] { "B" }, Templates(english.MessageContent.Tile));
                Assert.Equal(new[] { "D" }, Templates(english.MessageContent.Toast));
                Assert.Equal("<tile><visual>", badTile.MessageContent.Tile.InnerContent);
                Assert.Equal(new[] { "F" }, Templates(badTile.MessageContent.Toast));
                Assert.Equal(new[] { "H" }, Templates(chinese.MessageContent.Tile));
            }
            finally
            {
                CultureInfo.CurrentUICulture = language;
            }
        }

        private static MessageActionListType Actions(params string[] countries)
        {
            MessageActionListType actions = new MessageActionListType();
            actions.AddRange(countries.Select(c => new MessageActionType(MessageActionTypes.WebAddress, c, "http://" + c)));
            return actions;
        }

        [Fact]
        public async Task ResolvesTheActionOfTheMachinesCountry()
        {
            ExampleServices services = TestHost.Start();
            // The country the manager reports for this host; the action with that country should
            // beat the one with none.
            string country = (await services.SystemInformation.GetSystemInformationAsync()).CountryCode;
            EvritraMessage message = Message();
            message.MessageActionList = Actions(string.Empty, country);

            MessageActionType action = await new MessageActionResolver().ResolveActionAsync(message);

            Assert.Equal("http://" + country, action.Command);
        }

        [Fact]
        public async Task ActionFallsBackToNoCountryThenToTheUnitedStates()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // A German machine: the manager takes its country from the user's region.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // Cached culture data is cleared so the region is read again under de-DE before
                // the fresh host starts.
                CultureInfo.CurrentCulture.ClearCachedData();
                TestHost.StartFresh();
                MessageActionResolver resolver = new MessageActionResolver();

                // An exact country match (DE) beats both the empty-country action and US.
                Assert.Equal("http://DE", (await resolver.ResolveActionAsync(Actions("US", "", "DE", "FR"))).Command);
                // With no DE action, the empty-country one is chosen before US.
                Assert.Equal("http://", (await resolver.ResolveActionAsync(Actions("US", "", "FR"))).Command);
                // With neither DE nor an empty country, the US action is chosen, its "us" matching
                // in any case.
                Assert.Equal("http://us", (await resolver.ResolveActionAsync(Actions("FR", "us"))).Command);
                // An action list with only another country gives null.
                Assert.Null(await resolver.ResolveActionAsync(Actions("FR")));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                culture.ClearCachedData();
                // The host's machine information was built under de-DE, so it is reset for later
                // tests.
                TestHost.ResetSystemInformation();
            }
        }
    }
}
