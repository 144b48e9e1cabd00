/*
 * Defines the object shape that XmlSerializer maps the AD settings XML onto. An EvritraSettings
 * root holds AppSettings entries for packages, each with four optional ADSettings sections made of
 * named Container elements. Each container carries a mixed list of int, string and multi-string
 * settings, told apart by element name.
 */
using Common.Services.Settings;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Common.Services.ActiveDirectory
{
    [XmlRoot("EvritraSettings")]
    [DataContract(Namespace = "")]
    public class EvritraSettings
    {
        [XmlAttribute("ReqdVersion")]
        public string ReqdVersion;

        [XmlElement("AppSettings")]
        public AppSettings[] AppSettings; 
    }

    [DataContract(Namespace = "")]
    public class AppSettings
    {
        [XmlAttribute("PackageName")]
        public string PackageName { get; set; }

        [XmlElement("ComputerPolicies")]
        public ADSettings ComputerPolicies { get; set; }

        [XmlElement("UserPolicies")]
        public ADSettings UserPolicies { get; set; }

        [XmlElement("ComputerPreferences")]
        public ADSettings ComputerPreferences { get; set; }

        [XmlElement("UserPreferences")]
        public ADSettings UserPreferences { get; set; }
    }
        
    // examples:
    // ComputerPolicies
    // ComputerPreferences
    // UserPolicies       
    // UserPreferences
    [DataContract(Namespace = "")]
    public class ADSettings
    {                
        [XmlElement("Container")]
        public Container[] Containers{ get; set; }
    }

    [DataContract(Namespace = "")]
    public class Container
    {
        /// <summary>
        /// The container's name comes from its value attribute, not from a Name attribute, and
        /// FindSettingMatch compares it with SettingKey.ContainerName.
        /// </summary>
        [XmlAttribute("value")]
        public string Name { get; set; }

        /// <summary>
        /// With no element name given, each type maps to an element named after its class
        /// (IntSetting, StringSetting or MultistringSetting), and the serializer creates the
        /// matching subclass for each one.
        /// </summary>
        [XmlElement 
        (Type = typeof(MultistringSetting)),
        XmlElement 
        (Type = typeof(StringSetting)),
        XmlElement 
        (Type = typeof(IntSetting))]
        public ADSetting[] ADSettingsList;
    }

    public abstract class ADSetting
    {
        [XmlAttribute("Name")]
        public String Name { get; set; }
    }

    [DataContract(Namespace = "")]
    public class IntSetting : ADSetting
    {
        /// <summary>
        /// Stays -1 when the XML omits the Value attribute, and a bool lookup reads -1 as true.
        /// </summary>
        private int _value = -1;
        [XmlAttribute]
        public int Value
        {
            get { return _value; }
            set { _value = value; }

        }
    }

    [DataContract(Namespace = "")]
    public class StringSetting : ADSetting
    {
        private String _value = "";
        [XmlAttribute]
        public String Value
        {
            get { return _value; }
            set { _value = value; }

        }
    }

    [DataContract(Namespace = "")]
    public class MultistringSetting : ADSetting
    {
        private String[] _value;

        /// <summary>
        /// Filled from repeated Item child elements.
        /// </summary>
        [XmlElement("Item")]
        public String[] Items
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
