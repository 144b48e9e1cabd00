// Stand-in for the Windows Runtime: Windows.Foundation.Collections.
using System.Collections.Generic;

namespace Windows.Foundation.Collections
{
    public interface IPropertySet : IDictionary<string, object>
    {
    }

    /// <summary>A property set kept in memory.</summary>
    public sealed class PropertySet : Dictionary<string, object>, IPropertySet
    {
    }
}
