// Stand-in for the Windows Runtime: Windows.UI.Popups (a message dialog answers with its default command).
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.UI.Popups
{
    public delegate void UICommandInvokedHandler(IUICommand command);

    public interface IUICommand
    {
        UICommandInvokedHandler Invoked { get; set; }
        object Id { get; set; }
    }

    public sealed class UICommand : IUICommand
    {
        public UICommand(string label, UICommandInvokedHandler action, object commandId)
        {
            Invoked = action;
            Id = commandId;
        }

        public UICommandInvokedHandler Invoked { get; set; }
        public object Id { get; set; }
    }

    public sealed class MessageDialog
    {
        private readonly List<IUICommand> _commands = new List<IUICommand>();

        public MessageDialog(string content, string title)
        {
        }

        public uint DefaultCommandIndex { get; set; }
        public uint CancelCommandIndex { get; set; }

        public IList<IUICommand> Commands
        {
            get { return _commands; }
        }

        /// <summary>The user takes the default answer: the command at DefaultCommandIndex is invoked and returned (null if none).</summary>
        public Task<IUICommand> ShowAsync()
        {
            IUICommand command = DefaultCommandIndex < _commands.Count ? _commands[(int)DefaultCommandIndex] : null;
            if (command != null && command.Invoked != null)
            {
                command.Invoked(command);
            }
            return Task.FromResult(command);
        }
    }
}
