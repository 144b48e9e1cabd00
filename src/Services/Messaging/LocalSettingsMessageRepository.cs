/*
 * Stores messages in the local settings store under one container, with one subcontainer per
 * message id, and keeps them in an in-memory collection. LoadMessages fills that collection from
 * storage on first use and deletes subcontainers it cannot rebuild. Every later public call reads
 * or edits that same cached collection. A write serializes the message, splits it into chunks
 * small enough for a settings value, stores the chunks and then a chunk count, and updates the
 * cache. Successful adds, updates and deletes send a MessageRepositoryUpdated notice through the
 * MVVM Light default messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Model.Messaging;
using Common.Services.Settings;
using Common.Utilities.Logging;
using Common.Utilities;
using GalaSoft.MvvmLight.Messaging;
using Common.EventCommunication;

namespace Common.Services.Messaging
{
    public class LocalSettingsMessageRepository : IMessageRepository
    {
        private readonly ILowLevelSettingsAgent _settingsAgent;
        /// <summary>
        /// Built once by LoadMessages and then edited in place by SetMessageAsync and
        /// DeleteMessageAsync; nothing in this class clears it, so it is not re-read from storage
        /// after the first load.
        /// </summary>
        private MessageCollection _messagesCache;

        public LocalSettingsMessageRepository()
        {
            _settingsAgent = new LowLevelSettingsAgent();
        }

        /// <summary>
        /// A failure is logged and returned as false, and no notice is sent.
        /// </summary>
        public async Task<bool> AddMessageAsync(EvritraMessage newMessage)
        {
            var setResult = await this.SetMessageAsync(newMessage);
            if (setResult)
            {
                NotifySubscribersOfChange();
            }
            else
            {
                Logger.Log(LogSeverity.Error, "Unable to save message into repository");
            }
            return setResult;
        }

        /// <summary>
        /// Returns false for a null or empty collection. Later messages are still tried after one
        /// fails, and the result is true only if every save succeeded; each successful save sends
        /// its own change notice.
        /// </summary>
        public async Task<bool> AddMultipleMessageAsync(MessageCollection newMssages)
        {
            var overallResult = false;
            if (newMssages != null && newMssages.Any())
            {
                overallResult = true;
                foreach (var m in newMssages)
                {
                    var saveResult = await AddMessageAsync(m);
                    overallResult = overallResult && saveResult;
                }
            }
            return overallResult;
        }

        public Task<EvritraMessage> GetMessageAsync(Guid id)
        {
            EvritraMessage messageResult = null;
            var allMessages = LoadMessages();
            if (allMessages != null && allMessages.Any())
            {
                messageResult = allMessages.FirstOrDefault(m => m.Id.Equals(id));
            }
            return Task.FromResult(messageResult);
        }

        public Task<bool> DeleteMessageAsync(Guid id)
        {
            var deleteResult = false;
            var messages = LoadMessages();

            // With an empty cache nothing is deleted from storage, even if a subcontainer for the
            // id exists there.
            if (messages != null && messages.Any())
            {
                // Storage is deleted before the cache entry, and the result is true only if that
                // delete succeeded and a cached message had the id. The flags MessageStateManager
                // keeps in the same subcontainer go with it.
                var localContainerResult = _settingsAgent.DeleteSubContainer(RepositorySettings.ContainerName, id.ToString());
                if (localContainerResult)
                {
                    var deletedItems = messages.RemoveAll(m => m.Id.Equals(id));
                    deleteResult = deletedItems > 0;
                }
            }

            if (deleteResult)
            {
                NotifySubscribersOfChange();
            }

            return Task.FromResult(deleteResult);
        }

        public Task<IEnumerable<EvritraMessage>> GetAllAsync()
        {
            var messages = LoadMessages();
            // Hands back the cached collection itself, so later adds and deletes show up in it.
            return Task.FromResult(messages as IEnumerable<EvritraMessage>);
        }

        public async Task<bool> UpdateMessageAsync(EvritraMessage messageReplacement)
        {
            var setResult = await this.SetMessageAsync(messageReplacement);
            if (setResult)
            {
                NotifySubscribersOfChange();
            }
            return setResult;
        }

        private void NotifySubscribersOfChange()
        {
            var updateMessage = new MessageRepositoryUpdated();
            Messenger.Default.Send(updateMessage);
        }

        private string GetPathForMessage(EvritraMessage message)
        {
            string path = string.Empty;
            if (message != null)
            {
                // Container name, a slash, then the hyphenated Guid text; MessageStateManager
                // builds the same path, so both classes share one subcontainer per message.
                path = String.Format("{0}/{1}", RepositorySettings.ContainerName, message.Id.ToString());
            }

            return path;
        }

        private Task<bool> SetMessageAsync(EvritraMessage newMessage)
        {
            bool result = false;
            var messages = LoadMessages();
            if (messages != null)
            {
                var messageAsString = this.SerializeMessage(newMessage);
                // 6 × 1024 bytes at the 2 bytes per character that SplitByByteCount measures is
                // 3072 characters, so a 7000-character message becomes chunks of 3072, 3072 and
                // 856, stored as Message_0, Message_1 and Message_2.
                var messageChunks = SplitByByteCount(messageAsString, 1024*6);
                
                bool setAllChunksResult = false;
                // An empty serialized string gives no chunks, so nothing is stored and the result
                // is false.
                if (messageChunks != null && messageChunks.Any())
                {
                    setAllChunksResult = true;
                    var chunkCounter = 0;
                    foreach (var chunk in messageChunks)
                    {
                        var chunkKey = RepositorySettings.MessageValueKey + "_" + chunkCounter;
                        setAllChunksResult = setAllChunksResult && _settingsAgent.SetContainerValue(GetPathForMessage(newMessage), chunkKey, chunk);
                        chunkCounter++;
                        // Stops at the first failed write; chunks already written stay, but no
                        // count is written and the cache is left unchanged.
                        if (!setAllChunksResult)
                        {
                            break;
                        }
                    }

                    if (setAllChunksResult)
                    {
                        // Written last; it limits how many chunks LoadMessages reads, so if an
                        // update has fewer chunks than before, the leftover higher-numbered chunks
                        // are ignored.
                        _settingsAgent.SetContainerValue(GetPathForMessage(newMessage), RepositorySettings.ChunkCountKey, chunkCounter);
                    }
                }

                if (setAllChunksResult)
                {
                    if (messages.Any())
                    {
                        // Removing by id first makes this an upsert, so an update replaces the
                        // cached copy instead of adding a duplicate.
                        messages.RemoveAll(x => x.Id.Equals(newMessage.Id));
                    }

                    messages.Add(newMessage);
                    result = true;
                }
            }
            return Task.FromResult(result);
        }

        private EvritraMessage DeSerializeMessage(string messageAsString)
        {
            EvritraMessage result = null;

            if (!string.IsNullOrEmpty(messageAsString))
            {
                result = SimpleSerializer.Deserialize<EvritraMessage>(messageAsString);
            }

            return result;
        }

        private string SerializeMessage(EvritraMessage message)
        {
            return SimpleSerializer.Serialize<EvritraMessage>(message);
        }

        private MessageCollection LoadMessages()
        {
            if (_messagesCache == null)
            {
                // Each subcontainer is rebuilt by joining chunks Message_0 up to ChunkCount minus
                // one, in order, and deserializing the joined text.
                MessageCollection loadedMessages = new MessageCollection();
                var allChildContainers = _settingsAgent.GetSubContainers(RepositorySettings.ContainerName);

                List<string> invalidObjects = new List<string>(); //containers that can no longer be deserialized or don't have proper values

                foreach (var childContainer in allChildContainers)
                {
                    var fullPath = RepositorySettings.ContainerName + "/" + childContainer;
                    var messageAsString = String.Empty;
                    // A missing or non-int count leaves the text empty, which marks the
                    // subcontainer invalid below.
                    var chunkCountAsInt = _settingsAgent.GetContainerValue(fullPath, RepositorySettings.ChunkCountKey) as int?;

                    if (chunkCountAsInt.HasValue && chunkCountAsInt > 0)
                    {
                        for (int i = 0; i < chunkCountAsInt; i++)
                        {
                            var chunkKey = RepositorySettings.MessageValueKey + "_" + i;
                            var chunk = _settingsAgent.GetContainerValue(fullPath, chunkKey) as string;
                            // Missing or blank chunks are skipped, and the remaining chunks are
                            // joined without them.
                            if (!string.IsNullOrWhiteSpace(chunk))
                            {
                                messageAsString += chunk;
                            }
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(messageAsString))
                    {
                        var message = DeSerializeMessage(messageAsString);

                        // Text that deserializes to null is neither loaded nor marked invalid, so
                        // its subcontainer stays in storage.
                        if (message != null)
                        {
                            if (message.IsValid())
                            {
                                loadedMessages.Add(message);
                            }
                            else
                            {
                                invalidObjects.Add(childContainer);
                            }
                        }

                    }
                    else
                    {
                        invalidObjects.Add(childContainer);
                    }
                }

                // Deletion takes place after the loop over child containers has finished, and it
                // also removes any display flags stored there.
                foreach (var id in invalidObjects)
                {
                    _settingsAgent.DeleteSubContainer(RepositorySettings.ContainerName, id);
                }

                if (loadedMessages != null)
                {
                    _messagesCache = loadedMessages;
                }
            }
            return _messagesCache ?? new MessageCollection();
        }

        private static IEnumerable<string> SplitByByteCount(string text, int byteCount)
        {
            // Encoding.Unicode is UTF-16, so this is 2 bytes per character; it converts the byte
            // limit into a character count.
            int characterSize = System.Text.Encoding.Unicode.GetByteCount("a");
            List<string> splitItems = new List<string>();
            for (int i = 0; i < text.Length;)
            {
                // Takes a full chunk or the remaining tail, whichever is shorter; an empty string
                // skips the loop and returns an empty list.
                int subStrLength = System.Math.Min(byteCount / characterSize, text.Length - i);
                splitItems.Add(text.Substring(i, subStrLength));
                i += subStrLength;
            }
            return splitItems;
        }

        private static class RepositorySettings
        {

            public static readonly string ContainerName = "ApplicableMessageRepository";
            public static readonly string MessageValueKey = "Message";
            public static readonly string ChunkCountKey = "ChunkCount";
        }
    }
}
