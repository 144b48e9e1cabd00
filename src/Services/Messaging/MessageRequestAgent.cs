/*
 * Fetches one message by id from a remote channel. The on-demand channel's base URL is looked up
 * through the subscription agent and kept for later calls, then a file named after the id is
 * requested and deserialized. The content languages of the result are then filtered by
 * MachineEligibilityFilter. Any exception along the way yields null.
 */
using System;
using System.Threading.Tasks;


using Common.Utilities.Logging;
using Common.Utilities;
using Common.Model.Messaging;
using Common.Utilities.Wrappers.Network;

namespace Common.Services.Messaging
{
    public class MessageRequestAgent : IMessageRequestAgent
    {
        /// <summary>
        /// Set after the first lookup that returns a channel; while no channel has been found it
        /// stays empty, and the lookup is tried again on the next request.
        /// </summary>
        private string onDemandChannelBaseUrl;

        private static readonly string messageLocationFormat = "{0}/{1}_msg.xml";

        private IWebRequestAgent _webRequestAgent;
        private IWebSubscriptionAgent _subscriptionAgent;

        public MessageRequestAgent(IWebRequestAgent webRequestAgent, IWebSubscriptionAgent subscriptionAgent)
        {
            if (webRequestAgent != null && subscriptionAgent != null)
            {
                this._webRequestAgent = webRequestAgent;
                this._subscriptionAgent = subscriptionAgent;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public async Task<EvritraMessage> RequestMessageAsync(Guid id)
        {
            EvritraMessage resultantMessage = null;

            try
            {
                var uriForMessage = await GetLocationForMessage(id);
                var serializedResult = await _webRequestAgent.GetResponseAsync(uriForMessage);

                if (serializedResult != null)
                {
                    var messageResult = SimpleSerializer.Deserialize<EvritraMessage>(serializedResult);
                    if (messageResult != null)
                    {
                        resultantMessage = MachineEligibilityFilter.FilterMessageContentLanguages(messageResult);
                    }
                }
            }
            catch (Exception)
            {
                //swallowing, returning null
            }

            return resultantMessage;
        }

        private async Task<Uri> GetLocationForMessage(Guid idOfMessage)
        {
            if (string.IsNullOrEmpty(onDemandChannelBaseUrl))
            {
                var onDemandChannel = await _subscriptionAgent.GetOnDemandChannelAsync();
                if (onDemandChannel != null)
                {
                    onDemandChannelBaseUrl = onDemandChannel.BaseUrl;
                    // Trailing slashes and backslashes are trimmed so the format's own slash is
                    // not doubled: a base ending in "/msgs/" gives "/msgs/<guid>_msg.xml".
                    onDemandChannelBaseUrl = onDemandChannelBaseUrl.TrimEnd(new char[] { '/', '\\' });
                }
            }

            var filePath = string.Format(messageLocationFormat, onDemandChannelBaseUrl, idOfMessage);
            return new Uri(filePath);
        }

    }
}
