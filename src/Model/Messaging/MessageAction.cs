/*
 * Pairs an action type with its command collection as a data contract, writing ActionType and
 * Commands as elements of those names.
 */
using System.Runtime.Serialization;

namespace Common.Model.Messaging
{
    [DataContract(Name = "MessageFilter", Namespace = "")]
    public sealed class MessageAction
    {
        #region Properties

        [DataMember(Name = "ActionType")]
        public MessageActionTypes ActionType
        {
            get;
            set;
        }

        [DataMember(Name = "Commands")]
        public CommandCollection Commands
        {
            get;
            set;
        }

        #endregion
    }
}
