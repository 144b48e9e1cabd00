/*
 * Supplies the library with the app's identity, its three hub sections and the home page type.
 * ExampleApplicationInformation returns fixed values, and its Uri getters build a new object on
 * every read. ExampleSection copies its constructor arguments into settable properties and derives
 * a description, a badge and a tile image path from them. ExampleSectionFactory hands the hub one
 * fixed list of those sections through an already completed task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Model;
using Common.Services;
using Common.View;
using Windows.UI;
using Windows.UI.Xaml;

namespace Example
{
    /// <summary>
    /// The app's identity, as the app hands it to the library.
    /// </summary>
    public sealed class ExampleApplicationInformation : IApplicationInformation
    {
        public string Title
        {
            get { return "Example Hub"; }
        }

        public string Version
        {
            get { return "1.0"; }
        }

        /// <summary>
        /// Each read builds a new Uri; the ms-appx scheme points at a file packaged with the app,
        /// here under Assets.
        /// </summary>
        public Uri LogoImage
        {
            get { return new Uri("ms-appx:///Assets/Logo.png"); }
        }

        public Uri SettingsBackgroundImage
        {
            get { return new Uri("ms-appx:///Assets/SettingsBackground.png"); }
        }

        public Uri SettingsPageLogoImage
        {
            get { return new Uri("ms-appx:///Assets/SettingsLogo.png"); }
        }

        public Color PageTitleColor
        {
            // Alpha 255 with red, green and blue at 255 is opaque white.
            get { return Color.FromArgb(255, 255, 255, 255); }
        }
    }

    /// <summary>
    /// A hub section of the app.
    /// </summary>
    public sealed class ExampleSection : ISection
    {
        /// <summary>
        /// A null badge is stored as the badge's Content unchanged, and the badge stays Visible
        /// with a Transparent color either way; Description is derived, so the title "Messages"
        /// gives "Messages section".
        /// </summary>
        public ExampleSection(string id, string title, bool canUserHide, Type homePage, string badge)
        {
            ID = id;
            Title = title;
            Description = title + " section";
            CanUserHide = canUserHide;
            HomePage = homePage;
            Badge = new SectionBadge { Content = badge, Visible = Visibility.Visible, Color = Colors.Transparent };
            SecondaryTileImage = new Uri("ms-appx:///Assets/" + id + ".png");
        }

        public string ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public Type HomePage { get; set; }
        public bool CanUserHide { get; set; }
        /// <summary>
        /// The constructor never sets this property or the properties after it except Badge and
        /// SecondaryTileImage, so they keep their defaults, and the Uri ones stay null.
        /// </summary>
        public Color BackgroundColor { get; set; }
        public Uri BackgroundImage { get; set; }
        public Uri BackgroundImageMini { get; set; }
        public ISectionBadge Badge { get; set; }
        public Uri SecondaryTileImage { get; set; }
        public Uri SecondaryTileWideImage { get; set; }
        public Uri SecondaryTileSmallImage { get; set; }
    }

    /// <summary>
    /// The app's three sections: one the user may not hide, one with a badge, and one whose home
    /// page is the library's embedded web browser page.
    /// </summary>
    public sealed class ExampleSectionFactory : ISectionFactory
    {
        /// <summary>
        /// Built once for each factory instance: "Welcome" is the one section the user cannot hide,
        /// "Messages" has no home page (null) and the badge text " 12 " with its spaces kept, and
        /// "Support" opens EmbeddedWebBrowserPage.
        /// </summary>
        private readonly IEnumerable<ISection> _sections = new List<ISection>
        {
            new ExampleSection("Welcome", "Welcome", false, typeof(ExampleHomePage), null),
            new ExampleSection("Messages", "Messages", true, null, " 12 "),
            new ExampleSection("Support", "Support", true, typeof(EmbeddedWebBrowserPage), null),
        };

        public Task<IEnumerable<ISection>> GetApplicableSectionsAsync()
        {
            // Returns the same list instance on every call, wrapped in a completed task, so an
            // await on it finishes without yielding.
            return Task.FromResult(_sections);
        }
    }

    /// <summary>
    /// The app's home page.
    /// </summary>
    public sealed class ExampleHomePage : CommonPageBase
    {
    }
}
