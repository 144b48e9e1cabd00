using System.Threading.Tasks;
using Common.Model.Messaging;

namespace Common.Services.Messaging
{
    /// <summary>
    /// Keeps whether a message and its toast have been shown.
    /// </summary>
    public interface IMessageStateManager
    {
        Task<EvritraMessage.MessageStateCollection> GetMessageState(EvritraMessage message);
        Task<bool> SetHasToastBeenDisplayedAsync(EvritraMessage message, bool hasToastBeenDisplayed);
        Task<bool> SetHasBeenDisplayedAsync(EvritraMessage message, bool hasBeenDisplayed);
    }
}
