/*
 * UI tests for the settings charm. Constructing CommonSettingsContent registers About and Settings
 * commands on the process-wide settings pane. ShowPane, Choose and Page stand in for the user:
 * they open the pane, invoke a command, and read the page held in the popup's ContentBorder part.
 * The tests cover where the flyout is placed and what each page shows, and the binding of the
 * usage-stats toggle to the settings store. They also cover a directory policy disabling the
 * Settings page, argument checks and closing in ApplicationSettingsPopup, and the About page
 * links. Each test starts with TestHost.Start, whose returned services are used for the
 * assertions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Common.Services.ActiveDirectory;
using Common.Services.Settings;
using Common.View.SettingsCharmViews;
using Example;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.Storage;
using Windows.System;
using Windows.UI.ApplicationSettings;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media.Imaging;
using Xunit;

namespace Common.Tests
{
    public class SettingsCharmTests
    {
        /// <summary>
        /// This key backs the usage-stats toggle; the policy test also uses its container name and
        /// name to target it from the directory file.
        /// </summary>
        private static readonly SettingKey UsageKey = CommonSettingsContentViewModel.MainSettingsSectionSettings.AllowUsageStats;

        /// <summary>
        /// Shows the settings pane and gives the commands of the popup created last: popups of
        /// earlier tests stay subscribed to the process-wide pane, and a command's handler
        /// belongs to the popup that added it.
        /// </summary>
        private static SettingsCommand[] ShowPane()
        {
            SettingsPane.Show();
            // GroupBy keeps groups in order of first appearance, so Last only selects the newest
            // popup if its commands are listed after those of earlier popups.
            return SettingsPane.GetForCurrentView().ShownCommands.GroupBy(c => c.Invoked.Target).Last().ToArray();
        }

        /// <summary>The user picks the command; gives the popup that shows its page.</summary>
        private static ApplicationSettingsPopup Choose(SettingsCommand command)
        {
            // Calling the delegate directly stands in for a click in the pane. The cast that
            // follows requires the handler to be an instance method of an
            // ApplicationSettingsPopup.
            command.Invoked(command);
            return (ApplicationSettingsPopup)command.Invoked.Target;
        }

        private static FrameworkElement Page(ApplicationSettingsPopup popup)
        {
            // Each page is the child of the popup's ContentBorder template part. The cast lets
            // callers check its type with Assert.IsType.
            return (FrameworkElement)Ui.Part<Border>(popup, "ContentBorder").Child;
        }

        [Fact]
        public void SettingsPaneOffersAboutAndSettingsAndOpensThemAtTheRightEdge()
        {
            ExampleServices services = TestHost.Start();
            // The counter is subscribed on the shared navigation service, so reaching 1 shows that
            // opening the flyout reports to navigation.
            int opened = 0;
            services.Navigation.PopUpOpenedEvent += (s, e) => opened++;
            CommonSettingsContent content = new CommonSettingsContent();
            TextBlock extra = new TextBlock();
            Grid inherits = new Grid();
            // One element gets an explicit data context and the other gets none. This lets the
            // test check that the second one inherits the view model.
            content.AddSettingsContent(extra, "extra");
            content.AddSettingsContent(inherits);

            SettingsCommand[] commands = ShowPane();
            Assert.Equal(new[] { "About", "Settings" }, commands.Select(c => c.Label));
            ApplicationSettingsPopup popup = Choose(commands[0]);

            Popup flyout = Ui.Part<Popup>(popup, "SettingsPopup");
            Assert.True(flyout.IsOpen);
            // The window here is 1366 wide, so the expected left offset is 1366 - 346 = 1020.
            Assert.Equal(1366 - 346, Convert.ToDouble(flyout.GetValue(Canvas.LeftProperty)));
            Assert.Equal(768, Ui.Part<Grid>(popup, "RootGrid").Height);
            Assert.Equal(1, opened);
            Assert.Equal("About", Ui.Part<TextBlock>(popup, "PageTitle").Text);
            AboutSettingsContent about = Assert.IsType<AboutSettingsContent>(Page(popup));
            Assert.Equal(new[] { "Example Hub", "Version 1.0" }, Ui.Find<TextBlock>(about).Select(t => t.Text));
            Assert.Equal(new Uri("ms-appx:///Assets/SettingsLogo.png"), ((BitmapImage)Ui.Find<Image>(about).Single().Source).UriSource);

            // The second command reuses the same popup, and its title and page are replaced in
            // place.
            Choose(commands[1]);
            Assert.Equal("Settings", Ui.Part<TextBlock>(popup, "PageTitle").Text);
            MainSettingsContent settings = Assert.IsType<MainSettingsContent>(Page(popup));
            Assert.True(settings.IsEnabled);
            Assert.Same(extra, Ui.Find<TextBlock>(settings).Single());
            Assert.Equal("extra", extra.DataContext);
            Assert.Contains(inherits, Ui.Find<Grid>(settings));
            Assert.IsType<CommonSettingsContentViewModel>(inherits.DataContext);
            ToggleSwitch usage = Ui.Part<ToggleSwitch>(settings, "UsageStatsSwitch");
            // The toggle starts off. Switching it on must write true to the settings store through
            // its binding.
            Assert.False(usage.IsOn);
            usage.IsOn = true;
            Assert.True(services.Settings.Get(UsageKey).AsBool());
        }

        [Fact]
        public async Task SettingsPageIsLockedWhenDirectoryPolicySetsTheUsageSetting()
        {
            ExampleServices services = TestHost.Start();
            // The policy names this package and sets the usage key to 1 in a computer-policy
            // container named after the key's container.
            EvritraSettings policy = new EvritraSettings
            {
                AppSettings = new[]
                {
                    new AppSettings
                    {
                        PackageName = Package.Current.Id.FamilyName,
                        ComputerPolicies = new ADSettings
                        {
                            Containers = new[] { new Container { Name = UsageKey.ContainerName, ADSettingsList = new ADSetting[] { new IntSetting { Name = UsageKey.Name, Value = 1 } } } }
                        }
                    }
                }
            };
            // The policy is written to the file named by ADXmlFilename in the local folder, and
            // RefreshSettingsAsync must report success after reading it.
            using (FileStream file = File.Create(Path.Combine(ApplicationData.Current.LocalFolder.Path, ActiveDirectoryAgent.ADXmlFilename)))
            {
                new XmlSerializer(typeof(EvritraSettings)).Serialize(file, policy);
            }
            Assert.True(await services.ActiveDirectory.RefreshSettingsAsync());
            CommonSettingsContent content = new CommonSettingsContent();

            ApplicationSettingsPopup popup = Choose(ShowPane()[1]);

            Assert.False(Assert.IsType<MainSettingsContent>(Page(popup)).IsEnabled);
            // No assertion follows these two calls; the test only requires that both complete
            // without throwing.
            await content.ShowAbout();
            await content.ShowSettings();
        }

        [Fact]
        public void SettingsFlyoutRunsItsCommandClosesOnBackOrResizeAndRefusesBlankSettings()
        {
            ExampleServices services = TestHost.Start();
            // The popup is created directly, so the newest group on the pane holds only its Help
            // command, which Assert.Single confirms.
            ApplicationSettingsPopup popup = new ApplicationSettingsPopup();
            ApplicationSettingsDelegate nothing = () => Task.CompletedTask;
            // A whitespace first argument, an empty second argument and a null handler each throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => popup.AddSetting(" ", "Help", nothing));
            Assert.Throws<ArgumentException>(() => popup.AddSetting("Help", "", nothing));
            Assert.Throws<ArgumentException>(() => popup.AddSetting("Help", "Help", null));
            Grid help = new Grid();
            // The handler displays the grid in the same popup, so Page returns that exact
            // instance.
            popup.AddSetting("Help", "Help", () =>
            {
                popup.DisplayControl(help);
                return Task.CompletedTask;
            });

            Choose(Assert.Single(ShowPane()));
            Popup flyout = Ui.Part<Popup>(popup, "SettingsPopup");
            Assert.True(flyout.IsOpen);
            Assert.Same(help, Page(popup));

            int closed = 0, paneShown = 0;
            services.Navigation.PopUpClosedEvent += (s, e) => closed++;
            // The counter shows that the back click brings the pane back once; it is removed at
            // once so that later tests on the shared pane are not affected.
            TypedEventHandler<SettingsPane, SettingsPaneCommandsRequestedEventArgs> countPane = (s, e) => paneShown++;
            SettingsPane.GetForCurrentView().CommandsRequested += countPane;
            Ui.Click(Ui.Find<Button>(popup).Single());
            SettingsPane.GetForCurrentView().CommandsRequested -= countPane;
            Assert.False(flyout.IsOpen);
            Assert.Equal(1, closed);
            Assert.Equal(1, paneShown);

            // The page is displayed again to reopen the flyout, and then a window resize must
            // close it.
            popup.DisplayControl(help);
            Window.Current.SetSize(1024, 768);
            Assert.False(flyout.IsOpen);
        }

        [Fact]
        public async Task SettingsViewModelStoresTheUsageSettingAndAsksTheHostForTheHelpSite()
        {
            ExampleServices services = TestHost.Start();
            // The view model is built directly from the settings service and
            // ExampleApplicationInformation, which supplies the name, version and logo checked
            // below.
            CommonSettingsContentViewModel viewModel = new CommonSettingsContentViewModel(services.Settings, new ExampleApplicationInformation());
            Assert.Equal("Example Hub", viewModel.ApplicationName);
            Assert.Equal("Version 1.0", viewModel.AppVersionText);
            Assert.Equal(new Uri("ms-appx:///Assets/SettingsLogo.png"), viewModel.ApplicationLogo);

            viewModel.AllowUsageStats = true;
            Assert.True(services.Settings.Get(UsageKey).AsBool());
            // Turning the toggle on records no metrics event. Turning it off stores false as an
            // app setting and records exactly one OptOutOfData event.
            Assert.Empty(services.Metrics.Events);
            viewModel.AllowUsageStats = false;
            Assert.Equal(SettingLocation.AppSetting, services.Settings.Get(UsageKey).Location);
            Assert.False(services.Settings.Get(UsageKey).AsBool());
            Assert.Equal("OptOutOfData", Assert.Single(services.Metrics.Events).Name);

            await viewModel.NavigateToHelpSite();
            // The launched help address is read from the last entry in Launcher.LaunchedUris.
            Assert.Equal(new Uri("http://www.vendor.example"), Launcher.LaunchedUris.Last());
        }

        [Fact]
        public void AboutLinksOpenThePrivacySiteAndTheFullWindowTerms()
        {
            TestHost.Start();
            // The content must exist before ShowPane so that its commands are on the pane.
            CommonSettingsContent content = new CommonSettingsContent();
            AboutSettingsContent about = (AboutSettingsContent)Page(Choose(ShowPane()[0]));
            // The terms view is only reachable through the settings content.
            TermsAndConditionsSettingsContent terms = (TermsAndConditionsSettingsContent)typeof(CommonSettingsContent)
                .GetField("m_termsPopup", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(content);
            Popup termsPopup = Ui.Part<Popup>(terms, "ContentPopup");
            Grid termsGrid = Ui.Part<Grid>(terms, "RootGrid");

            // Invoking the automation peer simulates a click on the hyperlink.
            new HyperlinkButtonAutomationPeer(Ui.Part<HyperlinkButton>(about, "PrivacyLink")).Invoke();
            Assert.Equal(new Uri("http://www.vendor.example/privacy"), Launcher.LaunchedUris.Last());
            // The privacy link launches its address without opening the terms popup.
            Assert.False(termsPopup.IsOpen);

            new HyperlinkButtonAutomationPeer(Ui.Part<HyperlinkButton>(about, "TermsLink")).Invoke();
            Assert.True(termsPopup.IsOpen);
            // The terms grid starts at the window size and follows the resize that comes next.
            Assert.Equal(new Size(1366, 768), new Size(termsGrid.Width, termsGrid.Height));
            Window.Current.SetSize(1024, 700);
            Assert.Equal(new Size(1024, 700), new Size(termsGrid.Width, termsGrid.Height));

            // The terms view has a single button, and clicking it closes the terms popup.
            Ui.Click(Ui.Find<Button>(terms).Single());
            Assert.False(termsPopup.IsOpen);
        }
    }
}
