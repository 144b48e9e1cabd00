/*
 * Writes one message action as an element whose country and type attributes come before its
 * command text, and reads it back in the same shape. The type travels as a lowercase token taken
 * from a static table that the static constructor fills once. WriteXml and ReadXml both consult
 * that table, mapping in opposite directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Common.Model.Messaging
{

    public sealed class MessageActionType : IXmlSerializable
    {
        #region Static Fields and Properties

        #region Static

        private static class AttributeNames
        {
            #region Static

            public static String Type = "type";

            public static String Country = "country";

            #endregion
        }
        #endregion

        /// <summary>
        /// Holds the three pairs Other, Protocol and WebAddress. WriteXml looks up by key, so a
        /// Type outside these throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<MessageActionTypes, string> MessageActionTypeValues;

        #endregion

        #region Constructors

        public MessageActionType()
            : this(MessageActionTypes.Other, String.Empty, String.Empty)
        {
        }

        public MessageActionType(MessageActionTypes type, String country, String command)
        {
            Type = type;
            Country = country;
            Command = command;
        }

        /// <summary>
        /// Sets Country to empty rather than null, and WriteXml writes the country attribute every
        /// time, so such an action still carries an empty country attribute.
        /// </summary>
        public MessageActionType(MessageActionTypes type, String command)
        {
            Type = type;
            Country = String.Empty;
            Command = command;
        }


        #endregion

        #region Properties

        public MessageActionTypes Type
        {
            get;
            set;
        }


        public String Country
        {
            get;
            set;
        }


        public String Command
        {
            get;
            set;
        }

        #endregion

        #region Methods

        #region Implementation of IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer != null)
            {
                writer.WriteStartAttribute(AttributeNames.Country);
                writer.WriteString(Country);
                writer.WriteEndAttribute();

                writer.WriteStartAttribute(AttributeNames.Type);
                writer.WriteString(MessageActionTypeValues[Type]);
                writer.WriteEndAttribute();

                writer.WriteString(Command);
            }
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader != null)
            {
                reader.MoveToAttribute(AttributeNames.Country);
                Country = reader.ReadContentAsString();

                reader.MoveToAttribute(AttributeNames.Type);
                String typeString = reader.ReadContentAsString();
                // Matching is exact and case-sensitive. A token with no entry yields the default
                // pair, whose Key is the enum's zero value. For example, webaddress maps to
                // WebAddress, but WebAddress does not match.
                var pair = MessageActionTypeValues.FirstOrDefault(x => x.Value.Equals(typeString));

                Type = pair.Key;
                // ReadStartElement returns from the attribute to the element and consumes its
                // start tag, so the command text can be read next and the end tag consumed after
                // it.
                reader.ReadStartElement();
                Command = reader.ReadContentAsString();
                reader.ReadEndElement();
            }
        }

        #endregion

        #endregion

        static MessageActionType()
        {
            Dictionary<MessageActionTypes, string> values = new Dictionary<MessageActionTypes, string>();

            values.Add(MessageActionTypes.Other, "other");
            values.Add(MessageActionTypes.Protocol, "protocol");
            values.Add(MessageActionTypes.WebAddress, "webaddress");

            MessageActionTypeValues = values;
        }
    }
}
