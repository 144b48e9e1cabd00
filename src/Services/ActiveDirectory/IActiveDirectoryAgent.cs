using System.Threading.Tasks;

namespace Common.Services.ActiveDirectory
{
    /// <summary>
    /// Settings given by directory policy and preference.
    /// </summary>
    public interface IActiveDirectoryAgent
    {
        Task<bool> RefreshSettingsAsync();
    }
}
