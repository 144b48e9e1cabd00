/*
 * Serves messages to callers by combining two dependencies: the repository stores messages and is
 * read for lookups and target queries or written for saves and deletion, while the request agent
 * fetches a message by id, which is then persisted. Every public method catches any exception,
 * logs it at exception severity and returns a fallback (null, an empty list or false), so failures
 * never reach the caller. Lookups load the full repository contents and filter them in memory.
 */
using Common.Model.Messaging;
using Common.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Common.Services.Messaging
{
    public class MessageManager : IMessageManager
    {
        private readonly IMessageRequestAgent _messageRequestAgent;
	    private readonly IMessageRepository _messageRepository;

        /// <summary>
        /// Both dependencies are required, and passing null for either one throws before any field
        /// is set.
        /// </summary>
        public MessageManager(IMessageRepository messageRepository, IMessageRequestAgent messageRequestAgent)
        {
            if (messageRepository == null || messageRequestAgent == null)
            {
                throw new ArgumentNullException("MessageManager dependency is null");
            }
            _messageRepository = messageRepository;
            _messageRequestAgent = messageRequestAgent;
        }
        #region IMessage Implementation

        /// <summary>
        /// Get EvritraMessage based on given id
        /// </summary>
        /// <param name="id">The Evritra message id we're looking for</param>
        public async Task<EvritraMessage> GetMessageAsync(Guid id)
        {
            EvritraMessage message = null;
            try
            {
                if (_messageRepository != null)
                {
                    // Fetches every stored message and picks the first whose Id matches. When none
                    // match, or the repository throws, null is returned.
                    IEnumerable<EvritraMessage> list = await _messageRepository.GetAllAsync();
                    message = list.FirstOrDefault(x => x.Id.Equals(id));
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogSeverity.Exception, "Error while getting message with MessageManager", ex);
            }
            return message;
        }

        /// <summary>
        /// Get list of Evritra messages based on a EvritraMessage's MessageFilter Target
        /// </summary>
        public async Task<IEnumerable<EvritraMessage>> GetMessagesAsync(string target)
        {
            List<EvritraMessage> list = new List<EvritraMessage>();
            try
            {
                // A null, empty or whitespace-only target skips the repository entirely and yields
                // an empty list.
                if (!string.IsNullOrWhiteSpace(target))
                {
                    if (_messageRepository != null)
                    {
                        IEnumerable<EvritraMessage> messages = await _messageRepository.GetAllAsync();
                        // Matching ignores case, so a target of "sections_registration.register"
                        // selects a message whose filter targets "Sections_Registration.Register".
                        list.AddRange(messages.Where(x => x.MessageFilter.Target.Equals(target, StringComparison.OrdinalIgnoreCase)));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogSeverity.Exception, "Error while getting messages via target in the MessageManager", ex);
            }
            return list;
        }

        /// <summary>
        /// Request new Evritra messages based on the message id
        /// </summary>
        /// <param name="id">Evritra message id</param>
        public async Task<EvritraMessage> AddMessageAsync(Guid id)
        {
	        EvritraMessage message = null;
            try
            {
                if (_messageRequestAgent != null && _messageRepository != null)
                {
                    // The agent supplies the message, and only a non-null result is handed to the
                    // repository for storage.
                    message = await _messageRequestAgent.RequestMessageAsync(id);
                    if (message != null)
                    {
                        bool saved = await _messageRepository.AddMessageAsync(message);
                        // A failed save clears the result, so a non-null return means the message
                        // was both obtained and stored.
                        if (!saved)
                        {
                            message = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogSeverity.Exception, "Error while requesting new message with MessageManager", ex);
            }
            return message;
        }

        /// <summary>
        /// Delete a Evritra message based on the message id
        /// </summary>
        /// <param name="id">Evritra message id</param>
        public async Task<bool> RemoveMessageAsync(Guid id)
        {
            bool deleted = false;
            try
            {
                if (_messageRepository != null)
                {
                    // Passes back the repository's own success flag; false is also returned when
                    // the call throws.
                    deleted = await _messageRepository.DeleteMessageAsync(id);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogSeverity.Exception, "Error while removing message with MessageManager", ex);
            }
            return deleted;
        }

	    #endregion IMessage Implementation
    }
}
