/*
 * Drives the hub from start to end with the example app's services and prints what the library
 * returns after each step. Main registers the services and applies a theme chosen from the machine
 * information. It then builds a HubViewModel and uses it as a user would: it loads the tiles,
 * hides one and shows them all again, pins and unpins one, opens one, and finally shows the
 * product information popup. Select copies the selection gesture, and PrintTiles writes out each
 * tile's state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BackgroundTasks_MetricCollection;
using Common.Model;
using Common.Services;
using Common.ViewModel;
using Windows.UI.Xaml;

namespace Example
{
    /// <summary>
    /// The library's one short example: plays the app's part, then runs the hub's jobs and prints
    /// what the library returned after each step.
    /// </summary>
    internal static class Program
    {
        private static async Task Main()
        {
            // The host and the services the app registers.
            Application application = new Application();
            // Runs first because it sets the window content and fills the container that the later
            // steps use.
            ExampleServices services = ExampleServices.Register(application);
            MetricCollectionAgent metrics = services.Metrics;
            SecondaryTileManager tileManager = services.Tiles;

            // The theme for the machine's brand.
            MachineInformation machine = await services.SystemInformation.GetSystemInformationAsync();
            // Works on the same merged dictionaries that Register added to, and the resource
            // lookup on the next line reads them after ApplyBestTheme has run.
            new ThemeManager(application.Resources.MergedDictionaries, machine).ApplyBestTheme();
            Console.WriteLine("Brand: " + machine.Brand + ", theme background: " + application.Resources["HubBackgroundColor"]);

            ProductInformationPopupViewModel productInformation = new ProductInformationPopupViewModel();
            // The productInformation instance given to the hub is the one read at the end, so the
            // values the hub sets on it can be printed from it.
            HubViewModel hub = new HubViewModel(new ExampleSectionFactory(), services.Navigation, services.Settings, tileManager, services.SystemInformation, productInformation);
            Console.WriteLine("Hub: " + hub.PageTitle);

            // Builds the tiles that the later Select calls look up by ID.
            await hub.AddSectionCoversAsync();
            PrintTiles("Loaded", hub);

            Select(hub, "Messages");
            // Acts on the tile that Select chose just before, so each command here follows a
            // Select call.
            hub.HideSectionCommand.Execute(null);
            PrintTiles("Hid Messages", hub);

            Console.WriteLine("Show all enabled: " + hub.IsShowAllEnabled);
            hub.ShowAllSectionsCommand.Execute(null);
            PrintTiles("Showed all", hub);

            SectionViewModel support = Select(hub, "Support");
            // Checks the Support tile's pin status before the pin command runs.
            await support.CheckSecondaryTileStatusAsync();
            hub.PinSectionCommand.Execute(null);
            // Asks the tile manager itself, not the hub, whether the tile now exists.
            Console.WriteLine("Pinned Support: " + await tileManager.DoesTileExist(support.Model));

            Select(hub, "Support");
            hub.UnPinSectionCommand.Execute(null);
            Console.WriteLine("Unpinned Support: pinned " + await tileManager.DoesTileExist(support.Model));

            // Setting TappedItem opens the section; the next line names the page type that the
            // frame holds afterwards.
            hub.TappedItem = support;
            Console.WriteLine("Opened Support: frame shows " + services.Frame.Content.GetType().Name);

            // Lists every collected event in order as its name and section id; the null section id
            // of an event about no section adds nothing to the string, so only the name and a
            // trailing space print.
            Console.WriteLine("Metric events: " + string.Join(", ", metrics.Events.Select(e => e.Name + " " + e.SectionId)));

            // Initialized before the command runs; the three values printed after it are read from
            // the shared productInformation instance.
            await hub.InitializeProductInformationPopup();
            hub.ProductInfoCommand.Execute(null);
            Console.WriteLine("Product information (popup shown: " + productInformation.IsPopupVisible + "): serial '" + productInformation.SerialNumber
                + "', MTM '" + productInformation.ProductNumber + "', BIOS '" + productInformation.BiosName + "'");
        }

        /// <summary>
        /// Selects one tile, as a tap with the selection gesture does.
        /// </summary>
        private static SectionViewModel Select(HubViewModel hub, string id)
        {
            // First throws InvalidOperationException if no tile has this ID.
            SectionViewModel tile = hub.ObservableCovers.First(c => c.Model.ID == id);
            tile.IsSelected = true;
            // Both the tile's own flag and the hub's SelectedItem are set before
            // SelectionChangedCommand executes.
            hub.SelectedItem = tile;
            hub.SelectionChangedCommand.Execute(null);
            return tile;
        }

        private static void PrintTiles(string step, HubViewModel hub)
        {
            Console.WriteLine(step + ":");
            foreach (SectionViewModel tile in hub.ObservableCovers)
            {
                // The badge text is printed in quotes, so padding such as " 12 " stays visible.
                Console.WriteLine("  " + tile.HubIndex + " " + tile.Title + " visible=" + tile.IsVisible + " badge='" + tile.BadgeText + "' (" + tile.BadgeVisibility + ")");
            }
        }
    }
}
