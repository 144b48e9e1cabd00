/*
 * Keeps a collection of messages in one file inside a dedicated subfolder and serves all reads
 * from an in-memory cache filled on first load. Each public add, get, update and delete goes
 * through LoadMessagesFromFileAsync, changes the returned collection, and then rewrites the whole
 * file with SaveMessagesToFileAsync. EnsureProperLocation runs before any file access and
 * redirects the folder wrapper into the subfolder once per instance. A successful load from a
 * readable file, and each successful save, broadcasts a MessageRepositoryUpdated notification
 * through the MvvmLight default messenger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using Common.EventCommunication;

using Common.Model.Messaging;
using Common.Utilities;
using Common.Utilities.Wrappers.Storage;

namespace Common.Services
{
    public sealed class SingleFileMessageRepository : IMessageRepository
    {
        internal const string MessageFileName = "Messages.xml";
        public const string ApplicableMessageFolderName = "ApplicableMessages";

        /// <summary>
        /// Set once the folder check has run, so the name comparison and folder creation happen at
        /// most once per instance.
        /// </summary>
        private bool _properLocationEnsured;
        /// <summary>
        /// Null until the first successful load. Afterwards callers get this same instance and edit
        /// it in place, so the file is not read again.
        /// </summary>
        private MessageCollection _messagesCache;
        private IStorageFolderWrapper _storageFolder;


		public SingleFileMessageRepository(IStorageFolderWrapper storageFolder)
		{
            // A null folder is rejected here, so later members can use the field without checking
            // it.
            if (storageFolder == null) throw new ArgumentException();

            _storageFolder = storageFolder;
        }

        public async Task<bool> AddMessageAsync(EvritraMessage newMessage)
        {
            if (newMessage == null) return false;

            // A single message is wrapped in a one-item collection so that both add methods share
            // the same load, append and save path.
            MessageCollection messages = new MessageCollection();
            messages.Add(newMessage);

			return await AddMultipleMessageAsync(messages);
        }

        public async Task<bool> AddMultipleMessageAsync(MessageCollection newMssages)
        {
            bool result = false;

            try
            {
				if (newMssages != null && newMssages.Any())
				{
					MessageCollection oldMessages = await LoadMessagesFromFileAsync();
					// AddRange appends straight onto the cached collection, before the save runs.
					oldMessages?.AddRange(newMssages);

					result = await SaveMessagesToFileAsync(oldMessages);
				}
			}
			catch (Exception)
			{
				result = false;
			}

			return result;
        }

        public async Task<EvritraMessage> GetMessageAsync(Guid id)
        {
            MessageCollection messages = await LoadMessagesFromFileAsync();
            return messages.FirstOrDefault(m => m.Id.Equals(id));
        }

        public async Task<bool> DeleteMessageAsync(Guid id)
        {
			bool result = false;

			MessageCollection messages = await LoadMessagesFromFileAsync();
			// RemoveAll drops every message with this id. The file is only rewritten when at least
			// one message was removed; otherwise the result stays false.
			int removedCount = messages.RemoveAll(m => m.Id.Equals(id));

			if (removedCount > 0)
				result = await SaveMessagesToFileAsync(messages);

			return result;
        }

        public async Task<IEnumerable<EvritraMessage>> GetAllAsync()
        {
            return await LoadMessagesFromFileAsync();
        }

        public async Task<bool> UpdateMessageAsync(EvritraMessage messageReplacement)
        {
			bool result = false;

			// A replacement whose id is Guid.Empty is never looked up, and the method returns
			// false.
			if (messageReplacement.Id != Guid.Empty)
			{
				var messages = await LoadMessagesFromFileAsync();

				var toUpdate = messages.FirstOrDefault(x => x.Id.Equals(messageReplacement.Id));
				if (toUpdate != null)
				{
					// Removing and then re-adding moves the updated message to the end of the
					// collection.
					messages.Remove(toUpdate);
					messages.Add(messageReplacement);

					result = await SaveMessagesToFileAsync(messages);
				}
			}

			return result;
		}

        private async Task<MessageCollection> LoadMessagesFromFileAsync()
        {
            if (_messagesCache == null)
            {
                await EnsureProperLocation();
				MessageCollection repository = new MessageCollection();
				try
				{
					string filename = GetFilenameForMessages();
					string fileContents = await _storageFolder.GetFileContentsAsync(filename);

					// An empty or whitespace-only file leaves the new, empty collection in place.
					if (!string.IsNullOrWhiteSpace(fileContents))
					{
						repository = SimpleSerializer.Deserialize<MessageCollection>(fileContents);
					}

					// When deserialization yields null, the cache stays null, so this call returns
					// null and the next call reads the file again.
					if (repository != null)
					{
						_messagesCache = repository;
						RaiseModificationEVent();
					}
				}
				catch (FileNotFoundException)
				{
					// A missing file starts an empty cache without raising the update event.
					_messagesCache = new MessageCollection();
				}
            }

            return _messagesCache;
        }

        private async Task<bool> SaveMessagesToFileAsync(MessageCollection messages)
        {
            bool result = false;

            try
            {
                await EnsureProperLocation();
                string serialized = SimpleSerializer.Serialize(messages);

                if (!string.IsNullOrWhiteSpace(serialized))
                {
                    // ReplaceExisting overwrites the file with the full serialized collection on
                    // every save.
                    result = await _storageFolder.WriteFileContentsAsync(GetFilenameForMessages(), serialized, CreationCollisionOption.ReplaceExisting);
                }

                // The cache is swapped and listeners are notified only after the write reports
                // success.
                if (result)
                {
                    _messagesCache = messages;
                    RaiseModificationEVent();
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        private string GetFilenameForMessages()
        {
            return MessageFileName;
        }

        private async Task EnsureProperLocation()
        {
            if (!_properLocationEnsured)
            {
                // A wrapper whose folder name already matches is used as it is. Otherwise the
                // subfolder is opened or created, and it replaces the wrapper for all later calls.
                if (_storageFolder.Name != ApplicableMessageFolderName)
                {
                    _storageFolder = await _storageFolder.CreateFolderAsync(ApplicableMessageFolderName, CreationCollisionOption.OpenIfExists);
                }

                _properLocationEnsured = true;
            }
        }

        private void RaiseModificationEVent()
        {
            MessageRepositoryUpdated message = new MessageRepositoryUpdated();
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<MessageRepositoryUpdated>(message);
        }
    }
}
