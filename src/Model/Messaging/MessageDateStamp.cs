/*
 * Wraps a DateTime that is serialized as element text in the invariant year-month-day form. The
 * time of day is dropped on write, so a value read back is midnight of that day. The default
 * constructor starts at DateTime.MinValue.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Common.Model.Messaging
{
    /// <summary>
    /// Class that wraps the date stamps for messages.  
    /// The format of the XML date I am using is the ISO 8601 standard (http://www.iso.org/iso/catalogue_detail?csnumber=40874)
    /// </summary>
    public sealed class MessageDateStamp : IXmlSerializable
    {
        #region Constructors

        public MessageDateStamp()
        {
            this.DateStamp = DateTime.MinValue;
        }

        public MessageDateStamp(DateTime dateStamp)
        {
            this.DateStamp = dateStamp;
        }

        #endregion

        #region Properties

        public DateTime DateStamp
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Uses the current culture's default format, unlike the fixed form used in XML.
        /// </summary>
        public sealed override string ToString()
        {
            return this.DateStamp.ToString();
        }
        #endregion

        #region Implementation of IXmlSerializable

        /// <summary>
        /// Four-digit year, then two-digit month and day, joined by hyphens. ParseExact demands
        /// exactly this shape, and the invariant culture keeps it independent of locale.
        /// </summary>
        private static readonly String MessageDateFormat = "yyyy-MM-dd";

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            String dateString = String.Empty;

            if (reader != null)
            {

                // Checked before the start tag is consumed: a self-closing element has no content.
                bool isEmptyElement = reader.IsEmptyElement;
                reader.ReadStartElement();
                if (!isEmptyElement)
                {
                    reader.MoveToContent();
                    dateString = reader.ReadContentAsString();
                    reader.ReadEndElement();
                }

                // An empty element leaves dateString empty, which ParseExact rejects with a
                // FormatException, as it does any text not in this format.
                this.DateStamp = DateTime.ParseExact(dateString, MessageDateFormat, CultureInfo.InvariantCulture);
            }
        }


        public void WriteXml(XmlWriter writer)
        {
            if (writer != null)
            {
                // Default serialization
                writer.WriteString(DateStamp.ToString(MessageDateFormat, CultureInfo.InvariantCulture));
            }
        }
        #endregion
    }


}
