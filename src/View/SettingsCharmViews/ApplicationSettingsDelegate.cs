using System.Threading.Tasks;

namespace Common.View.SettingsCharmViews
{
    /// <summary>
    /// Runs when the user picks a command in the settings pane.
    /// </summary>
    public delegate Task ApplicationSettingsDelegate();
}
