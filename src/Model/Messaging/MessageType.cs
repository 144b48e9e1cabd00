namespace Common.Model.Messaging
{
    /// <summary>
    /// The category of a message. Written by name in the message XML; advertisements never go to
    /// the live tile.
    /// </summary>
    public enum MessageType
    {
        CriticalAlert,
        InAppAdvertisement
    }
}
