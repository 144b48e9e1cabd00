/*
 * Checks that SimpleSerializer writes and reads back messages, subscriptions and machine
 * information without loss: dates as yyyy-MM-dd whatever the culture's calendar, tile content
 * inside CDATA, action and filter lists, and null for malformed input. The messages and channels
 * come from the builders in MessagingTests, so their defaults (a "<toast/>" toast and the "Target"
 * filter) show up in the checks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Model;
using Common.Model.Messaging;
using Common.Utilities;
using Xunit;
using Brand = Common.Model.MachineInformation.BrandType;

namespace Common.Tests
{
    public class MessageFormatTests
    {
        [Fact]
        public void MessageRoundTripsWithDatesCDataActionsAndFilters()
        {
            // The tile holds markup and an escaped ampersand, which the CDATA check below shows
            // are written as they stand.
            EvritraMessage message = MessagingTests.Message(tile: "<tile><visual><binding template='A'>a &amp; b</binding></visual></tile>");
            // The time of day is set so the date check below shows only the date survives: 10:30
            // on 2014-03-05 reads back as midnight of that day.
            message.DateCreated = new MessageDateStamp(new DateTime(2014, 3, 5, 10, 30, 0));
            message.MessageCategory = MessageType.InAppAdvertisement;
            message.Priority = MessagePriority.High;
            // The three-argument action carries a country; the two-argument one below has none,
            // which reads back as an empty country.
            message.MessageActionList.Add(new MessageActionType(MessageActionTypes.Protocol, "de", "app:page"));
            message.MessageActionList.Add(new MessageActionType(MessageActionTypes.WebAddress, "http://example.test/"));
            // A filter list mixing an excluded brand, excluded and included countries and one
            // language, to check that each Exclude flag and value survives.
            message.MessageFilter.BrandList = new List<NegatableBrand> { new NegatableBrand(true, Brand.IdeaTab) };
            message.MessageFilter.CountryList = new List<NegatableString> { new NegatableString(false, "us"), new NegatableString(true, "de") };
            message.MessageFilter.LangList = new List<string> { "en-US" };

            string xml = SimpleSerializer.Serialize(message);
            EvritraMessage read = SimpleSerializer.Deserialize<EvritraMessage>(xml);

            // Dates are written as yyyy-MM-dd.
            Assert.Contains(">2014-03-05<", xml);
            Assert.Contains("<![CDATA[" + message.MessageContent.Tile.InnerContent + "]]>", xml);
            Assert.Equal(message.Id, read.Id);
            Assert.Equal(new DateTime(2014, 3, 5), read.DateCreated.DateStamp);
            Assert.Equal(message.DateExpired.DateStamp, read.DateExpired.DateStamp);
            Assert.Equal(MessageType.InAppAdvertisement, read.MessageCategory);
            Assert.Equal(MessagePriority.High, read.Priority);
            Assert.Equal(message.MessageContent.Tile.InnerContent, read.MessageContent.Tile.InnerContent);
            // The toast was never set here; it is the builder's default.
            Assert.Equal("<toast/>", read.MessageContent.Toast.InnerContent);
            // The empty country of the second action leaves two spaces between its type and
            // command.
            Assert.Equal(new[] { "Protocol de app:page", "WebAddress  http://example.test/" },
                read.MessageActionList.Select(a => a.Type + " " + a.Country + " " + a.Command));
            Assert.Equal("Target", read.MessageFilter.Target);
            Assert.Equal("True IdeaTab", string.Join(",", read.MessageFilter.BrandList.Select(b => b.Exclude + " " + b.Value)));
            Assert.Equal("False us,True de", string.Join(",", read.MessageFilter.CountryList.Select(c => c.Exclude + " " + c.Value)));
            Assert.Equal(new[] { "en-US" }, read.MessageFilter.LangList);
            // A list that was never set reads back as null, not as an empty list.
            Assert.Null(read.MessageFilter.MtmList);

            // A user culture with another calendar writes the same date.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                // Under th-TH the same message still writes the Gregorian date.
                Assert.Contains(">2014-03-05<", SimpleSerializer.Serialize(message));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CustomDataRoundTripsSubscriptionAndMachineInformation()
        {
            // Channels with a brand, country and address, one with only a name and one with only a
            // brand, to check each field separately.
            EvritraMetroSubscriptionType subscription = MessagingTests.Subscription(
                MessagingTests.Channel("News", Brand.Think, "us", "http://news.test/"), MessagingTests.Channel("OnDemand"), MessagingTests.Channel("Others", Brand.Other));
            subscription.SectionList.Add(new HideSectionType { SectionId = "Support", FriendlyName = "Support", Brand = Brand.Idea, Country = "de" });
            // Again a time of day is set so only the date part is expected back.
            MachineInformation machine = new MachineInformation
            {
                DateCreated = new MachineInformation.DateStampType(new DateTime(2014, 3, 5, 10, 30, 0)),
                Brand = Brand.NecConsumer, Family = "Desk 7", MTM = "7Q0042EV", SerialNumber = "EV0ABCDE", CountryCode = "us", Locale = "en-US",
                Webservice = "http://web.test/", Enclosure = MachineInformation.EnclosureType.AllInOne,
                PreloadTagList = new MachineInformation.PreloadTagListType { "tag1", "tag2" },
            };

            string xml = SimpleSerializer.Serialize(new CustomData { EvritraMetroSubscription = subscription, MachineInformation = machine });
            CustomData read = SimpleSerializer.Deserialize<CustomData>(xml);

            // CustomData writes the machine's date in the same yyyy-MM-dd form as a message's.
            Assert.Contains(">2014-03-05<", xml);
            SubscriptionChannel news = read.EvritraMetroSubscription.ChannelList[0];
            Assert.Equal(subscription.ChannelList[0].Id, news.Id);
            Assert.Equal("News Think us http://news.test/", news.FriendlyName + " " + news.Brand + " " + news.Country + " " + news.BaseUrl);
            Assert.Equal("OnDemand", read.EvritraMetroSubscription.ChannelList[1].FriendlyName);
            Assert.Equal(Brand.Other, read.EvritraMetroSubscription.ChannelList[2].Brand);
            HideSectionType hide = Assert.Single(read.EvritraMetroSubscription.SectionList);
            Assert.Equal("Support Support Idea de", hide.SectionId + " " + hide.FriendlyName + " " + hide.Brand + " " + hide.Country);
            MachineInformation readMachine = read.MachineInformation;
            Assert.Equal(new DateTime(2014, 3, 5), readMachine.DateCreated.DateStamp);
            // Writing both objects again and comparing the XML checks every machine field at once,
            // including enclosure and preload tags.
            Assert.Equal(SimpleSerializer.Serialize(machine), SimpleSerializer.Serialize(readMachine));
            Assert.Equal(Brand.NecConsumer, readMachine.Brand);
            Assert.Equal("EV0ABCDE", readMachine.SerialNumber);
            Assert.Equal(new[] { "tag1", "tag2" }, readMachine.PreloadTagList);
        }

        [Fact]
        public void MalformedXmlGivesTheDefault()
        {
            // Truncated XML, text that is not XML and null each give null instead of an exception.
            Assert.Null(SimpleSerializer.Deserialize<EvritraMessage>("<EvritraMessage><MessageId>"));
            Assert.Null(SimpleSerializer.Deserialize<EvritraMetroSubscriptionType>("not xml"));
            Assert.Null(SimpleSerializer.Deserialize<MachineInformation>(null));
        }
    }
}
