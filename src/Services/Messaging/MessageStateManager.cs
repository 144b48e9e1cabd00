/*
 * Reads and writes two flags for each message in the local settings store: whether it has been
 * displayed and whether its toast has been shown. They sit in the same per-id subcontainer that
 * LocalSettingsMessageRepository uses for the message chunks, so deleting a message there also
 * removes its flags. The setters compare the new value with the message's in-memory MessageState
 * and write to storage only when it differs. They then update that state so it matches what was
 * stored.
 */
using System;
using System.Threading.Tasks;
using Common.Model.Messaging;
using Common.Services.Settings;
using Common.Utilities.Logging;
using Common.Utilities;

namespace Common.Services.Messaging
{
    public class MessageStateManager : IMessageStateManager
    {
        private ILowLevelSettingsAgent _settingsAgent;
        public MessageStateManager()
        {
            _settingsAgent = new LowLevelSettingsAgent();
        }

        public Task<EvritraMessage.MessageStateCollection> GetMessageState(EvritraMessage message)
        {
            string path = GetPathForMessage(message);
            var messageState  = new EvritraMessage.MessageStateCollection
            {
                HasBeenDisplayed = false,
                HasToastBeenDisplayed = false
            };

            // A missing value keeps its false default. A stored value that is not a bool throws on
            // the cast, and the exception is swallowed, so a flag read before the failure keeps
            // its value and the rest stay false.
            try
            {
                var hasBeenDisplayed = _settingsAgent.GetContainerValue(path, MessageSettingKeys.HasBeenDisplayed);
                if (hasBeenDisplayed != null)
                {
                    messageState.HasBeenDisplayed = (bool) hasBeenDisplayed;
                }

                var hasBeenToasted = _settingsAgent.GetContainerValue(path, MessageSettingKeys.HasBeenToasted);
                if (hasBeenToasted != null)
                {
                    messageState.HasToastBeenDisplayed = (bool) hasBeenToasted;
                }
            }
            catch (Exception)
            {
                //swallow
            }

            return Task.FromResult(messageState);
        }

        public Task<bool> SetHasToastBeenDisplayedAsync(EvritraMessage message, bool hasToastBeenDisplayed)
        {
            var dataIsSet = false;
            // A null message or null MessageState returns false without writing.
            if(message != null && message.MessageState != null)
            {
                // When the in-memory flag already matches, true is returned without reading or
                // writing storage.
                if (message.MessageState.HasToastBeenDisplayed != hasToastBeenDisplayed)
                {
                    var pathForMessage = GetPathForMessage(message);

                    dataIsSet = _settingsAgent.SetContainerValue(pathForMessage, MessageSettingKeys.HasBeenToasted, hasToastBeenDisplayed);
                    if (dataIsSet)
                    {
                        // The in-memory flag changes only after a successful write, so a failed
                        // write leaves both storage and MessageState as they were.
                        message.MessageState.HasToastBeenDisplayed = hasToastBeenDisplayed;
                    }
                }
                else
                {
                    dataIsSet = true;
                }
            }
            return Task.FromResult(dataIsSet);
        }

        public Task<bool> SetHasBeenDisplayedAsync(EvritraMessage message, bool hasBeenDisplayed)
        {
            var dataIsSet = false;
            if (message != null && message.MessageState != null)
            {
                // Same rules as the toast setter, applied to the displayed flag.
                if (message.MessageState.HasBeenDisplayed != hasBeenDisplayed)
                {
                    var pathForMessage = GetPathForMessage(message);

                    dataIsSet = _settingsAgent.SetContainerValue(pathForMessage, MessageSettingKeys.HasBeenDisplayed, hasBeenDisplayed);

                    if (dataIsSet)
                    {
                        message.MessageState.HasBeenDisplayed = hasBeenDisplayed;
                    }
                }
                else
                {
                    dataIsSet = true;
                }

            }
            return Task.FromResult(dataIsSet);
        }

        private string GetPathForMessage(EvritraMessage message)
        {
            string path = string.Empty;
            if (message != null)
            {
                // Must match the path LocalSettingsMessageRepository builds, so the flags are
                // stored next to the message's chunks.
                path = String.Format("{0}/{1}", MessageSettingKeys.ContainerName, message.Id.ToString());
            }
            return path;
        }

        private static class MessageSettingKeys
        {
            public static readonly string ContainerName = "ApplicableMessageRepository";
            public static readonly string MessageValueKey = "Message";
            public static readonly string HasBeenDisplayed = "HasBeenDisplayed";
            public static readonly string HasBeenToasted = "HasBeenToasted";
        }
    }
}
