/*
 * Tests for HubViewModel that run against the shared services from TestHost.Start. Each test seeds
 * settings, and sometimes a directory policy file, then builds a hub from either the example
 * sections or the local Factory. Results are read through the helpers: tile ids in
 * ObservableCovers order, settings values, and metrics events. Two kinds of settings drive the
 * hub. The Order container holds a display index for each section ID, and each section's own
 * container holds its Show flag. Select copies what the grid view does before each
 * selection-dependent command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Common.EventCommunication;
using Common.Model;
using Common.Services;
using Common.Services.ActiveDirectory;
using Common.Services.Settings;
using Common.ViewModel;
using Example;
using GalaSoft.MvvmLight.Messaging;
using Windows.ApplicationModel;
using Windows.Storage;
using Windows.UI;
using Windows.UI.StartScreen;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Xunit;

namespace Common.Tests
{
    public class HubTests
    {
        /// <summary>
        /// Setting name read from a section's own container; a saved false keeps that section's
        /// tile out of the hub.
        /// </summary>
        private const string Show = SectionViewModel.ShowSectionSettingName;
        /// <summary>
        /// Container whose entries are display indexes, named by section ID.
        /// </summary>
        private static readonly string Order = HubViewModel.SettingsContainerName;

        /// <summary>Sections the user may hide, titled by their ids, with no home page.</summary>
        private sealed class Factory : ISectionFactory
        {
            /// <summary>
            /// Public and mutable so a test can add sections after construction, including ones
            /// that may not be hidden.
            /// </summary>
            public readonly List<ISection> Sections;

            public Factory(params string[] ids)
            {
                Sections = ids.Select(id => (ISection)new ExampleSection(id, id, true, null, null)).ToList();
            }

            public Task<IEnumerable<ISection>> GetApplicableSectionsAsync()
            {
                // A copy is returned, so sections added later appear on the next call but not in a
                // list already handed out.
                return Task.FromResult<IEnumerable<ISection>>(Sections.ToList());
            }
        }

        /// <summary>
        /// Only constructs the hub; no tiles exist until AddSectionCoversAsync runs, as in Load.
        /// </summary>
        private static HubViewModel Hub(ExampleServices s, ISectionFactory factory, ProductInformationPopupViewModel popup = null)
        {
            return new HubViewModel(factory, s.Navigation, s.Settings, s.Tiles, s.SystemInformation, popup ?? new ProductInformationPopupViewModel());
        }

        private static async Task<HubViewModel> Load(ExampleServices s, ISectionFactory factory)
        {
            HubViewModel hub = Hub(s, factory);
            await hub.AddSectionCoversAsync();
            return hub;
        }

        private static string Ids(HubViewModel hub)
        {
            // Joined in ObservableCovers order, so a comparison such as "A C" checks both which
            // tiles exist and their order.
            return string.Join(" ", hub.ObservableCovers.Select(t => t.Model.ID));
        }

        private static SectionViewModel Tile(HubViewModel hub, string id)
        {
            // Single throws when the id is missing or repeated, so a lookup also asserts that
            // exactly one tile exists.
            return hub.ObservableCovers.Single(t => t.Model.ID == id);
        }

        private static string Events(ExampleServices s)
        {
            // One "Name SectionId" entry per metrics event, in the order recorded.
            return string.Join(", ", s.Metrics.Events.Select(e => e.Name + " " + e.SectionId));
        }

        private static void Save(ExampleServices s, string container, string name, object value)
        {
            s.Settings.Set(new SettingKey { ContainerName = container, Name = name }, value);
        }

        /// <summary>Selects the tiles, as the grid view does, and tells the hub.</summary>
        private static void Select(HubViewModel hub, params string[] ids)
        {
            // Every tile's IsSelected is rewritten, and SelectedItem is set to the first selected
            // tile or null, before the command runs, because the hub reads this state when
            // SelectionChangedCommand executes.
            foreach (SectionViewModel tile in hub.ObservableCovers)
            {
                tile.IsSelected = ids.Contains(tile.Model.ID);
            }
            hub.SelectedItem = hub.ObservableCovers.FirstOrDefault(t => t.IsSelected);
            hub.SelectionChangedCommand.Execute(null);
        }

        [Fact]
        public async Task LoadsTilesInSavedOrderLeavingOutHiddenSections()
        {
            ExampleServices s = TestHost.Start();
            // Saved indexes put Support at 0 and Welcome at 1; Messages would be at 2 but its Show
            // flag is false.
            Save(s, Order, "Welcome", 1);
            Save(s, Order, "Messages", 2);
            Save(s, Order, "Support", 0);
            Save(s, "Messages", Show, false);

            HubViewModel hub = await Load(s, new ExampleSectionFactory());
            Assert.Equal("Support Welcome", Ids(hub));

            // A second load must not add duplicate tiles.
            await hub.AddSectionCoversAsync();
            Assert.Equal("Support Welcome", Ids(hub));
        }

        [Fact]
        public async Task HidesSelectedSectionsOnlyWhenAllMayBeHidden()
        {
            ExampleServices s = TestHost.Start();
            HubViewModel hub = await Load(s, new ExampleSectionFactory());
            // With nothing selected, hiding is off; show-all is off because nothing is hidden yet.
            Assert.False(hub.IsHideEnabled);
            Assert.False(hub.IsShowAllEnabled);

            // Welcome may not be hidden.
            Select(hub, "Welcome", "Messages");
            Assert.False(hub.IsHideEnabled);

            // Both selected sections may be hidden, so hiding is enabled; the command stores a
            // false Show flag and logs one event for each section.
            Select(hub, "Messages", "Support");
            Assert.True(hub.IsHideEnabled);
            hub.HideSectionCommand.Execute(null);

            Assert.Equal("Welcome", Ids(hub));
            Assert.Equal(false, s.Settings.Get(new SettingKey { ContainerName = "Messages", Name = Show }).Value);
            Assert.Equal(false, s.Settings.Get(new SettingKey { ContainerName = "Support", Name = Show }).Value);
            Assert.Equal("HideSection Messages, HideSection Support", Events(s));
            Assert.Null(hub.SelectedItem);
            Assert.False(hub.IsAppBarOpen);
            // Show-all becomes available once a section is hidden.
            Assert.True(hub.IsShowAllEnabled);
        }

        [Fact]
        public async Task ShowAllPutsHiddenHideableSectionsBackAtTheirSavedIndex()
        {
            ExampleServices s = TestHost.Start();
            Factory factory = new Factory("A", "B", "C", "D");
            // E is added with false as its third argument, unlike the Factory sections, which pass
            // true.
            factory.Sections.Add(new ExampleSection("E", "E", false, null, null));
            // Saved indexes by position: A 0, B 1, C 2, D 7, E 3.
            int[] indexes = { 0, 1, 2, 7, 3 };
            for (int i = 0; i < indexes.Length; i++)
            {
                Save(s, Order, factory.Sections[i].ID, indexes[i]);
            }
            foreach (string id in new[] { "B", "D", "E" })
            {
                Save(s, id, Show, false);
            }

            HubViewModel hub = await Load(s, factory);
            Assert.Equal("A C", Ids(hub));
            Assert.True(hub.IsShowAllEnabled);

            hub.ShowAllSectionsCommand.Execute(null);

            // B back at 1; D's index 7 is cut to the count, 3; E cannot be hidden by the user.
            Assert.Equal("A B C D", Ids(hub));
            Assert.True(hub.IsShowAllEnabled);
            // Reloading from settings gives the same order, so show-all saved its changes.
            Assert.Equal("A B C D", Ids(await Load(s, factory)));
        }

        [Fact]
        public async Task PinsAndUnpinsTheOneSelectedSection()
        {
            ExampleServices s = TestHost.Start();
            // Pinned tiles outlive the test host, so the id is new each run.
            string id = "Pin" + Guid.NewGuid().ToString("N");
            Factory factory = new Factory("Other");
            factory.Sections.Add(new ExampleSection(id, "Pinned", true, null, null));
            HubViewModel hub = await Load(s, factory);

            // With two tiles selected, neither pin nor unpin is offered.
            Select(hub, id, "Other");
            Assert.False(hub.IsPinEnabled);
            Assert.False(hub.IsUnPinEnabled);

            Select(hub, id);
            Assert.True(hub.IsPinEnabled);
            Assert.False(hub.IsUnPinEnabled);
            hub.PinSectionCommand.Execute(null);

            SecondaryTile tile = (await SecondaryTile.FindAllForPackageAsync()).Single(t => t.TileId == id);
            // All tile fields are compared as one array, so a failure shows every value. The
            // tile's Arguments carry the section ID.
            Assert.Equal(new object[] { "Pinned", "Pinned", id, factory.Sections[1].SecondaryTileImage, TileOptions.ShowNameOnLogo | TileOptions.ShowNameOnWideLogo },
                new object[] { tile.ShortName, tile.DisplayName, tile.Arguments, tile.Logo, tile.TileOptions });
            Assert.Equal("PinSection " + id, Events(s));

            Select(hub, id);
            Assert.False(hub.IsPinEnabled);
            Assert.True(hub.IsUnPinEnabled);
            hub.UnPinSectionCommand.Execute(null);
            // After unpinning, the tile service no longer finds a tile for the section.
            Assert.False(await s.Tiles.DoesTileExist(factory.Sections[1]));
        }

        [Fact]
        public async Task TappingASectionOpensItsHomePage()
        {
            ExampleServices s = TestHost.Start();
            HubViewModel hub = await Load(s, new ExampleSectionFactory());

            // Messages has no home page.
            hub.TappedItem = Tile(hub, "Messages");
            // Tapping a section without a home page navigates nowhere and records nothing.
            Assert.Null(s.Frame.Content);
            Assert.Empty(s.Metrics.Events);

            Select(hub, "Welcome");
            hub.TappedItem = Tile(hub, "Welcome");
            Assert.IsType<ExampleHomePage>(s.Frame.Content);
            // Opening a section clears the selection.
            Assert.Null(hub.SelectedItem);

            hub.TappedItem = Tile(hub, "Welcome");
            // Every tap logs another OpenSection event.
            Assert.Equal("OpenSection Welcome, OpenSection Welcome", Events(s));
        }

        [Fact]
        public async Task AppBarFollowsSelectionAndRightClicks()
        {
            ExampleServices s = TestHost.Start();
            HubViewModel hub = await Load(s, new ExampleSectionFactory());
            List<string> raised = new List<string>();
            hub.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            // A right click with nothing selected opens the app bar; a selection change with
            // nothing selected closes it again.
            hub.PageRightClickCommand.Execute(null);
            Assert.True(hub.IsAppBarOpen);
            hub.SelectionChangedCommand.Execute(null);
            Assert.False(hub.IsAppBarOpen);

            Select(hub, "Welcome");
            Assert.True(hub.IsAppBarOpen);
            Assert.False(hub.IsClearSelectionEnabled);
            // xUnit's Subset checks that every one of these five names is among the raised
            // PropertyChanged names.
            Assert.Subset(new HashSet<string>(raised), new HashSet<string> { "IsHideEnabled", "IsPinEnabled", "IsUnPinEnabled", "IsShowAllEnabled", "IsClearSelectionEnabled" });

            Select(hub, "Welcome", "Messages");
            Assert.True(hub.IsClearSelectionEnabled);
            hub.ClearSelectionCommand.Execute(null);
            Assert.Null(hub.SelectedItem);
            Assert.False(hub.IsAppBarOpen);

            Select(hub, "Support");
            // A right click while a tile is selected clears the selection and closes the app bar.
            hub.PageRightClickCommand.Execute(null);
            Assert.Null(hub.SelectedItem);
            Assert.False(hub.IsAppBarOpen);
        }

        [Fact]
        public async Task ProductInformationPopupShowsSerialMtmAndBios()
        {
            ExampleServices s = TestHost.Start();
            ProductInformationPopupViewModel popup = new ProductInformationPopupViewModel();
            HubViewModel hub = Hub(s, new ExampleSectionFactory(), popup);

            // The manager keeps one machine information for the process: give it known values
            // for this test only.
            MachineInformation machine = await s.SystemInformation.GetSystemInformationAsync(true);
            string[] kept = { machine.SerialNumber, machine.MTM, machine.BiosVersion };
            machine.SerialNumber = "S1";
            machine.MTM = "M2";
            machine.BiosVersion = "B3";
            // The finally block restores the shared machine object even if initialization throws,
            // so other tests see the real values.
            try
            {
                await hub.InitializeProductInformationPopup();
            }
            finally
            {
                machine.SerialNumber = kept[0];
                machine.MTM = kept[1];
                machine.BiosVersion = kept[2];
            }
            // The popup shows MTM as ProductNumber and the BIOS version as BiosName.
            Assert.Equal(new[] { "S1", "M2", "B3" }, new[] { popup.SerialNumber, popup.ProductNumber, popup.BiosName });

            // Each execution toggles the popup.
            hub.ProductInfoCommand.Execute(null);
            Assert.True(popup.IsPopupVisible);
            hub.ProductInfoCommand.Execute(null);
            Assert.False(popup.IsPopupVisible);

            hub.ProductInfoCommand.Execute(null);
            hub.IsAppBarOpen = true;
            Assert.True(popup.IsPopupVisible);
            // Once shown, the popup stays visible while the app bar is open and is hidden when the
            // app bar closes.
            hub.IsAppBarOpen = false;
            Assert.False(popup.IsPopupVisible);
        }

        [Fact]
        public async Task SectionAvailabilityUpdateRebuildsTheTiles()
        {
            ExampleServices s = TestHost.Start();
            Factory factory = new Factory("A");
            HubViewModel hub = await Load(s, factory);

            factory.Sections.Add(new ExampleSection("B", "B", true, null, null));
            // The assertion follows Send directly, with no await, so the tiles must be rebuilt
            // from the factory by the time Send returns.
            Messenger.Default.Send(new SectionAvailabilityUpdate(typeof(ExampleSection), SectionAvailabilityUpdate.ModificationType.Added));

            Assert.Equal("A B", Ids(hub));
        }

        [Fact]
        public async Task TilesShowTheSectionsLookAndBadge()
        {
            ExampleServices s = TestHost.Start();
            Color red = Color.FromArgb(255, 200, 0, 0);
            Uri image = new Uri("ms-appx:///Assets/Cover.png");
            Factory factory = new Factory();
            // The expected values trim the badge and cut it to three characters: " 12345 " becomes
            // "123".
            factory.Sections.Add(new ExampleSection("Red", "Red", true, typeof(ExampleHomePage), " 12345 ") { BackgroundColor = red });
            // A badge of "0" is expected to stay collapsed.
            factory.Sections.Add(new ExampleSection("Image", "Image", true, null, "0") { BackgroundImage = image });
            // A whitespace-only badge gives empty text, a collapsed badge and a command that
            // cannot run.
            factory.Sections.Add(new ExampleSection("Blank", "Blank", true, null, "  "));
            // An explicit SectionBadge with Visible set to Collapsed keeps the badge hidden even
            // though its content is "5".
            factory.Sections.Add(new ExampleSection("Off", "Off", true, null, "5") { Badge = new SectionBadge { Content = "5", Visible = Visibility.Collapsed } });
            HubViewModel hub = await Load(s, factory);
            Assert.Equal(new ExampleApplicationInformation().Title, hub.PageTitle);

            SectionViewModel tile = Tile(hub, "Red");
            Assert.Equal("Red section", tile.Description);
            // A background colour gives a SolidColorBrush; a background image gives an ImageBrush
            // over a BitmapImage with that Uri.
            Assert.Equal(red, ((SolidColorBrush)tile.CoverBackground).Color);
            Assert.Equal("123", tile.BadgeText);
            Assert.Equal(Visibility.Visible, tile.BadgeVisibility);
            tile.BadgeCommand.Execute(null);
            Assert.IsType<ExampleHomePage>(s.Frame.Content);

            tile = Tile(hub, "Image");
            Assert.Equal(image, ((BitmapImage)((ImageBrush)tile.CoverBackground).ImageSource).UriSource);
            Assert.Equal(Visibility.Collapsed, tile.BadgeVisibility);

            tile = Tile(hub, "Blank");
            Assert.Equal(string.Empty, tile.BadgeText);
            Assert.Equal(Visibility.Collapsed, tile.BadgeVisibility);
            Assert.False(tile.BadgeCommand.CanExecute(null));

            Assert.Equal(Visibility.Collapsed, Tile(hub, "Off").BadgeVisibility);
        }

        [Fact]
        public async Task DirectoryIndexesArePushedAwayFromFour()
        {
            ExampleServices s = TestHost.Start();
            // Builds policy settings that hold one Order index for the given section.
            Func<string, int, ADSettings> order = (id, value) => new ADSettings
            {
                Containers = new[] { new Container { Name = Order, ADSettingsList = new ADSetting[] { new IntSetting { Name = id, Value = value } } } },
            };
            EvritraSettings policy = new EvritraSettings
            {
                AppSettings = new[]
                {
                    new AppSettings { PackageName = Package.Current.Id.FamilyName, ComputerPolicies = order("A", 2), UserPolicies = order("B", 6), UserPreferences = order("C", 3) },
                },
            };
            // The serialized policy is written to the file name the agent reads from the local
            // folder; the refresh below must succeed in loading it.
            using (FileStream file = File.Create(Path.Combine(ApplicationData.Current.LocalFolder.Path, ActiveDirectoryAgent.ADXmlFilename)))
            {
                new XmlSerializer(typeof(EvritraSettings)).Serialize(file, policy);
            }
            Assert.True(await s.ActiveDirectory.RefreshSettingsAsync());
            // D is the only section with a locally saved index.
            Save(s, Order, "D", 5);

            HubViewModel hub = await Load(s, new Factory("A", "B", "C", "D"));

            Assert.Equal("A C D B", Ids(hub));
            // The expected indexes move each directory value ten steps away from four: A's
            // computer policy 2 becomes -8, C's user preference 3 becomes -7, and B's user policy
            // 6 becomes 16. D's local 5 is unchanged, which gives the order A C D B.
            Assert.Equal(new[] { -8, -7, 5, 16 }, hub.ObservableCovers.Select(t => t.HubIndex));
        }

        [Fact]
        public void CloseAppCommandRaisesAppClosingThenClosesTheWindow()
        {
            ExampleServices s = TestHost.Start();
            HubViewModel hub = Hub(s, new ExampleSectionFactory());
            bool? closedWhenRaised = null;
            // Records the window state at the moment AppClosing is raised, to check that the event
            // fires before the window is closed.
            s.Navigation.AppClosing += (sender, e) => closedWhenRaised = Window.Current.IsClosed;

            hub.CloseAppCommand.Execute(null);

            Assert.False(closedWhenRaised);
            Assert.True(Window.Current.IsClosed);
        }

        [Fact]
        public void NullConstructorArgumentThrows()
        {
            ExampleServices s = TestHost.Start();
            // A null section factory is rejected, and so is a null popup view model.
            Assert.Throws<ArgumentNullException>(() => Hub(s, null));
            Assert.Throws<ArgumentNullException>(() => new HubViewModel(new ExampleSectionFactory(), s.Navigation, s.Settings, s.Tiles, s.SystemInformation, null));
        }
    }
}
