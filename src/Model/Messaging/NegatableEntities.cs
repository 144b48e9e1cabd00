/*
 * Two IXmlSerializable wrappers each pair a value with an exclude flag: a brand enum in one and
 * free text in the other. Each writes its value as element text with an optional exclude
 * attribute. Both read and write the same way: exclude appears only when true, and reading keeps
 * the flag false when the attribute is missing or unreadable.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Common.Model.Messaging
{
    public sealed class NegatableBrand : IXmlSerializable
    {
        #region Constructors

        public NegatableBrand()
            : this(false, MachineInformation.BrandType.Other)
        {
        }

        public NegatableBrand(bool exclude, MachineInformation.BrandType brand)
        {
            this.Exclude = exclude;
            this.Value = brand;
        }

        #endregion

        #region Constants

        private const String ExcludeAttributeName = "exclude";

        #endregion

        #region Properties

        /// <summary>
        /// Used to determine whether a really is not part of the collection
        /// </summary>
        public Boolean Exclude
        {
            get;
            set;
        }

        public MachineInformation.BrandType Value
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
                // The attribute is written only when true, as the lowercase word true, so a false
                // flag is shown by its absence.
                if (this.Exclude)
                {
                    writer.WriteStartAttribute(ExcludeAttributeName);
                    writer.WriteString(this.Exclude.ToString().ToLowerInvariant());
                    writer.WriteEndAttribute();
                }

                // The brand goes out as its lowercase enum name, which the case-insensitive parse
                // in ReadXml accepts.
                writer.WriteString(this.Value.ToString().ToLowerInvariant());
            }
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader != null)
            {
                try
                {
                    // Convert.ToBoolean accepts true or false in any case. Other text throws, and
                    // the catch leaves Exclude at its current value, which is false for a freshly
                    // built instance.
                    reader.MoveToAttribute(ExcludeAttributeName);
                    String excludeString = reader.ReadContentAsString();
                    this.Exclude = Convert.ToBoolean(excludeString);
                }
                catch (Exception)
                {

                }

                // ReadStartElement moves back from the attribute to the element and consumes the
                // start tag, so the value text comes next.
                reader.ReadStartElement();
                try
                {
                    String innerContent = reader.ReadContentAsString();
                    MachineInformation.BrandType brand;
                    // A name that does not parse leaves brand at the enum's zero value, and that
                    // value is still assigned.
                    Enum.TryParse(innerContent, true, out brand);
                    this.Value = brand;
                }
                catch (Exception)
                {
                }
                // Consumes the end tag. It sits outside the try, so an exception here reaches the
                // caller.
                reader.ReadEndElement();
            }
        }
        #endregion
    }

    /// <summary>
    /// Uses the same format as NegatableBrand, but the value is text that is written and read
    /// unchanged, with no case folding.
    /// </summary>
    public sealed class NegatableString : IXmlSerializable
    {
        #region Constructors

        public NegatableString()
            : this(false, String.Empty)
        {
        }

        public NegatableString(bool exclude, String value)
        {
            this.Exclude = exclude;
            this.Value = value;
        }

        #endregion

        #region Properties

        private const String ExcludeAttributeName = "exclude";

        /// <summary>
        /// Used to determine whether a really is not part of the collection
        /// </summary>
        public Boolean Exclude
        {
            get;
            set;
        }

        public String Value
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
                if (this.Exclude)
                {
                    writer.WriteStartAttribute(ExcludeAttributeName);
                    writer.WriteString(this.Exclude.ToString().ToLowerInvariant());
                    writer.WriteEndAttribute();
                }

                // Value is written as it stands, so null or empty gives an element with no text.
                writer.WriteString(this.Value);
            }
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader != null)
            {
                try
                {
                    reader.MoveToAttribute(ExcludeAttributeName);
                    String excludeString = reader.ReadContentAsString();
                    this.Exclude = Convert.ToBoolean(excludeString);
                }
                catch (Exception)
                {

                }

                reader.ReadStartElement();
                // Reads the text up to the end tag and keeps its original case.
                this.Value = reader.ReadContentAsString();
                reader.ReadEndElement();
            }
        }
        #endregion
    }
}
