/*
 * Holds a message's tile and toast payloads as Tile1 and Toast1 elements. Each is a CDataField, so
 * the markup inside is written as CDATA.
 */
using System.Runtime.Serialization;

namespace Common.Model.Messaging
{
    [DataContract(Name = "MessageContent", Namespace = "")]
    public sealed class MessageContent
    {
        #region Public Properties

        [DataMember(Name = "Tile1")]
        public CDataField Tile
        {
            get;
            set;
        }

        [DataMember(Name = "Toast1")]
        public CDataField Toast
        {
            get;
            set;
        }
        #endregion
    }
}
