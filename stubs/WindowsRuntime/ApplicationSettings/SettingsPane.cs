// Stand-in for the Windows Runtime: Windows.UI.ApplicationSettings (the settings pane; Show raises CommandsRequested).
using System.Collections.Generic;
using Windows.Foundation;
using Windows.UI.Popups;

namespace Windows.UI.ApplicationSettings
{
    public sealed class SettingsCommand : IUICommand
    {
        public SettingsCommand(object settingsCommandId, string label, UICommandInvokedHandler handler)
        {
            Id = settingsCommandId;
            Label = label;
            Invoked = handler;
        }

        public string Label { get; set; }
        public UICommandInvokedHandler Invoked { get; set; }
        public object Id { get; set; }
    }

    public sealed class SettingsPaneCommandsRequest
    {
        private readonly List<SettingsCommand> _applicationCommands = new List<SettingsCommand>();

        internal SettingsPaneCommandsRequest()
        {
        }

        public IList<SettingsCommand> ApplicationCommands
        {
            get { return _applicationCommands; }
        }
    }

    public sealed class SettingsPaneCommandsRequestedEventArgs
    {
        internal SettingsPaneCommandsRequestedEventArgs(SettingsPaneCommandsRequest request)
        {
            Request = request;
        }

        public SettingsPaneCommandsRequest Request { get; private set; }
    }

    /// <summary>One pane per process. Choosing a shown command is calling command.Invoked(command).</summary>
    public sealed class SettingsPane
    {
        private static readonly SettingsPane s_current = new SettingsPane();
        private IReadOnlyList<SettingsCommand> _shownCommands = new SettingsCommand[0];

        private SettingsPane()
        {
        }

        public event TypedEventHandler<SettingsPane, SettingsPaneCommandsRequestedEventArgs> CommandsRequested;

        /// <summary>Host state: the commands the last Show listed.</summary>
        public IReadOnlyList<SettingsCommand> ShownCommands
        {
            get { return _shownCommands; }
        }

        public static SettingsPane GetForCurrentView()
        {
            return s_current;
        }

        public static void Show()
        {
            var request = new SettingsPaneCommandsRequest();
            // Without a handler the pane lists no commands.
            TypedEventHandler<SettingsPane, SettingsPaneCommandsRequestedEventArgs> handler = s_current.CommandsRequested;
            if (handler != null)
            {
                handler(s_current, new SettingsPaneCommandsRequestedEventArgs(request));
            }
            // The list is copied once, so commands added to the request later are not shown, and
            // each Show replaces the previous list.
            s_current._shownCommands = new List<SettingsCommand>(request.ApplicationCommands);
        }
    }
}
