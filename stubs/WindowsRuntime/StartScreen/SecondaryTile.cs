// Stand-in for the Windows Runtime: Windows.UI.StartScreen (secondary tiles; a pin or unpin prompt is accepted).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.UI.StartScreen
{
    [Flags]
    public enum TileOptions
    {
        ShowNameOnLogo = 1,
        ShowNameOnWideLogo = 2
    }

    public sealed class SecondaryTile
    {
        private static readonly List<SecondaryTile> s_pinned = new List<SecondaryTile>();

        public SecondaryTile(string tileId, string shortName, string displayName, string arguments,
            TileOptions tileOptions, Uri logoReference)
        {
            TileId = tileId;
            ShortName = shortName;
            DisplayName = displayName;
            Arguments = arguments;
            TileOptions = tileOptions;
            Logo = logoReference;
        }

        public string TileId { get; set; }
        public string ShortName { get; set; }
        public string DisplayName { get; set; }
        public string Arguments { get; set; }
        public TileOptions TileOptions { get; set; }
        public Uri Logo { get; set; }
        public Uri WideLogo { get; set; }
        public Uri SmallLogo { get; set; }

        /// <summary>The package's pinned tiles.</summary>
        public static Task<IReadOnlyList<SecondaryTile>> FindAllForPackageAsync()
        {
            lock (s_pinned)
            {
                return Task.FromResult<IReadOnlyList<SecondaryTile>>(s_pinned.ToArray());
            }
        }

        /// <summary>Pins the tile (it replaces a pinned tile with the same id).</summary>
        public Task<bool> RequestCreateAsync()
        {
            lock (s_pinned)
            {
                s_pinned.RemoveAll(tile => tile.TileId == TileId);
                // The caller's own object is stored, so later changes to its properties show at
                // once in FindAllForPackageAsync; Windows applies them only through UpdateAsync.
                s_pinned.Add(this);
            }
            return Task.FromResult(true);
        }

        public Task<bool> RequestDeleteAsync()
        {
            lock (s_pinned)
            {
                s_pinned.RemoveAll(tile => tile.TileId == TileId);
            }
            return Task.FromResult(true);
        }
    }
}
