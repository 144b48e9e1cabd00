using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Model.Messaging;

namespace Common.Services.Messaging
{
    /// <summary>
    /// The application's message subscription: its channels and the sections to hide.
    /// </summary>
    public interface IWebSubscriptionAgent
    {
        string ApplicationName { get; set; }

        Task<IEnumerable<SubscriptionChannel>> GetChannelsAsync();
        Task<SubscriptionChannel> GetOnDemandChannelAsync();
        Task<IEnumerable<HideSectionType>> GetHideSectionsAsync();
    }
}
