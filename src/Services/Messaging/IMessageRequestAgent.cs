using System;
using System.Threading.Tasks;
using Common.Model.Messaging;

namespace Common.Services.Messaging
{
    /// <summary>
    /// Gets a message by its id.
    /// </summary>
    public interface IMessageRequestAgent
    {
        Task<EvritraMessage> RequestMessageAsync(Guid id);
    }
}
