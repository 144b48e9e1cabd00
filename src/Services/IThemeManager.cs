namespace Common.Services
{
    /// <summary>
    /// Picks the theme that fits the machine's brand.
    /// </summary>
    public interface IThemeManager
    {
        void ApplyBestTheme();
    }
}
