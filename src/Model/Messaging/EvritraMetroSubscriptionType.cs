/*
 * Groups a subscription's channel list and hidden-section list. Both are optional elements, so
 * either can be absent, and then null, after reading.
 */
using System.Runtime.Serialization;

namespace Common.Model.Messaging
{
    [DataContract(Name = "EvritraMetroSubscription", Namespace = "")]
    public class EvritraMetroSubscriptionType
    {
        [DataMember(Name = "ChannelList", Order = 0, IsRequired = false)]
        public ChannelListType ChannelList
        {
            get;
            set;
        }

        [DataMember(Name = "SectionList", Order = 0, IsRequired = false)]
        public SectionListType SectionList
        {
            get;
            set;
        }
    }
}
