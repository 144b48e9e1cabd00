namespace Common.Model.Messaging
{
    /// <summary>
    /// How urgent a message is. Written by name in the message XML.
    /// </summary>
    public enum MessagePriority
    {
        Low,
        Medium,
        High
    }
}
