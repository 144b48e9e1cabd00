/*
 * Serializes a list of MessageActionType items, each as a MessageAction element with no namespace.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Model.Messaging
{
    [CollectionDataContract(ItemName = "MessageAction", Namespace = "")]
    public sealed class MessageActionListType : List<MessageActionType>
    {
        #region Constructors

        #endregion
    }
}
