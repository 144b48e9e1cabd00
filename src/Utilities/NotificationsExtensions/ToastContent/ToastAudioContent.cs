namespace Common.Utilities.NotificationsExtensions.ToastContent
{
    /// <summary>
    /// The sounds a toast can play.
    /// </summary>
    public enum ToastAudioContent
    {
        Default = 0,
        Mail,
        SMS,
        IM,
        Reminder,
        LoopingCall,
        LoopingCall2,
        LoopingAlarm,
        LoopingAlarm2,
        Silent
    }
}
