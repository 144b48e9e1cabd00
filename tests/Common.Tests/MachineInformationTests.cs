/*
 * Tests how machine information is gathered: SystemInformationManager merging a saved-file agent,
 * a device-enumerator agent and an optional driver agent, and each of those agents on its own. A
 * test sets up a host with TestHost.StartFresh or TestHost.Start, writes machine values through
 * TestHost.WriteDmiFolder or writes custom.data and saved files, then checks the returned
 * MachineInformation and, where it matters, the MachineInformation.xml the file agent writes to
 * the local app data folder. xUnit makes a new instance per test and disposes it afterwards, so
 * Dispose resets the system information between tests. Tests that change a culture restore it in
 * finally blocks, and tests that write custom.data delete it so no later test reads it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Common.Model;
using Common.Services;
using Common.Services.SystemInformation;
using Common.Utilities;
using Common.Utilities.Wrappers.Storage;
using Windows.ApplicationModel;
using Windows.Globalization;
using Windows.Storage;
using Xunit;
using BrandType = Common.Model.MachineInformation.BrandType;

namespace Common.Tests
{
    public class MachineInformationTests : IDisposable
    {
        /// <summary>
        /// Name of the file the file agent writes in the local app data folder; ReadSavedFile reads
        /// it back to check what a load saved.
        /// </summary>
        private static readonly string SavedFile = "MachineInformation.xml";
        /// <summary>
        /// custom.data directly in the installed package folder, one of the two places preloaded
        /// data is read from; the tests show the saved file wins over it.
        /// </summary>
        private static readonly string RootCustomData = Path.Combine(Package.Current.InstalledLocation.Path, "custom.data");
        /// <summary>
        /// Tests write a custom.data inside this folder; with no saved file, its copy wins over
        /// RootCustomData, as the package metadata test shows.
        /// </summary>
        private static readonly string MetadataFolder = Path.Combine(Package.Current.InstalledLocation.Path, "microsoft.system.package.metadata");

        /// <summary>After each test, so no other test gets this class's machine values.</summary>
        public void Dispose()
        {
            TestHost.ResetSystemInformation();
        }

        /// <summary>
        /// A null driver leaves the manager only the saved file and the device enumerator as
        /// sources, which is how the no-driver theory runs.
        /// </summary>
        private static SystemInformationManager NewManager(IMachineInformationAgent driver)
        {
            return new SystemInformationManager(new MachineInformationFileAgent(), new DeviceEnumeratorInformationAgent(), driver);
        }

        private static MachineInformation ReadSavedFile()
        {
            // File.ReadAllText throws when the file is missing, so this is only called after a
            // load or save has written it.
            return SimpleSerializer.Deserialize<MachineInformation>(File.ReadAllText(Path.Combine(ApplicationData.Current.LocalFolder.Path, SavedFile)));
        }

        private static void WriteCustomData(string path, string family)
        {
            // The metadata folder may not exist yet; CreateDirectory does nothing when it does.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The fixed date 2014-03-05 lets the package metadata test show the saved copy gets
            // today's date instead of this one.
            MachineInformation information = new MachineInformation { Family = family, DateCreated = new MachineInformation.DateStampType(new DateTime(2014, 3, 5)) };
            // custom.data holds a CustomData wrapper, not a bare MachineInformation.
            File.WriteAllText(path, SimpleSerializer.Serialize(new CustomData { MachineInformation = information }));
        }

        private static void DeleteCustomData()
        {
            // File.Delete does not throw for a missing file in an existing folder, but
            // Directory.Delete does for a missing folder, hence the Exists check.
            File.Delete(RootCustomData);
            if (Directory.Exists(MetadataFolder))
            {
                Directory.Delete(MetadataFolder, true);
            }
        }

        private static MachineInformationFileAgent NewFileAgent()
        {
            return new MachineInformationFileAgent(new StorageFolderWrapper(ApplicationData.Current.LocalFolder));
        }

        /// <summary>
        /// A saved-file source whose load ends when the test completes it.
        /// </summary>
        private sealed class PendingFileAgent : IMachineInformationAgent
        {
            /// <summary>
            /// Public and reassignable so a test can end every pending load at once with SetResult,
            /// and swap in a new source before the next phase.
            /// </summary>
            public TaskCompletionSource<MachineInformation> Load = new TaskCompletionSource<MachineInformation>();
            /// <summary>
            /// Counts calls that reached the agent; the concurrency test reads it to see whether a
            /// second manager call loaded on its own.
            /// </summary>
            public int Loads;

            public Task<MachineInformation> GetMachineInformationAsync()
            {
                Loads++;
                return Load.Task;
            }

            /// <summary>
            /// Saving and the dependency check always succeed, so only the timing of the load
            /// affects the manager.
            /// </summary>
            public Task<bool> SaveMachineInformationAsync(MachineInformation machineInformation) => Task.FromResult(true);

            public Task<bool> AreDependenciesPresent() => Task.FromResult(true);
        }

        [Fact]
        public async Task ManagerMergesDriverValuesWithDefaultsRegionAndBrandAndSavesThem()
        {
            // A fresh host has no saved file, so the manager must build the information from the
            // driver.
            TestHost.StartFresh();
            TestHost.WriteDmiFolder(new Dictionary<string, string>
            {
                { "sys_vendor", "Evritra" }, { "product_version", "Think Desk 7" }, { "product_family", "Desk 7 Gen 2" },
                { "product_serial", "EV12345" }, { "product_name", "7Q0042EV" }, { "bios_version", "EVB-9" }
            });
            CultureInfo culture = CultureInfo.CurrentUICulture;
            // fr-CA is set so the Locale check below shows the manager keeps only the language
            // part of the UI culture: "fr-CA" becomes "fr".
            CultureInfo.CurrentUICulture = new CultureInfo("fr-CA");
            MachineInformation information;
            try
            {
                information = await NewManager(new DriverMachineInformationAgent()).GetSystemInformationAsync(true);
            }
            finally
            {
                // Restored even if the call throws, so other tests run with the original UI
                // culture.
                CultureInfo.CurrentUICulture = culture;
            }

            // The driver's values map in order: sys_vendor to Manufacturer, product_version to
            // Family, product_family to SubBrand, product_serial to SerialNumber, product_name to
            // MTM and bios_version to BiosVersion.
            Assert.Equal(new[] { "Evritra", "Think Desk 7", "Desk 7 Gen 2", "EV12345", "7Q0042EV", "EVB-9" },
                new[] { information.Manufacturer, information.Family, information.SubBrand, information.SerialNumber, information.MTM, information.BiosVersion });
            // The driver gives no web service, so the default fills it in.
            Assert.Equal(MachineInformation.DefaultValues.WebService, information.Webservice);
            // Brand is derived from the family "Think Desk 7", as the theory below checks for
            // other families.
            Assert.Equal(BrandType.Think, information.Brand);
            // CountryCode is the user's region code in lower case, for example "US" becomes "us".
            Assert.Equal(new GeographicRegion().CodeTwoLetter.ToLowerInvariant(), information.CountryCode);
            Assert.Equal("fr", information.Locale);

            // The merged result, brand and country included, is what the manager wrote to the
            // saved file.
            MachineInformation saved = ReadSavedFile();
            Assert.Equal("Think Desk 7", saved.Family);
            Assert.Equal(BrandType.Think, saved.Brand);
            Assert.Equal(information.CountryCode, saved.CountryCode);
        }

        [Theory]
        [InlineData("Idea Slate 3", BrandType.Idea)]
        [InlineData("Evritra Office 5", BrandType.Evritra)]
        public async Task ManagerWithoutDriverTakesDeviceEnumeratorValuesAndBrandFromFamily(string family, BrandType brand)
        {
            TestHost.StartFresh();
            // Only three values are written, so SerialNumber stays null below.
            TestHost.WriteDmiFolder(new Dictionary<string, string> { { "sys_vendor", "Maker" }, { "product_version", family }, { "product_name", "Model" } });

            // On the stand-in the driver and the enumerator read one folder, so "no driver" is no agent.
            MachineInformation information = await NewManager(null).GetSystemInformationAsync(false);

            // Each row's family decides the brand: "Idea Slate 3" gives Idea, the second row's
            // family gives the other brand.
            Assert.Equal("Maker", information.Manufacturer);
            Assert.Equal(family, information.Family);
            Assert.Equal("Model", information.MTM);
            Assert.Null(information.SerialNumber);
            Assert.Equal(brand, information.Brand);
            Assert.Equal(MachineInformation.DefaultValues.WebService, information.Webservice);
        }

        [Fact]
        public async Task NextManagerReadsTheSavedFileAndKeepsItsOwnBrand()
        {
            TestHost.StartFresh();
            // A complete saved copy with brand Other and a local web service but no country code.
            await new MachineInformationFileAgent().SaveMachineInformationAsync(new MachineInformation
            {
                Family = "Think Tower 2", SubBrand = "Tower 2", SerialNumber = "S1", Brand = BrandType.Other, Webservice = "http://127.0.0.1/service"
            });
            // Driver values that differ from the saved copy, so any use of them would show in the
            // results.
            TestHost.WriteDmiFolder(new Dictionary<string, string> { { "product_version", "Idea Slate 3" }, { "bios_version", "EVB-2" } });

            MachineInformation information = await NewManager(new DriverMachineInformationAgent()).GetSystemInformationAsync(false);

            // A complete saved copy is used as it is: the driver is not asked.
            Assert.Equal("Think Tower 2", information.Family);
            // No BIOS version means the driver was not read.
            Assert.Null(information.BiosVersion);
            // The brand stays Other although the family starts with "Think": a saved brand is not
            // derived again.
            Assert.Equal(BrandType.Other, information.Brand);
            Assert.Equal("http://127.0.0.1/service", information.Webservice);
            // The country code was missing in the saved copy; after the call the file holds the
            // region code, so the manager wrote the copy back with it.
            Assert.Equal(new GeographicRegion().CodeTwoLetter.ToLowerInvariant(), ReadSavedFile().CountryCode);
        }

        [Fact]
        public async Task ManagerGivesDefaultsWhenNothingCanBeLoaded()
        {
            TestHost.StartFresh();

            // A parameterless manager on a fresh host finds no saved file, custom.data or driver
            // values, yet returns an object holding the defaults.
            MachineInformation information = await new SystemInformationManager().GetSystemInformationAsync(true);

            Assert.NotNull(information);
            Assert.Equal(MachineInformation.DefaultValues.WebService, information.Webservice);
            Assert.Equal(MachineInformation.DefaultValues.Brand, information.Brand);
        }

        [Fact]
        public async Task ManagerLetsASecondCallInOnlyAfterTheFirstWithoutHoldingItsThread()
        {
            TestHost.StartFresh();
            PendingFileAgent file = new PendingFileAgent();
            // Only the file agent is given; the enumerator and driver are null so every value must
            // come from PendingFileAgent.
            SystemInformationManager manager = new SystemInformationManager(file, null, null);
            // An earlier call has ended.
            file.Load.SetResult(null);
            // This call's load counts as the first in Loads.
            await manager.GetSystemInformationAsync();
            // Reset so the next calls load again instead of reusing this call's result.
            TestHost.ResetSystemInformation();
            // A new pending source makes the next load wait until the test completes it.
            file.Load = new TaskCompletionSource<MachineInformation>();

            // Both calls start on this thread, which then ends the first call's load.
            Task<MachineInformation> first = manager.GetSystemInformationAsync();
            Task<MachineInformation> second = manager.GetSystemInformationAsync();
            // Two loads in all: one from the earlier call and one from the first call; the second
            // call is waiting for the first without having loaded, and this thread was not blocked
            // to get here.
            Assert.Equal(2, file.Loads);
            // Completing the load lets the first call finish, which in turn lets the second one
            // in.
            file.Load.SetResult(new MachineInformation { Family = "Think Desk 7", SubBrand = "Desk 7" });

            Assert.Equal("Think Desk 7", (await first).Family);
            Assert.Equal("Think Desk 7", (await second).Family);
            // Still two loads after both finish, so the second call took the first call's result
            // instead of loading again.
            Assert.Equal(2, file.Loads);
        }

        [Fact]
        public async Task FileAgentLoadsPackageMetadataCustomDataAndSavesItWithDefaultsAndDate()
        {
            TestHost.StartFresh();
            // The current culture is saved because this test switches it to a culture with a
            // different calendar.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // Both custom.data copies exist and there is no saved file, so the order of the
                // two sources decides the family.
                WriteCustomData(Path.Combine(MetadataFolder, "custom.data"), "Meta");
                WriteCustomData(RootCustomData, "Root");
                // A calendar other than the Gregorian one.
                CultureInfo.CurrentCulture = new CultureInfo("th-TH");

                MachineInformation information = await NewFileAgent().GetMachineInformationAsync();

                // The metadata folder's copy wins over the root copy.
                Assert.Equal("Meta", information.Family);
                MachineInformation saved = ReadSavedFile();
                Assert.Equal("Meta", saved.Family);
                // Values missing from custom.data are filled with the defaults before the copy is
                // saved.
                Assert.Equal(MachineInformation.DefaultValues.WebService, saved.Webservice);
                Assert.Equal(MachineInformation.DefaultValues.Brand, saved.Brand);
                // The saved date reads back as today's Gregorian date although the culture was
                // th-TH, so the date is written independent of the culture's calendar.
                Assert.Equal(DateTime.Today, saved.DateCreated.DateStamp);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                // Both custom.data copies go, so later tests in this class start without preloaded
                // data.
                DeleteCustomData();
            }
        }

        [Fact]
        public async Task FileAgentPrefersSavedFileThenRootCustomDataAndGivesNullForUnreadableContent()
        {
            TestHost.StartFresh();
            try
            {
                WriteCustomData(RootCustomData, "Root");
                // Only the root copy exists, so it is loaded and saved.
                Assert.Equal("Root", (await NewFileAgent().GetMachineInformationAsync()).Family);

                WriteCustomData(Path.Combine(MetadataFolder, "custom.data"), "Meta");
                // Still Root although a metadata copy now exists: the saved file from the previous
                // load comes first.
                Assert.Equal("Root", (await NewFileAgent().GetMachineInformationAsync()).Family);

                File.WriteAllText(Path.Combine(ApplicationData.Current.LocalFolder.Path, SavedFile), "not xml");
                File.WriteAllText(Path.Combine(MetadataFolder, "custom.data"), "not xml");
                // With the saved file and the metadata copy unreadable, the load gives null even
                // though the root copy is still valid.
                Assert.Null(await NewFileAgent().GetMachineInformationAsync());
            }
            finally
            {
                DeleteCustomData();
            }
        }

        [Fact]
        public async Task DriverAgentReadsTheDriversValues()
        {
            // The example's agent was asked once without the driver: that null is not kept.
            DriverMachineInformationAgent driver = TestHost.Start().Driver;
            TestHost.WriteDmiFolder(new Dictionary<string, string>
            {
                { "sys_vendor", "Evritra" }, { "product_version", "Think Book 9" }, { "product_family", "Book 9 Pro" },
                { "product_serial", "EV999" }, { "product_name", "7Q0099EV" }, { "bios_version", "EVB-4" }
            });

            // The values written above reach this agent after it was made.
            MachineInformation information = await driver.GetMachineInformationAsync();

            Assert.True(await driver.AreDependenciesPresent());
            // Same mapping of driver values to properties as in the manager test above.
            Assert.Equal(new[] { "Evritra", "Think Book 9", "Book 9 Pro", "EV999", "7Q0099EV", "EVB-4" },
                new[] { information.Manufacturer, information.Family, information.SubBrand, information.SerialNumber, information.MTM, information.BiosVersion });
        }

        [Fact]
        public async Task DriverAgentWithoutDriverHasNoDependenciesNorValuesAndCannotSave()
        {
            TestHost.Start();
            // No driver values were written for this host, so a new agent finds nothing to read.
            DriverMachineInformationAgent driver = new DriverMachineInformationAgent();

            Assert.False(await driver.AreDependenciesPresent());
            Assert.Null(await driver.GetMachineInformationAsync());
            // The driver agent only reads; saving through it throws NotSupportedException.
            await Assert.ThrowsAsync<NotSupportedException>(() => driver.SaveMachineInformationAsync(new MachineInformation()));
        }

        [Fact]
        public async Task DeviceEnumeratorAgentReadsMakerAndModelOfTheRootContainer()
        {
            TestHost.Start();
            TestHost.WriteDmiFolder(new Dictionary<string, string> { { "sys_vendor", "Maker" }, { "product_name", "7Q0042EV" }, { "product_version", "Think Desk 7" } });

            // The enumerator agent maps sys_vendor to Manufacturer, product_name to MTM and
            // product_version to Family.
            MachineInformation information = await new DeviceEnumeratorInformationAgent().GetMachineInformationAsync();

            Assert.Equal("Maker", information.Manufacturer);
            Assert.Equal("7Q0042EV", information.MTM);
            Assert.Equal("Think Desk 7", information.Family);
        }
    }
}
