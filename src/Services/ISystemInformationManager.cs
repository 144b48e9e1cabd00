using System.Threading.Tasks;
using Common.Model;

namespace Common.Services
{
    /// <summary>
    /// Gives the information about this machine.
    /// </summary>
    public interface ISystemInformationManager
    {
        Task<MachineInformation> GetSystemInformationAsync();
        Task<MachineInformation> GetSystemInformationAsync(bool greedy);
    }
}
