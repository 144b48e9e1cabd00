// Stand-in for the Windows Runtime: Windows.Globalization (the user's region from RegionInfo).
using System.Globalization;

namespace Windows.Globalization
{
    public sealed class GeographicRegion
    {
        /// <summary>The current region's code; "US" where the invariant culture gives "IV".</summary>
        public string CodeTwoLetter
        {
            get
            {
                string code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
                return code == "IV" ? "US" : code;
            }
        }
    }
}
