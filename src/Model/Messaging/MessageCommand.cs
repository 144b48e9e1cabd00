using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Common.Model.Messaging
{
    /// <summary>
    /// Class that wraps the individual commands that appear in a message
    /// </summary>
    public sealed class MessageCommand : IXmlSerializable
    {
        #region Constructors

        /// <summary>
        /// Both properties start as empty strings, so neither is null after default construction.
        /// </summary>
        public MessageCommand()
        {
            this.CommandValue = String.Empty;
            this.Language = String.Empty;
        }

        public MessageCommand(String language, string command)
        {
            this.CommandValue = command;
            this.Language = language;
        }

        #endregion

        #region Properties

        public String CommandValue
        {
            get;
            set;
        }

        public String Language
        {
            get;
            set;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Attribute names are case-sensitive. This one is "Lang" with a capital L, unlike the
        /// lowercase names used elsewhere.
        /// </summary>
        private const String LanguageAttributeName = "Lang";

        #endregion

        #region Methods


        #region Implementation of IXmlSerializable

        /// <summary>
        /// This method is reserved and should not be used. 
        /// When you implement the <see cref="T:System.Xml.Serialization.IXmlSerializable" /> interface, you should return nullfor XmlSchema for GetSchema()
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Xml.Schema.XmlSchema" /> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)" /> method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)" /> method.
        /// </returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> stream to which the object is serialized.</param>
        public void WriteXml(XmlWriter writer)
        {
            if (writer != null)
            {
                // The Lang attribute is always written, even when empty, so the reader can find
                // it.
                writer.WriteStartAttribute(LanguageAttributeName);
                writer.WriteString(this.Language);
                writer.WriteEndAttribute();

                writer.WriteString(this.CommandValue);
            }
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader" /> stream from which the object is deserialized.</param>
        public void ReadXml(XmlReader reader)
        {
            if (reader != null)
            {
                // A command must carry Lang when read. Without it the reader stays on the element,
                // and reading content there throws.
                reader.MoveToAttribute(LanguageAttributeName);
                this.Language = reader.ReadContentAsString();

                reader.ReadStartElement();
                // Only text may sit between the tags. ReadEndElement then requires the closing tag
                // to come next.
                this.CommandValue = reader.ReadContentAsString();
                reader.ReadEndElement();
            }
        }

        #endregion

        #endregion
    }
}
