using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Model.Messaging
{
    /// <summary>
    /// Each message in the list is a EvritraMessage element with no namespace.
    /// </summary>
    [CollectionDataContract(ItemName = "EvritraMessage", Namespace = "")]
    public class MessageCollection : List<EvritraMessage>
    {
        #region Constructors
        #endregion
    }
}
