// Stand-in for the Windows Runtime: Windows.ApplicationModel.Resources (strings read from a .resw file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Windows.ApplicationModel.Resources
{
    public sealed class ResourceLoader
    {
        private readonly Dictionary<string, string> _strings;

        /// <summary>Reads &lt;program folder&gt;/&lt;name&gt;.resw, e.g. "Common/Resources" reads Common/Resources.resw.</summary>
        public ResourceLoader(string name)
        {
            XDocument resw = XDocument.Load(Path.Combine(AppContext.BaseDirectory, name + ".resw"));
            _strings = resw.Root.Elements("data")
                .ToDictionary(data => (string)data.Attribute("name"), data => (string)data.Element("value") ?? string.Empty);
        }

        /// <summary>Empty for a missing key.</summary>
        public string GetString(string resource)
        {
            string value;
            return _strings.TryGetValue(resource, out value) ? value : string.Empty;
        }
    }
}
