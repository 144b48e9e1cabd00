// Stand-in for the Windows Runtime: Windows.System.UserProfile (the user's language from CultureInfo).
using System.Collections.Generic;
using System.Globalization;

namespace Windows.System.UserProfile
{
    public static class GlobalizationPreferences
    {
        /// <summary>The current UI culture, e.g. "en-US"; "en-US" for the invariant culture.</summary>
        public static IReadOnlyList<string> Languages
        {
            get
            {
                string name = CultureInfo.CurrentUICulture.Name;
                return new[] { string.IsNullOrEmpty(name) ? "en-US" : name };
            }
        }
    }
}
