/*
 * Declares message access by Guid id: getting, adding and removing one message, and getting all
 * messages for a target string, each asynchronous.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Model.Messaging;

namespace Common.Services.Messaging
{
    /// <summary>
    /// Fetches, keeps and removes messages.
    /// </summary>
    public interface IMessageManager
    {
        Task<EvritraMessage> GetMessageAsync(Guid id);
        Task<IEnumerable<EvritraMessage>> GetMessagesAsync(string target);
        Task<EvritraMessage> AddMessageAsync(Guid id);
        Task<bool> RemoveMessageAsync(Guid id);
    }
}
