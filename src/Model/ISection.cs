using System;
using Windows.UI;

namespace Common.Model
{
    /// <summary>
    /// A section of the hub, as given by the app's section factory.
    /// </summary>
    public interface ISection
    {
        string ID { get; }
        string Title { get; }
        string Description { get; }
        Type HomePage { get; }
        bool CanUserHide { get; }
        Color BackgroundColor { get; }
        Uri BackgroundImage { get; }
        Uri BackgroundImageMini { get; }
        ISectionBadge Badge { get; }
        Uri SecondaryTileImage { get; }
        Uri SecondaryTileWideImage { get; }
        Uri SecondaryTileSmallImage { get; }
    }
}
