using System.Threading.Tasks;
using Common.Model;

namespace Common.Services.SystemInformation
{
    /// <summary>
    /// One source of the information about this machine.
    /// </summary>
    public interface IMachineInformationAgent
    {
        Task<bool> AreDependenciesPresent();
        Task<MachineInformation> GetMachineInformationAsync();
        Task<bool> SaveMachineInformationAsync(MachineInformation machineInformation);
    }
}
