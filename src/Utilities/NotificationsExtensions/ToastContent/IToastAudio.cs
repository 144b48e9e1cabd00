namespace Common.Utilities.NotificationsExtensions.ToastContent
{
    /// <summary>
    /// The sound a toast plays.
    /// </summary>
    public interface IToastAudio
    {
        ToastAudioContent Content { get; set; }
        bool Loop { get; set; }
    }
}
