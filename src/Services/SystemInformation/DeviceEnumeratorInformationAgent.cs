/*
 * Reads the machine's manufacturer and model details from Plug and Play device container
 * properties. It asks the system for three named properties and copies those found on one specific
 * container into a MachineInformation. It has no dependencies to check and cannot save.
 */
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

            // Each container comes back with the requested property keys filled in where the
            // device provides them.
            var containers = await PnpObject.FindAllAsync(PnpObjectType.DeviceContainer, pkeys);

            foreach (var container in containers)
            {
                // Only the container with this fixed Id contributes; all others are ignored.
                if (container.Id == "{00000000-0000-0000-FFFF-FFFFFFFFFFFF}")
                {
                    foreach (var kvp in container.Properties)
                    {
                        object manufacturer = null,
                            modelnumber = null,
                            modelname = null;

                        string manufacturerkey = "System.Devices.Manufacturer";
                        string modelnamekey = "System.Devices.ModelName";
                        string modelnumberkey = "System.Devices.ModelNumber";
                        // TryGetValue leaves the value null when a property is absent, so the
                        // matching field keeps its earlier value and may end up null in the
                        // result.
                        container.Properties.TryGetValue(manufacturerkey, out manufacturer);
                        container.Properties.TryGetValue(modelnamekey, out modelname);
                        container.Properties.TryGetValue(modelnumberkey, out modelnumber);

                        if (manufacturer != null)
                        {
                            realManufacturer = manufacturer.ToString();
                        }
                        // The model number is stored as Family and the model name as MTM.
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

            return new MachineInformation()
            {
                Family = family,
                MTM = mtm,
                Manufacturer = realManufacturer
            };
        }

        public Task<bool> SaveMachineInformationAsync(MachineInformation machineInformation)
        {
            throw new NotSupportedException();
        }
    }
}
