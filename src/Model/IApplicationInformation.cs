using System;
using Windows.UI;

namespace Common.Model
{
    /// <summary>
    /// Identity and branding of the application, handed in by the app through the service locator.
    /// </summary>
    public interface IApplicationInformation
    {
        string Title { get; }
        string Version { get; }
        Uri LogoImage { get; }
        Color PageTitleColor { get; }
        Uri SettingsBackgroundImage { get; }
        Uri SettingsPageLogoImage { get; }
    }
}
