using System.Runtime.Serialization;
using Common.Model.Messaging;

namespace Common.Model
{
    /// <summary>
    /// Root contract of the bundled settings file. The empty namespace lets the XML use unqualified
    /// element names.
    /// </summary>
    [DataContract (Name = "Lenovometrocustomdata", Namespace = "")]
    public sealed class CustomData
    {
        #region Constructors

        #endregion

        #region Properties

        /// <summary>
        /// The file name of the XML file that will be found within the appx
        /// </summary>
        public const string Filename = "custom.data";

        /// <summary>
        /// A const that represents the path of the directory that contains metadata
        /// </summary>
        public const string PackageMetaDataDirectory = "microsoft.system.package.metadata";

        /// <summary>
        /// With EmitDefaultValue false, a null section is left out when written instead of being
        /// emitted as a nil element.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "MachineInformation")]
        public MachineInformation MachineInformation
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false, Name = "EvritraMetroSubscription")]
        public EvritraMetroSubscriptionType EvritraMetroSubscription
        {
            get;
            set;
        }
        
        #endregion

    }
}
