using Windows.UI;
using Windows.UI.Xaml;

namespace Common.Model
{
    /// <summary>
    /// The badge shown on a section's tile.
    /// </summary>
    public interface ISectionBadge
    {
        string Content { get; }
        Color Color { get; }
        Visibility Visible { get; }
    }
}
