using System;

namespace Common.Services.ActiveDirectory
{
    public class PolicyValue
    {
        public PolicyLocation Location { get; set; }

        public Object Value { get; set; }

        /// <summary>
        /// Null reads as false; a value that is not a boxed bool throws InvalidCastException.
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

        /// <summary>
        /// Value is stored as given, with no type check.
        /// </summary>
        public PolicyValue( PolicyLocation location, Object value )
        {
            Location = location;
            Value = value;
        }
    }
}
