/*
 * Holds a badge's text, color and visibility as plain settable properties.
 */
using Windows.UI;
using Windows.UI.Xaml;

namespace Common.Model
{
    public class SectionBadge : ISectionBadge
    {
        public string Content { get; set; }
        public Color Color { get; set; }
        /// <summary>
        /// Typed as the XAML Visibility enum rather than a bool.
        /// </summary>
        public Visibility Visible { get; set; }
    }
}
