/*
 * Reads and writes one hidden-section entry by hand: the section id is the element's text, and
 * friendly name, country and brand are optional attributes. WriteXml emits only the attributes
 * that carry a value, and ReadXml takes each one that is present, then reads the text and leaves
 * the reader past the element. Brand travels as its lowercase enum name and is parsed back without
 * regard to case.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Common.Model.Messaging
{
    public sealed class HideSectionType : IXmlSerializable
    {
        #region Static

        /// <summary>
        /// Attribute names are lowercase and are matched exactly by GetAttribute and
        /// MoveToAttribute.
        /// </summary>
        private static class HideSectionItemElementNames
        {
            public static readonly String FriendlyNameAttributeName = "friendlyname";
            public static readonly String BrandAttributeName = "brand";
            public static readonly String CountryAttributeName = "country";
        }

        #endregion

        #region Properties

        public String SectionId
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
                if (!String.IsNullOrWhiteSpace(FriendlyName))
                {
                    writer.WriteStartAttribute(HideSectionItemElementNames.FriendlyNameAttributeName);
                    writer.WriteString(FriendlyName);
                    writer.WriteEndAttribute();
                }

                if (!String.IsNullOrWhiteSpace(Country))
                {
                    writer.WriteStartAttribute(HideSectionItemElementNames.CountryAttributeName);
                    writer.WriteString(Country);
                    writer.WriteEndAttribute();
                }

                // Other counts as no brand here, so it is never written. Any other value goes out
                // lowercased, and ReadXml's case-insensitive parse restores it.
                if (this.Brand != MachineInformation.BrandType.Other)
                {
                    writer.WriteStartAttribute(HideSectionItemElementNames.BrandAttributeName);
                    writer.WriteString(this.Brand.ToString().ToLowerInvariant());
                    writer.WriteEndAttribute();
                }

                if (!String.IsNullOrWhiteSpace(SectionId))
                {
                    writer.WriteString(SectionId);
                }
            }
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader != null)
            {
                // GetAttribute does not move the reader. A missing attribute returns null, which
                // leaves the property at its prior value.
                String friendlyName = reader.GetAttribute(HideSectionItemElementNames.FriendlyNameAttributeName);
                if (friendlyName != null)
                {
                    this.FriendlyName = friendlyName;
                }

                String country = reader.GetAttribute(HideSectionItemElementNames.CountryAttributeName);
                if (country != null)
                {
                    this.Country = country;
                }

                // If reading the attribute throws, the catch keeps Brand unchanged. If the text is
                // not an enum name, TryParse yields the zero value and that value is stored.
                reader.MoveToAttribute(HideSectionItemElementNames.BrandAttributeName);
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

                // ReadElementContentAs reads the text and also consumes the end tag, and an empty
                // element gives an empty SectionId.
                reader.MoveToContent(); // Move to the text node contents
                Object innerContents = reader.ReadElementContentAs(typeof(String), null);
                this.SectionId = innerContents.ToString();

            }
        }
        #endregion
    }
}
