/*
 * Reads and writes one subscription channel by hand: the base URL is the element's text, and id,
 * friendly name, country and brand are optional attributes. WriteXml emits an attribute only when
 * it carries a value, and ReadXml takes whichever attributes are present before reading the text
 * and moving past the element. The layout matches HideSectionType, with a Guid id added and with
 * None, rather than Other, as the brand left unwritten.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Common.Model.Messaging
{
    public sealed class SubscriptionChannel : IXmlSerializable
    {
        #region Static

        /// <summary>
        /// The names are lowercase and are matched exactly when read.
        /// </summary>
        private static class SubscriptionItemElementNames
        {
            public static readonly String IdAttributeName = "id";
            public static readonly String FriendlyNameAttributeName = "friendlyname";
            public static readonly String BrandAttributeName = "brand";
            public static readonly String CountryAttributeName = "country";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Empty until set or read. WriteXml writes it in the default hyphenated 32-digit form,
        /// which new Guid accepts when reading.
        /// </summary>
        public Guid Id
        {
            get;
            set;
        }

        public String BaseUrl
        {
            get;
            set;
        }

        public String FriendlyName
        {
            get;
            set;
        }

        public MachineInformation.BrandType Brand
        {
            get;
            set;
        }

        public String Country
        {
            get;
            set;
        }
        #endregion

        #region Methods

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer != null)
            {
                // Each attribute is omitted when it holds its default: an empty Guid, blank text,
                // or None.
                if (this.Id != Guid.Empty)
                {
                    writer.WriteStartAttribute(SubscriptionItemElementNames.IdAttributeName);
                    writer.WriteString(this.Id.ToString());
                    writer.WriteEndAttribute();
                }

                if (!String.IsNullOrWhiteSpace(FriendlyName))
                {
                    writer.WriteStartAttribute(SubscriptionItemElementNames.FriendlyNameAttributeName);
                    writer.WriteString(FriendlyName);
                    writer.WriteEndAttribute();
                }

                if (!String.IsNullOrWhiteSpace(Country))
                {
                    writer.WriteStartAttribute(SubscriptionItemElementNames.CountryAttributeName);
                    writer.WriteString(Country);
                    writer.WriteEndAttribute();
                }

                // The brand is lowercased on write, and ReadXml parses it ignoring case, so the
                // value survives a round trip.
                if (this.Brand != MachineInformation.BrandType.None)
                {
                    writer.WriteStartAttribute(SubscriptionItemElementNames.BrandAttributeName);
                    writer.WriteString(this.Brand.ToString().ToLowerInvariant());
                    writer.WriteEndAttribute();
                }

                if (!String.IsNullOrWhiteSpace(BaseUrl))
                {
                    writer.WriteString(BaseUrl);
                }
            }
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader != null)
            {
                // A missing id leaves the empty Guid, which WriteXml omits. A malformed Guid
                // throws, and nothing here catches it.
                if (reader.MoveToAttribute(SubscriptionItemElementNames.IdAttributeName))
                {
                    String guidString = reader.ReadContentAsString();
                    this.Id = new Guid(guidString);
                }

                // GetAttribute does not move the reader and returns null when the attribute is
                // absent, which leaves the property as it was.
                String friendlyName = reader.GetAttribute(SubscriptionItemElementNames.FriendlyNameAttributeName);
                if (friendlyName != null)
                {
                    this.FriendlyName = friendlyName;
                }

                String country = reader.GetAttribute(SubscriptionItemElementNames.CountryAttributeName);
                if (country != null)
                {
                    this.Country = country;
                }

                // A read that throws is swallowed and keeps Brand unchanged, while text that does
                // not parse stores the enum's zero value.
                reader.MoveToAttribute(SubscriptionItemElementNames.BrandAttributeName);
                try
                {
                    String brandString = reader.ReadContentAsString();
                    MachineInformation.BrandType brand;
                    Enum.TryParse(brandString, true, out brand);
                    this.Brand = brand;
                }
                catch (Exception)
                {
                }

                // ReadElementContentAs then reads the text and consumes the end tag, leaving the
                // reader after this channel.
                reader.MoveToContent(); // Move to the text node contents
                Object innerContents = reader.ReadElementContentAs(typeof(String), null);
                BaseUrl = innerContents.ToString();
            }
        }
        #endregion
    }
}
