using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Model.Messaging
{
    /// <summary>
    /// This class is used to contain a collection of strings that are used as
    /// commands on the Evritra Metro App.
    /// For example, it could contain a URL to navigate to when a message is clicked.
    /// </summary>
    [CollectionDataContract(ItemName = "Command", Namespace = "")]
    public sealed class CommandCollection : List<MessageCommand>
    {
        #region Constructors
        #endregion
    }
}
