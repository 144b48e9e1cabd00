/*
 * Holds one message as a data contract whose elements are written in the fixed Order 0 to 9: id,
 * publisher, name, dates, category, priority, filter, actions and content. Identity rests on Id
 * alone, because Equals and GetHashCode both use it, so two messages with the same id match in
 * sets and dictionaries whatever their other fields hold. IsValid checks expiry and the required
 * parts, and MessageState carries display flags that the serializer does not write.
 */
using System;
using System.Runtime.Serialization;

namespace Common.Model.Messaging
{
    [DataContract(Name = "EvritraMessage", Namespace = "")]
    public sealed class EvritraMessage
    {
        #region Constructors

        /// <summary>
        /// Each parameterless instance gets a fresh random Guid, so messages built this way do not
        /// compare equal to one another.
        /// </summary>
        public EvritraMessage()
            : this(Guid.NewGuid())
        {
        }

        public EvritraMessage(Guid id)
        {
            this.Id = id;
        }

        #endregion

        #region Properties

        [DataMember(Name = "MessageId", Order = 0)]
        public Guid Id
        {
            get;
            set;
        }


        /// <summary>
        /// EmitDefaultValue false drops the element when Publisher is null, and IsRequired false
        /// lets a reader accept a message without it.
        /// </summary>
        [DataMember(Name = "Publisher", Order = 1, IsRequired = false, EmitDefaultValue = false)]
        public String Publisher
        {
            get;
            set;
        }

        [DataMember(Name = "FriendlyName", Order = 2, IsRequired = false, EmitDefaultValue = false)]
        public String FriendlyName
        {
            get;
            set;
        }

        [DataMember(Name = "DateCreated", Order = 3)]
        public MessageDateStamp DateCreated
        {
            get;
            set;
        }

        [DataMember(Name = "DateExpired", Order = 4)]
        public MessageDateStamp DateExpired
        {
            get;
            set;
        }

        [DataMember(Name = "MessageCategory", Order = 5)]
        public MessageType MessageCategory
        {
            get;
            set;
        }

        [DataMember(Name = "Priority", Order = 6)]
        public MessagePriority Priority
        {
            get;
            set;
        }

        [DataMember(Name = "MessageFilter", Order = 7)]
        public MessageFilter MessageFilter
        {
            get;
            set;
        }

        [DataMember(Name = "MessageActionList", Order = 8)]
        public MessageActionListType MessageActionList
        {
            get;
            set;
        }

        [DataMember(Name = "MessageContent", Order = 9)]
        public MessageContent MessageContent
        {
            get;
            set;
        }

        /// <summary>
        /// Has no DataMember, so under the data contract this state is neither written nor read and
        /// stays null unless set in code.
        /// </summary>
        public MessageStateCollection MessageState
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// True only when both stamps and the content exist and the expiry lies after the local
        /// current time. MessageDateStamp keeps only the day, so an expiry read from XML is
        /// midnight at the start of that day, and the message is already invalid for the whole of
        /// that day.
        /// </summary>
        public bool IsValid() 
        {
            return (DateExpired != null &&
                DateExpired.DateStamp > System.DateTime.Now &&
                DateCreated != null &&
                this.MessageContent != null);
        }


        #endregion
        public sealed override bool Equals(object obj)
        {
            Boolean returnValue = false;

            EvritraMessage that = obj as EvritraMessage;
            if (that != null)
            {
                // Other fields are ignored, so two instances with equal Id are equal even if their
                // content differs.
                returnValue = this.Id.Equals(that.Id);
            }

            return returnValue;
        }

        #region Overrides of Object

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion

        public class MessageStateCollection
        {
            public Boolean HasToastBeenDisplayed
            {
                get;
                set;
            }

            public Boolean HasBeenDisplayed
            {
                get;
                set;
            }

        }

    }
}
