/*
 * Holds a setting's raw value together with a record of where it came from, and converts it to
 * bool, string or int on request. Each conversion first tries a direct cast of Value, then falls
 * back to a cast of the key's DefaultValue, and otherwise returns the type's default. The fallback
 * and failure cases overwrite Location, so reading a value also changes where it is reported to
 * come from. No conversion lets an exception escape.
 */
namespace Common.Services.Settings
{
    public class LocationAwareSettingValue
    {
        public object Value { get; set; }
        public SettingLocation Location { get; set; }

        public bool AsBool()
        {
            // Uses a freshly constructed key, so the fallback depends on whatever DefaultValue
            // such a key starts with.
            return AsBool(new SettingKey());
        }

        public bool AsBool(SettingKey key)
        {
            bool val = false;
            bool parsedValue = false;
            try
            {
                if (Value != null)
                {
                    try
                    {
                        // Unboxing only succeeds for a boxed bool. A string "true" or an int 1
                        // throws, and the empty catch moves on to the default value. For example,
                        // Value = 1 with DefaultValue = true returns true and sets Location to
                        // DefaultValue.
                        val = (bool)Value;
                        parsedValue = true;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                if (!parsedValue && key.DefaultValue != null)
                {
                    try
                    {
                        val = (bool)key.DefaultValue;
                        Location = SettingLocation.DefaultValue;
                        parsedValue = true;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                // Neither source held a bool, so Location becomes None and false is returned. When
                // Value itself succeeded, Location keeps whatever it was set to.
                if (!parsedValue)
                {
                    Location = SettingLocation.None;
                }
            }
            catch (System.Exception)
            { }
            return val;
        }

        public string AsString()
        {
            return AsString(new SettingKey());
        }

        public string AsString(SettingKey key)
        {
            string val = null;
            bool parsedValue = false;
            try
            {
                if (Value != null)
                {
                    try
                    {
                        // This is a reference cast, so any non-string Value, such as a boxed 5,
                        // throws and is skipped rather than converted to text.
                        val = (string)Value;
                        parsedValue = true;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                if (!parsedValue && key.DefaultValue != null)
                {
                    try
                    {
                        val = (string)key.DefaultValue;
                        Location = SettingLocation.DefaultValue;
                        parsedValue = true;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                if (!parsedValue)
                {
                    Location = SettingLocation.None;
                }
            }
            catch (System.Exception)
            { }
            return val;
        }

        public int AsInteger()
        {
            return AsInteger(new SettingKey());
        }

        public int AsInteger(SettingKey key)
        {
            int val = 0;
            bool parsedValue = false;
            try
            {
                if (Value != null)
                {
                    try
                    {
                        // Unboxing needs an exact int, so a boxed long or double falls through to
                        // the default value even when its number would fit.
                        val = (int)Value;
                        parsedValue = true;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                if (!parsedValue && key.DefaultValue != null)
                {
                    try
                    {
                        val = (int)key.DefaultValue;
                        Location = SettingLocation.DefaultValue;
                        parsedValue = true;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                if (!parsedValue)
                {
                    Location = SettingLocation.None;
                }
            }
            catch (System.Exception)
            { }
            // Returns 0 when neither source holds an int, with Location set to None.
            return val;
        }
    }
}
