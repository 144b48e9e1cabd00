// Stand-in for the Windows Runtime: Windows.Devices.Enumeration.Pnp (the root device container, from the DMI values Linux shows).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Windows.Devices.Enumeration.Pnp
{
    /// <summary>
    /// Only device containers exist here; Windows also enumerates devices and device interfaces,
    /// which this enum does not name.
    /// </summary>
    public enum PnpObjectType
    {
        DeviceContainer
    }

    public sealed class PnpObject
    {
        private const string RootContainerId = "{00000000-0000-0000-FFFF-FFFFFFFFFFFF}";

        private static readonly Dictionary<string, string> DmiFiles = new Dictionary<string, string>
        {
            { "System.Devices.Manufacturer", "sys_vendor" },
            { "System.Devices.ModelName", "product_name" },
            { "System.Devices.ModelNumber", "product_version" }
        };

        private PnpObject(string id, IReadOnlyDictionary<string, object> properties)
        {
            Id = id;
            Properties = properties;
        }

        public string Id { get; private set; }
        public IReadOnlyDictionary<string, object> Properties { get; private set; }

        /// <summary>
        /// Device containers: only the root one, with the requested properties read from the DMI
        /// folder (DMI_FOLDER, else /sys/class/dmi/id). A missing file leaves its key out.
        /// </summary>
        public static Task<PnpObjectCollection> FindAllAsync(PnpObjectType type, IEnumerable<string> requestedProperties)
        {
            var objects = new List<PnpObject>();
            if (type == PnpObjectType.DeviceContainer)
            {
                string folder = Environment.GetEnvironmentVariable("DMI_FOLDER");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = "/sys/class/dmi/id";
                }
                var properties = new Dictionary<string, object>();
                // Requested names other than these three are skipped, so a result never holds them
                // even where Windows would report them.
                foreach (string key in requestedProperties.Where(DmiFiles.ContainsKey))
                {
                    string file = Path.Combine(folder, DmiFiles[key]);
                    if (File.Exists(file))
                    {
                        properties[key] = File.ReadAllText(file).Trim();
                    }
                }
                objects.Add(new PnpObject(RootContainerId, properties));
            }
            return Task.FromResult(new PnpObjectCollection(objects));
        }
    }

    public sealed class PnpObjectCollection : ReadOnlyCollection<PnpObject>
    {
        internal PnpObjectCollection(IList<PnpObject> objects)
            : base(objects)
        {
        }
    }
}
