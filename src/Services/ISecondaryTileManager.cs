using System.Threading.Tasks;
using Common.Model;

namespace Common.Services
{
    /// <summary>
    /// Pins and unpins sections as secondary tiles.
    /// </summary>
    public interface ISecondaryTileManager
    {
        Task<bool> DoesTileExist(ISection section);
        Task<bool> CreateSecondaryTile(ISection section);
        Task<bool> RemoveSecondaryTile(ISection section);
    }
}
