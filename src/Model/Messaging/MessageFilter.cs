using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Model.Messaging
{
    /// <summary>
    /// Who a message is for: the target it is shown in, and the machines it applies to. An absent
    /// or empty list does not restrict the message and stays null after reading.
    /// </summary>
    [DataContract(Name = "MessageFilter", Namespace = "")]
    public sealed class MessageFilter
    {
        #region Properties

        [DataMember(Name = "Target", Order = 0)]
        public String Target
        {
            get;
            set;
        }

        [DataMember(Name = "BrandList", Order = 1, IsRequired = false, EmitDefaultValue = false)]
        public List<NegatableBrand> BrandList
        {
            get;
            set;
        }

        [DataMember(Name = "SubBrandList", Order = 2, IsRequired = false, EmitDefaultValue = false)]
        public List<NegatableString> SubBrandList
        {
            get;
            set;
        }

        [DataMember(Name = "CountryList", Order = 3, IsRequired = false, EmitDefaultValue = false)]
        public List<NegatableString> CountryList
        {
            get;
            set;
        }

        [DataMember(Name = "FamilyList", Order = 4, IsRequired = false, EmitDefaultValue = false)]
        public List<NegatableString> FamilyList
        {
            get;
            set;
        }

        [DataMember(Name = "LangList", Order = 5, IsRequired = false, EmitDefaultValue = false)]
        public List<String> LangList
        {
            get;
            set;
        }

        [DataMember(Name = "MtmList", Order = 6, IsRequired = false, EmitDefaultValue = false)]
        public List<NegatableString> MtmList
        {
            get;
            set;
        }

        #endregion
    }
}
