using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Common.Model.Messaging
{
    /// <summary>
    /// This class is used to denote CDATA fields in XML.
    /// </summary>
    public sealed class CDataField : IXmlSerializable
    {
        #region Constructors

        /// <summary>
        /// Empty by default, so ToString does not return null for a default instance.
        /// </summary>
        public CDataField()
        {
            this.InnerContent = String.Empty;
        }

        /// <summary>
        /// Constructor for CDataType
        /// </summary>
        /// <param name="innerContents">The raw contents that will be stored in a CDATA field</param>
        public CDataField(String innerContents)
        {
            this.InnerContent = innerContents;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The contents of the CDATA field
        /// </summary>
        public String InnerContent
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Allows the toString of the the CData field.
        /// </summary>
        /// <returns>The toString value of the CData field</returns>
        public sealed override string ToString()
        {
            return InnerContent;
        }


        #region Implementation of IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer != null)
            {
                // Written as a CDATA section so that tile and toast XML inside is not escaped.
                // WriteCData throws if the content contains "]]>".
                writer.WriteCData(InnerContent);
            }
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader != null)
            {
                String cdataContents = String.Empty;

                bool isEmptyElement = reader.IsEmptyElement;
                reader.ReadStartElement();
                // CDATA or plain text both yield the same string, and markup inside CDATA comes
                // back unescaped.
                if (!isEmptyElement)
                {
                    reader.MoveToContent();
                    cdataContents = reader.ReadContentAsString();
                    reader.ReadEndElement();
                }

                // An element without text leaves the field empty, not null.
                this.InnerContent = cdataContents;
            }
        }
        #endregion
        #endregion
    }
}
