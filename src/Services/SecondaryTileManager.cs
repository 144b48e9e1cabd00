using Common.Model;
using System;
using System.Threading.Tasks;
using Windows.UI.StartScreen;

namespace Common.Services
{
    /// <summary>
    /// Contains implementaion-specific methods to perform operations on WIndows 8 secondary tile
    /// </summary>
    public sealed class SecondaryTileManager : ISecondaryTileManager
    {
        /// <summary>
        /// Checks for the existence of given section as a live tile in Windows 8 UI
        /// </summary>
        /// <param name="section">
        /// The section whose existence needs to be determined
        /// </param>
        /// <returns>
        /// True if the section is present as a live tile. False otherwise
        /// </returns>
        public async Task<bool> DoesTileExist(ISection section)
        {
            if (section == null)
            {
                throw new ArgumentNullException("ISection object null. Cannot determine SecondaryTile existence");
            }
            SecondaryTile tile = await GetSecondaryTile(section);
            return tile != null;
        }

        /// <summary>
        /// Creates a tile on the Windows 8 UI
        /// </summary>
        /// <param name="section">
        /// The section corresponding to the tile that has to be created
        /// </param>
        /// <returns>
        /// True on successful creation. False otherwise
        /// </returns>
        public async Task<bool> CreateSecondaryTile(ISection section)
        {
            // Stays false when a tile for this section is already pinned, so callers cannot tell
            // that case apart from a declined pin request.
            bool isCreated = false;
            if (section == null)
            {
                throw new ArgumentNullException("ISection object null. Cannot create SecondaryTile");
            }
            // A section needs an ID, a title and a square logo. Wide and small logos are optional.
            if ((String.IsNullOrEmpty(section.ID)) || (String.IsNullOrEmpty(section.Title)) || (section.SecondaryTileImage == null))
            {
                throw new NullReferenceException("Required objects missing from ISection. Cannot create SecondaryTile");
            }
            // Skips creation if a tile with this section's ID already exists, so the same section
            // never gets two tiles.
            bool isTilePresent = await DoesTileExist(section);
            if (!isTilePresent)
            {
                // The section ID serves as both the tile ID and the activation arguments. The
                // title serves as both the short name and the display name.
                SecondaryTile tile = new SecondaryTile(section.ID,
                                                       section.Title,
                                                       section.Title,
                                                       section.ID,
                                                       TileOptions.ShowNameOnLogo | TileOptions.ShowNameOnWideLogo,
                                                       section.SecondaryTileImage);
                //Free form tile specific code
                #region Windows 8 Specific
                if (section.SecondaryTileWideImage != null)
                {
                    tile.WideLogo = section.SecondaryTileWideImage;
                }
                if (section.SecondaryTileSmallImage != null)
                {
                    tile.SmallLogo = section.SecondaryTileSmallImage;
                }
                #endregion Windows 8 Specific

                // Asks the user through the system pin prompt. The result is false if the user
                // dismisses it.
                isCreated = await tile.RequestCreateAsync();
            }
            return isCreated;
        }

        /// <summary>
        /// Removes a tile from Windows 8 UI if present
        /// </summary>
        /// <param name="section">
        /// The section corresponding to the tile that has to be removed
        /// </param>
        /// <returns>
        /// True if delete succeeds. False otherwise
        /// </returns>
        public async Task<bool> RemoveSecondaryTile(ISection section)
        {
            // Stays false when no matching tile exists, the same as when the user declines the
            // unpin request.
            bool isDeleted = false;
            if (section == null)
            {
                throw new ArgumentNullException("ISection object null. Cannot delete SecondaryTile");
            }
            SecondaryTile tile = await GetSecondaryTile(section);
            if (tile != null)
            {
                // Asks the user to confirm unpinning through the system prompt.
                isDeleted = await tile.RequestDeleteAsync();
            }
            return isDeleted;
        }

        /// <summary>
        /// Gets/Finds the secondary tile corresponding to the section
        /// </summary>
        /// <param name="section">
        /// The section corresponding to the tile that needs to be found
        /// </param>
        /// <returns>
        /// The secondary tile corresponding to the given section
        /// </returns>
        private async Task<SecondaryTile> GetSecondaryTile(ISection section)
        {
            if (section == null)
            {
                throw new ArgumentNullException("ISection object null. Cannot find SecondaryTile");
            }
            // Queries the Start screen on every call and lists only this package's secondary
            // tiles. Tiles match by exact, case-sensitive ID, and the first match is returned.
            var tiles = await SecondaryTile.FindAllForPackageAsync();
            foreach (SecondaryTile tile in tiles)
            {
                if (section.ID == tile.TileId)
                {
                    return tile;
                }
            }
            return null;
        }
    }
}
