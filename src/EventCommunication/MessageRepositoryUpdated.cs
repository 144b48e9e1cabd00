using GalaSoft.MvvmLight.Messaging;

namespace Common.EventCommunication
{
    /// <summary>
    /// A basic MVVM Light message that signals that the repository was updated.
    /// The message itself contains no information besides the fact that an update occurred.
    /// </summary>
    public class MessageRepositoryUpdated : MessageBase
    {
        /// <summary>
        /// A parameterless message; subscribers only learn that an update happened and must re-read
        /// the repository.
        /// </summary>
        public MessageRepositoryUpdated()
        {
        }
    }
}
