/*
 * Adds app-defined entries to the system settings pane and shows the chosen one in a side popup.
 * AddSetting stores each new SettingsCommand with its callback. The constructor subscribes
 * CommandsRequested, so every time the pane opens it lists the stored commands. Picking one routes
 * through the shared handler, which looks the command up and runs its callback. The callback can
 * then call SetPageTitle and DisplayControl to fill and open the popup. Opening and closing the
 * popup are reported to the navigation manager.
 */
using Common.Model;
using Common.Services;
using Common.Services.ServiceLocator;
using Common.Utilities.Logging;
using System;
using System.Collections.Generic;
using Windows.UI.ApplicationSettings;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace Common.View.SettingsCharmViews
{
    public sealed partial class ApplicationSettingsPopup : UserControl
    {
        /// <summary>
        /// Keys are the command objects handed to the pane; HandleCommandSelected looks up the
        /// object the pane passes back.
        /// </summary>
        private Dictionary<SettingsCommand, ApplicationSettingsDelegate> m_commands;
        private UICommandInvokedHandler m_handler;
        private INavigationManager _navigationManager;

        public ApplicationSettingsPopup()
        {
            this.InitializeComponent();

            IApplicationInformation applicationInformation = ServiceManager.GetInstance().Resolve<IApplicationInformation>();
            _navigationManager = ServiceManager.GetInstance().Resolve<INavigationManager>();

            RootGrid.Background = new SolidColorBrush(applicationInformation.PageTitleColor);
            GridBackground.ImageSource = new BitmapImage() { UriSource = applicationInformation.SettingsBackgroundImage };
            m_commands = new Dictionary<SettingsCommand, ApplicationSettingsDelegate>();
            // One handler serves every command; it finds the right callback by looking up the
            // command it is given.
            m_handler = new UICommandInvokedHandler(HandleCommandSelected);

            Window.Current.SizeChanged += WindowSizeChanged;

            SettingsPane pane = SettingsPane.GetForCurrentView();
            pane.CommandsRequested += CommandsRequested;
        }

        public void AddSetting(string settingID, string displayText, ApplicationSettingsDelegate commandCallback)
        {
            // A blank id or text, or a null callback, is logged and rejected before anything is
            // stored.
            if (String.IsNullOrWhiteSpace(settingID) || String.IsNullOrWhiteSpace(displayText) || commandCallback == null)
            {
                Logger.Log(LogSeverity.Error, "ApplicationSettingsPopup AddSetting argument null");
                throw new ArgumentException("Argument to AddApplicationSetting null");
            }

            SettingsCommand CharmSetting = new SettingsCommand(settingID, displayText, m_handler);
            m_commands.Add(CharmSetting, commandCallback);
        }

        public void DisplayControl(FrameworkElement control)
        {
            ContentBorder.Child = null;
            ContentBorder.Child = control;
            SettingsPopup.IsOpen = true;
        }

        public void SetPageTitle(string title)
        {
            PageTitle.Text = title;
        }

        private void PopupOpened(object sender, object e)
        {
            _navigationManager.PopupOpened();

            SettingsPopup.SetValue(Canvas.TopProperty, 0);
            // Left is the window width minus the popup width, which puts the popup against the
            // right edge: a 1366 window and a 346 popup give 1020.
            SettingsPopup.SetValue(Canvas.LeftProperty, (Window.Current.Bounds.Width - SettingsPopup.Width));
            RootGrid.Height = Window.Current.Bounds.Height;

            PopupOpenedStoryboard.Begin();
        }

        private void PopupClosed(object sender, object e)
        {
            PopupClosedStoryboard.Begin();
            _navigationManager.PopupClosed();
        }

        private void BackButtonClick(object sender, RoutedEventArgs e)
        {
            SettingsPopup.IsOpen = false;
            // Back closes this popup and shows the system settings pane again.
            SettingsPane.Show();
        }

        private void WindowSizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            // Position and height are worked out only in PopupOpened, so a resize closes the popup
            // instead of leaving it sized for the old window.
            SettingsPopup.IsOpen = false;
        }

        private void CommandsRequested(SettingsPane sender, SettingsPaneCommandsRequestedEventArgs args)
        {
            if (args == null || args.Request == null)
            {
                throw new ArgumentOutOfRangeException("Argument to CommandsRequested null or incorrect");
            }

            // Every stored command is offered each time the pane asks.
            foreach (var command in m_commands.Keys)
            {
                args.Request.ApplicationCommands.Add(command);
            }
        }

        private void HandleCommandSelected(IUICommand command)
        {
            SettingsCommand charmCommand = command as SettingsCommand;
            if (charmCommand != null)
            {
                ApplicationSettingsDelegate commandCallback;
                // An unknown command leaves the callback null, so nothing runs.
                m_commands.TryGetValue(charmCommand, out commandCallback);
                if (commandCallback != null)
                {
                    commandCallback();
                }
            }
        }
    }
}
