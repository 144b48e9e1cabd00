using Common.Model;
using System;
using System.Threading.Tasks;
using Windows.Devices.Enumeration.Pnp;

namespace Common.Services.SystemInformation
{
    public sealed class DeviceEnumeratorInformationAgent : IMachineInformationAgent
    {
        public Task<bool> AreDependenciesPresent()
        {
            return Task.FromResult<bool>(true);
        }

        public async Task<MachineInformation> GetMachineInformationAsync()
        {
            string realManufacturer = null,
                mtm = null,
                family = null;
            var pkeys = new string[]
                {
                    "System.Devices.Manufacturer",
                    "System.Devices.ModelName",
                    "System.Devices.ModelNumber"
                };

            // Requests only the three listed properties for every device container on the system.
            var firmwareList = await PnpObject.FindAllAsync(PnpObjectType.DeviceContainer, pkeys);

            foreach (var firmware in firmwareList)
            {
                // Only this container id is used for the maker and model values; all other
                // containers are skipped.
                if (firmware.Id == "{00000000-0000-0000-FFFF-FFFFFFFFFFFF}")
                {
                    // The same three lookups repeat for each property entry and give the same
                    // result every time, so the values end up as they would after a single pass.
                    foreach (var kvp in firmware.Properties)
                    {
                        object manufacturer = null,
                            modelnumber = null,
                            modelname = null;

                        string manufacturerkey = "System.Devices.Manufacturer";
                        string modelnamekey = "System.Devices.ModelName";
                        string modelnumberkey = "System.Devices.ModelNumber";
                        firmware.Properties.TryGetValue(manufacturerkey, out manufacturer);
                        firmware.Properties.TryGetValue(modelnamekey, out modelname);
                        firmware.Properties.TryGetValue(modelnumberkey, out modelnumber);

                        if (manufacturer != null)
                        {
                            realManufacturer = manufacturer.ToString();
                        }
                        // The model number feeds Family and the model name feeds MTM.
                        if (modelnumber != null)
                        {
                            family = modelnumber.ToString();
                        }
                        if (modelname != null)
                        {
                            mtm = modelname.ToString();
                        }
                    }
                }
            }

            // Any field stays null when the matching container or property is not found.
            MachineInformation deviceInfo = new MachineInformation()
            {
                Family = family,
                MTM = mtm,
                Manufacturer = realManufacturer
            };
            return deviceInfo;
        }

        public Task<bool> SaveMachineInformationAsync(MachineInformation machineInformation)
        {
            throw new NotSupportedException();
        }
    }
}
