/*
 * Builds and shows a Windows MessageDialog whose buttons run actions supplied by the caller. Calls
 * go in order: Create resets the recorded commands and makes a new dialog, Add records a label, an
 * id and an action, and ShowAsync turns each record into a UICommand carrying that id. A pressed
 * button reaches one shared handler, which finds the record by id, runs its action and clears the
 * records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Popups;

namespace Common.Utilities.Ui
{
    public class MessageDialogeManager : IMessageDialogeManager
    {
        private class DialogItemInformation
        {
            public string Label { get; set;}
            public string Id { get; set; }
            public Action Action { get; set; }
        }

        /// <summary>
        /// This field is created lazily through the Commands property, so it is never read as null.
        /// </summary>
        private IList<DialogItemInformation> _commands;
        private MessageDialog _dialog;

        private IList<DialogItemInformation> Commands
        {
            get
            {
                if (_commands == null)
                {
                    _commands = new List<DialogItemInformation>();
                }
                return _commands;
            }
        }

        public void Create(string content, string title)
        {
            Commands.Clear();
            _dialog = new MessageDialog(content, title);
        }

        public void Add(string id, string label, Action action)
        {
            // Ids must be unique: an Add with an id already recorded is ignored, and so is an Add
            // with a null action.
            var existingDialogItem =
                Commands.Where(m => m.Id == id).FirstOrDefault();

            if (existingDialogItem == null && action != null)
            {
                // A null label or id is replaced with a default string.
                Commands.Add(new DialogItemInformation()
                                    {
                                        Label = label ?? string.Empty,
                                        Id = id ?? Guid.Empty.ToString(),
                                        Action = action
                                    });
            }
        }

        public async Task<bool> ShowAsync()
        {
            foreach (var command in Commands)
            {
                _dialog.Commands.Add(new UICommand(command.Label, new UICommandInvokedHandler(CommandInvokedHandler), command.Id));
            }

            // Index 0 makes the first added button both the Enter choice and the Escape choice.
            _dialog.DefaultCommandIndex = 0;
            _dialog.CancelCommandIndex = 0;

            await _dialog.ShowAsync();

            return true;
        }

        private void CommandInvokedHandler(IUICommand command)
        {
            // The id was set from the recorded string in ShowAsync, so the cast restores it for
            // the lookup.
            if (command != null && command.Id != null)
            {
                var id = command.Id as string;

                if (!string.IsNullOrWhiteSpace(id))
                {

                    var dialogItem =
                        Commands.Where(m => m.Id == id).FirstOrDefault();

                    dialogItem.Action.Invoke();

                    // Clearing drops every recorded action once one has run.
                    Commands.Clear();
                }
            }
        }
    }
}
