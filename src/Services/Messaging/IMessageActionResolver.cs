using System.Threading.Tasks;
using Common.Model.Messaging;

namespace Common.Services.Messaging
{
    /// <summary>
    /// Picks the action of a message that fits this machine's country.
    /// </summary>
    public interface IMessageActionResolver
    {
        Task<MessageActionType> ResolveActionAsync(EvritraMessage message);
        Task<MessageActionType> ResolveActionAsync(MessageActionListType actions);
    }
}
