/*
 * Serializes the hidden sections as a HideSectionList element holding one HideSection element per
 * HideSectionType.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Model.Messaging
{
    [CollectionDataContract(ItemName = "HideSection", Namespace = "", Name = "HideSectionList")]
    public class SectionListType : List<HideSectionType>
    {
        #region Constructors
        #endregion
    }
}
