namespace Common.Model.Messaging
{
    /// <summary>
    /// The kind of a message action. Other is 0, the value an unknown token reads as.
    /// </summary>
    public enum MessageActionTypes
    {
        Other = 0,
        Protocol,
        WebAddress
    }
}
