using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Model;

namespace Common.Services
{
    /// <summary>
    /// Gives the hub its sections; the app hands one in.
    /// </summary>
    public interface ISectionFactory
    {
        Task<IEnumerable<ISection>> GetApplicableSectionsAsync();
    }
}
