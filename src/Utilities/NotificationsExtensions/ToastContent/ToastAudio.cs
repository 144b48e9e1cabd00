/*
 * Holds a toast's audio settings: which sound content to play and whether it loops, rejecting
 * content values outside the ToastAudioContent enum.
 */
namespace Common.Utilities.NotificationsExtensions.ToastContent
{
    /// <inheritDoc/>
    internal sealed class ToastAudio : IToastAudio
    {
        private ToastAudioContent m_Content;
        /// <summary>
        /// Defaults to false, so audio does not loop until Loop is set.
        /// </summary>
        private bool m_Loop;

        /// <inheritdoc/>
        internal ToastAudio()
        {
        }

        /// <inheritdoc/>
        public ToastAudioContent Content
        {
            get
            {
                return m_Content;
            }

            set
            {
                // A cast integer matching no enum member is rejected here, leaving the previous
                // content unchanged.
                if (!System.Enum.IsDefined(typeof(ToastAudioContent), value))
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }

                m_Content = value;
            }
        }

        /// <inheritdoc/>
        public bool Loop
        {
            get
            {
                return m_Loop;
            }

            set
            {
                m_Loop = value;
            }
        }
    }
}
