using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Model.Messaging;

namespace Common.Services
{
    /// <summary>
    /// A store of the messages that apply to this machine.
    /// </summary>
    public interface IMessageRepository
    {
        Task<bool> AddMessageAsync(EvritraMessage newMessage);
        Task<bool> AddMultipleMessageAsync(MessageCollection newMssages);
        Task<EvritraMessage> GetMessageAsync(Guid id);
        Task<IEnumerable<EvritraMessage>> GetAllAsync();
        Task<bool> UpdateMessageAsync(EvritraMessage messageReplacement);
        Task<bool> DeleteMessageAsync(Guid id);
    }
}
