/*
 * Describes a machine's identity (maker, brand, model fields, serial, BIOS, locale, country and
 * enclosure) as a data contract in the empty XML namespace for DataContractSerializer. Enums map
 * to lowercase strings through their EnumMember values. The nested DateStampType handles its own
 * XML, so the creation date is read and written as a plain year-month-day string. Optional members
 * are left out of the output when null, while Brand and Enclosure are always written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Windows.ApplicationModel;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace Common.Model
{
    [DataContract( Name = "MachineInformation", Namespace = "" )]
    public sealed class MachineInformation
    {
        /// <summary>
        /// Serialized by the EnumMember strings, so a member can be renamed in code, but changing a
        /// Value string changes what is read and written; an input string with no matching member
        /// fails deserialization.
        /// </summary>
        [DataContract( Namespace = "" )]
        public enum BrandType
        {
            [EnumMember( Value = "none" )]
            None = 0,
            [EnumMember( Value = "other" )]
            Other,
            [EnumMember( Value = "evritra" )]
            Evritra,
            [EnumMember( Value = "think" )]
            Think,
            [EnumMember( Value = "idea" )]
            Idea,
            [EnumMember( Value = "idea-tab" )]
            IdeaTab,
            [EnumMember( Value = "nec-consumer" )]
            NecConsumer,
            [EnumMember( Value = "neccommercial" )]
            NecCommercial,
            [EnumMember( Value = "brabevia" )]
            Brabevia,
        }

        [DataContract( Namespace = "" )]
        public enum EnclosureType
        {
            [EnumMember( Value = "none" )]
            None = 0,
            [EnumMember( Value = "tablet" )]
            Tablet,
            [EnumMember( Value = "notebook" )]
            Notebook,
            [EnumMember( Value = "laptop" )]
            Laptop,
            [EnumMember( Value = "desktop" )]
            Desktop,
            [EnumMember( Value = "tower" )]
            Tower,
            [EnumMember( Value = "allinone" )]
            AllInOne,
            [EnumMember( Value = "workstation" )]
            Workstation,
            [EnumMember( Value = "other" )]
            Other,
        }

        public enum CountryCodeType
        {
            /// <summary>
            /// ZZ has value zero, the default for any uninitialized variable of this type.
            /// </summary>
            [EnumMember( Value = "zz" )]
            ZZ = 0,
            [EnumMember( Value = "ar" )]
            AR,
            [EnumMember( Value = "at" )]
            AT,
            [EnumMember( Value = "au" )]
            AU,
            [EnumMember( Value = "bd" )]
            BD,
            [EnumMember( Value = "be" )]
            BE,
            [EnumMember( Value = "bo" )]
            BO,
            [EnumMember( Value = "br" )]
            BR,
            [EnumMember( Value = "bg" )]
            BG,
            [EnumMember( Value = "ca" )]
            CA,
            [EnumMember( Value = "ch" )]
            CH,
            [EnumMember( Value = "cl" )]
            CL,
            [EnumMember( Value = "cn" )]
            CN,
            [EnumMember( Value = "co" )]
            CO,
            [EnumMember( Value = "cz" )]
            CZ,
            [EnumMember( Value = "de" )]
            DE,
            [EnumMember( Value = "dk" )]
            DK,
            [EnumMember( Value = "ec" )]
            EC,
            [EnumMember( Value = "eg" )]
            EG,
            [EnumMember( Value = "es" )]
            ES,
            [EnumMember( Value = "fi" )]
            FI,
            [EnumMember( Value = "fr" )]
            FR,
            [EnumMember( Value = "gb" )]
            GB,
            [EnumMember( Value = "gr" )]
            GR,
            [EnumMember( Value = "hk" )]
            HK,
            [EnumMember( Value = "hr" )]
            HR,
            [EnumMember( Value = "hu" )]
            HU,
            [EnumMember( Value = "id" )]
            ID,
            [EnumMember( Value = "ie" )]
            IE,
            [EnumMember( Value = "il" )]
            IL,
            [EnumMember( Value = "in" )]
            IN,
            [EnumMember( Value = "it" )]
            IT,
            [EnumMember( Value = "jp" )]
            JP,
            [EnumMember( Value = "kr" )]
            KR,
            [EnumMember( Value = "mx" )]
            MX,
            [EnumMember( Value = "my" )]
            MY,
            [EnumMember( Value = "nl" )]
            NL,
            [EnumMember( Value = "no" )]
            NO,
            [EnumMember( Value = "nz" )]
            NZ,
            [EnumMember( Value = "pe" )]
            PE,
            [EnumMember( Value = "ph" )]
            PH,
            [EnumMember( Value = "pl" )]
            PL,
            [EnumMember( Value = "pt" )]
            PT,
            [EnumMember( Value = "py" )]
            PY,
            [EnumMember( Value = "ro" )]
            RO,
            [EnumMember( Value = "ru" )]
            RU,
            [EnumMember( Value = "rs" )]
            RS,
            [EnumMember( Value = "sa" )]
            SA,
            [EnumMember( Value = "se" )]
            SE,
            [EnumMember( Value = "sg" )]
            SG,
            [EnumMember( Value = "si" )]
            SI,
            [EnumMember( Value = "sk" )]
            SK,
            [EnumMember( Value = "th" )]
            TH,
            [EnumMember( Value = "tr" )]
            TR,
            [EnumMember( Value = "tw" )]
            TW,
            [EnumMember( Value = "ua" )]
            UA,
            [EnumMember( Value = "uk" )]
            UK,
            [EnumMember( Value = "us" )]
            US,
            [EnumMember( Value = "uy" )]
            UY,
            [EnumMember( Value = "ve" )]
            VE,
            [EnumMember( Value = "vn" )]
            VN,
            [EnumMember( Value = "za" )]
            ZA
        }

        /// <summary>
        /// Serializes as one PreloadTag element per string inside the PreloadTagList element.
        /// </summary>
        [CollectionDataContract( Namespace = "", ItemName = "PreloadTag" )]
        public class PreloadTagListType : List<string>
        {
        }

        /// <summary>
        /// Left out of the output when null; a missing element on input leaves the property null,
        /// not a DateStampType holding MinValue.
        /// </summary>
        [DataMember( Name = "DateCreated", EmitDefaultValue = false )]
        public DateStampType DateCreated
        {
            get;
            set;
        }

        [DataMember( Name = "Manufacturer", EmitDefaultValue = false )]
        public string Manufacturer
        {
            get;
            set;
        }

        /// <summary>
        /// Has no EmitDefaultValue=false, so the element is written even for None, the zero value.
        /// </summary>
        [DataMember( Name = "Brand" )]
        public BrandType Brand
        {
            get;
            set;
        }

        [DataMember( Name = "SubBrand", EmitDefaultValue = false )]
        public string SubBrand
        {
            get;
            set;
        }

        [DataMember( Name = "Family", EmitDefaultValue = false )]
        public string Family
        {
            get;
            set;
        }

        [DataMember( Name = "MTM", EmitDefaultValue = false )]
        public string MTM
        {
            get;
            set;
        }

        /// <summary>
        /// The XML element name is Serialnumber with a lowercase n, unlike the property name.
        /// </summary>
        [DataMember( Name = "Serialnumber", EmitDefaultValue = false )]
        public string SerialNumber
        {
            get;
            set;
        }

        [DataMember( Name = "PreloadTagList", EmitDefaultValue = false )]
        public PreloadTagListType PreloadTagList
        {
            get;
            set;
        }

        [DataMember( Name = "Webservice", EmitDefaultValue = false )]
        public string Webservice
        {
            get;
            set;
        }

        [DataMember( Name = "BiosVersion", EmitDefaultValue = false )]
        public string BiosVersion
        {
            get;
            set;
        }

        [DataMember( Name = "Locale", EmitDefaultValue = false )]
        public string Locale
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as free text under the element name Country; nothing here checks it against
        /// CountryCodeType.
        /// </summary>
        [DataMember( Name = "Country", EmitDefaultValue = false )]
        public string CountryCode
        {
            get;
            set;
        }

        /// <summary>
        /// Written even when None, like Brand.
        /// </summary>
        [DataMember( Name = "EnclosureType" )]
        public EnclosureType Enclosure
        {
            get;
            set;
        }

        /// <summary>
        /// Fallback values for callers to apply; nothing in this class assigns them to a
        /// MachineInformation instance.
        /// </summary>
        public static class DefaultValues
        {
            public static readonly string WebService = "http://www.vendor.example/metro/subscriptions";
            public static readonly BrandType Brand = BrandType.Evritra;
        }

        public sealed class DateStampType : IXmlSerializable
        {
            /// <summary>
            /// The invariant culture plus this exact pattern (four-digit year, then two-digit month
            /// and day, joined by hyphens) keeps the text the same in every user locale.
            /// </summary>
            private static readonly string MessageDateFormat = @"yyyy-MM-dd";

            /// <summary>
            /// MinValue marks a stamp with no date; ReadXml leaves it in place for an empty or
            /// blank element.
            /// </summary>
            public DateStampType()
            {
                DateStamp = DateTime.MinValue;
            }

            public DateStampType( DateTime dateStamp )
            {
                DateStamp = dateStamp;
            }

            public DateTime DateStamp
            {
                get;
                set;
            }

            /// <summary>
            /// Uses the current culture's default date-time format, not MessageDateFormat, so this
            /// text is for display and cannot be passed back through ReadXml.
            /// </summary>
            public sealed override string ToString()
            {
                return DateStamp.ToString();
            }

            public XmlSchema GetSchema()
            {
                // Null is the value IXmlSerializable expects when no schema is supplied.
                return null;
            }

            /// <summary>
            /// The serializer places the reader on this type's wrapper element, and the method must
            /// consume that element through its end tag so the next sibling reads correctly.
            /// </summary>
            public void ReadXml( XmlReader reader )
            {
                if ( reader != null )
                {
                    string dateValue = string.Empty;
                    // Captured before ReadStartElement, because that call moves past the start
                    // tag; a self-closing element has no content and no end tag to read.
                    bool isEmptyElement = reader.IsEmptyElement;
                    reader.ReadStartElement();

                    if ( !isEmptyElement )
                    {
                        reader.MoveToContent();
                        dateValue = reader.ReadContentAsString();
                        reader.ReadEndElement();
                    }
                    if ( !String.IsNullOrWhiteSpace( dateValue ) )
                    {
                        // Text that does not match the pattern exactly, for example with a time
                        // part added, makes ParseExact throw FormatException.
                        DateStamp = DateTime.ParseExact( dateValue, MessageDateFormat, CultureInfo.InvariantCulture );
                    }
                }
            }

            /// <summary>
            /// Writes only the text; the serializer writes the surrounding element. A default stamp
            /// writes MinValue's date, not an empty element.
            /// </summary>
            public void WriteXml( XmlWriter writer )
            {
                if ( writer != null )
                {
                    writer.WriteString( DateStamp.ToString( MessageDateFormat, CultureInfo.InvariantCulture ) );
                }
            }
        }
    }
}
