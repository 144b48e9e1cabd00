/*
 * Pairs a policy value with the setting location it came from.
 */
using System;
using Common.Services.Settings;

namespace Common.Services.ActiveDirectory
{
    public class PolicyValue
    {
        public SettingLocation Location { get; set; }

        public Object Value { get; set; }

        /// <summary>
        /// A null Value reads as false; a non-null Value that is not a boxed bool throws
        /// InvalidCastException on the unboxing cast.
        /// </summary>
        public bool AsBool
        {
            get
            {
                var boolValue = false;
                if ( Value != null )
                {
                    boolValue = (bool)Value;
                }
                return boolValue;
            }
        }

        public PolicyValue( SettingLocation location, Object value )
        {
            Location = location;
            Value = value;
        }
    }
}
