/*
 * Names the list of subscription channels ChannelList for data-contract serialization, writing
 * each SubscriptionChannel as a Channel element.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Model.Messaging
{
    [CollectionDataContract(ItemName = "Channel", Namespace = "", Name = "ChannelList")]
    public class ChannelListType : List<SubscriptionChannel>
    {
        #region Constructors
        #endregion
    }
}
