/*
 * These tests cover the settings layer. A settings agent answers each read from a saved app
 * setting, from a policy file the ActiveDirectory agent has loaded, or from the key's default, and
 * reports which source answered. The tests also cover secure strings, slash-path containers, typed
 * reads and registration with the system agent. Policy reaches the agents only as an XML file
 * serialized into the local folder, and nothing changes until RefreshSettingsAsync reads it. Every
 * fact calls TestHost.Start, which clears application data. Process-wide state such as the service
 * locator, the static registration list and the static completion source still carries over
 * between facts.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Common.Model;
using Common.Services;
using Common.Services.ActiveDirectory;
using Common.Services.ServiceLocator;
using Common.Services.Settings;
using Components.SystemAgentAdapter;
using Example;
using Windows.ApplicationModel;
using Windows.Storage;
using Xunit;
using Starter = Common.Services.ActiveDirectory.ActiveDirectoryRegistrationStarter;

namespace Common.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// An app whose title names a vault entry that nothing has saved to.
        /// </summary>
        private sealed class UnsavedApplicationInformation : IApplicationInformation
        {
            /// <summary>
            /// A new GUID per instance, so this title matches no vault entry that a test could have
            /// saved a secret under.
            /// </summary>
            public string Title { get; } = Guid.NewGuid().ToString();
            public string Version => "1";
            public Uri LogoImage => null;
            public Windows.UI.Color PageTitleColor => default;
            public Uri SettingsBackgroundImage => null;
            public Uri SettingsPageLogoImage => null;
        }

        /// <summary>
        /// Every key lives in the "Tests" container, the same container name the policy tests pass
        /// to In. A policy entry and a key meet only when both the container and the name match.
        /// </summary>
        private static SettingKey Key(string name, Type type, object defaultValue = null)
        {
            return new SettingKey { ContainerName = "Tests", Name = name, ValueType = type, DefaultValue = defaultValue };
        }

        private static string PolicyPath
        {
            get { return Path.Combine(ApplicationData.Current.LocalFolder.Path, ActiveDirectoryAgent.ADXmlFilename); }
        }

        private static void WritePolicy(params AppSettings[] apps)
        {
            // FileMode.Create truncates any earlier file, so each call replaces the whole policy
            // rather than adding to it.
            using (FileStream stream = new FileStream(PolicyPath, FileMode.Create))
            {
                // Several AppSettings can be written at once, letting a test place another
                // package's entries beside this package's.
                new XmlSerializer(typeof(EvritraSettings)).Serialize(stream, new EvritraSettings { AppSettings = apps });
            }
        }

        private static AppSettings ForThisPackage(ADSettings computerPolicies)
        {
            return new AppSettings { PackageName = Package.Current.Id.FamilyName, ComputerPolicies = computerPolicies };
        }

        private static ADSettings In(string container, params ADSetting[] settings)
        {
            // Wraps the settings in a single named container, the shape the agent searches by
            // container name.
            return new ADSettings { Containers = new[] { new Container { Name = container, ADSettingsList = settings } } };
        }

        private static StringSetting Text(string name, string value)
        {
            return new StringSetting { Name = name, Value = value };
        }

        private static void AssertValue(ISettingsAgent settings, SettingKey key, object expected, SettingLocation location)
        {
            // Checks both the value and the source, because the same value can come from different
            // places with different precedence.
            LocationAwareSettingValue value = settings.Get(key);
            Assert.Equal(expected, value.Value);
            Assert.Equal(location, value.Location);
        }

        [Fact]
        public void GetGivesTheDefaultThenTheSavedSetting()
        {
            ExampleServices services = TestHost.Start();
            SettingKey key = Key("Colour", typeof(string), "blue");

            AssertValue(services.Settings, key, "blue", SettingLocation.DefaultValue);
            services.Settings.Set(key, "red");
            AssertValue(services.Settings, key, "red", SettingLocation.AppSetting);
            // A null key yields a null value with location None instead of throwing.
            AssertValue(services.Settings, null, null, SettingLocation.None);
        }

        [Fact]
        public async Task GetTakesThisPackagesPolicyByPrecedenceAndValueType()
        {
            ExampleServices services = TestHost.Start();
            // Level appears in every section and is also saved locally. User is absent from the
            // computer policy, and Pref is absent from both policies. Each of these keys is
            // answered by the first section that holds it: computer policy, then user policy, then
            // computer preference, then user preference.
            WritePolicy(
                new AppSettings { PackageName = "Other.Package_1", ComputerPolicies = In("Tests", Text("Level", "other package")) },
                new AppSettings
                {
                    PackageName = Package.Current.Id.FamilyName,
                    ComputerPolicies = In("Tests", Text("Level", "computer policy"), new IntSetting { Name = "Zero", Value = 0 },
                        new IntSetting { Name = "Five", Value = 5 }, new MultistringSetting { Name = "List", Items = new[] { "a", "b" } },
                        Text("Typed", "text")),
                    UserPolicies = In("Tests", Text("Level", "user policy"), Text("User", "user policy")),
                    ComputerPreferences = In("Tests", Text("Level", "x"), Text("User", "x"), Text("Pref", "computer preference")),
                    UserPreferences = In("Tests", Text("Level", "x"), Text("User", "x"), Text("Pref", "x"), Text("UserPref", "user preference")),
                });
            SettingKey level = Key("Level", typeof(string));
            services.Settings.Set(level, "local");
            // The file is already on disk, but before a refresh the saved local value still
            // answers.
            AssertValue(services.Settings, level, "local", SettingLocation.AppSetting);

            await services.ActiveDirectory.RefreshSettingsAsync();

            // After the refresh the computer policy's value beats the saved local value.
            AssertValue(services.Settings, level, "computer policy", SettingLocation.AdPolicy);
            AssertValue(services.Settings, Key("User", typeof(string)), "user policy", SettingLocation.AdPolicy);
            AssertValue(services.Settings, Key("Pref", typeof(string)), "computer preference", SettingLocation.AdPreference);
            AssertValue(services.Settings, Key("UserPref", typeof(string)), "user preference", SettingLocation.AdPreference);
            // Int entries answer bool keys: 0 reads as false and 5 as true.
            AssertValue(services.Settings, Key("Zero", typeof(bool)), false, SettingLocation.AdPolicy);
            AssertValue(services.Settings, Key("Five", typeof(bool)), true, SettingLocation.AdPolicy);
            AssertValue(services.Settings, Key("Five", typeof(int)), 5, SettingLocation.AdPolicy);
            // A multistring entry answers a string[] key with its items in order.
            AssertValue(services.Settings, Key("List", typeof(string[])), new[] { "a", "b" }, SettingLocation.AdPolicy);
            // A string entry does not answer a key of another type.
            AssertValue(services.Settings, Key("Typed", typeof(int), 3), 3, SettingLocation.DefaultValue);
        }

        [Fact]
        public void DeleteKeyRemovesTheSavedSetting()
        {
            ExampleServices services = TestHost.Start();
            SettingKey key = Key("Count", typeof(int), 1);
            services.Settings.Set(key, 5);
            AssertValue(services.Settings, key, 5, SettingLocation.AppSetting);

            services.Settings.DeleteKey(key);

            // With the saved value gone, the read falls back to the key's default of 1.
            AssertValue(services.Settings, key, 1, SettingLocation.DefaultValue);
        }

        [Fact]
        public void SetAndDeleteKeyRefuseMissingNamesAndData()
        {
            ExampleServices services = TestHost.Start();

            // Empty names and a null value go to Set and expect ArgumentNullException. The
            // whitespace-only names below go to DeleteKey and expect ArgumentOutOfRangeException.
            Assert.Throws<ArgumentNullException>(() => services.Settings.Set(new SettingKey { ContainerName = "", Name = "A" }, 1));
            Assert.Throws<ArgumentNullException>(() => services.Settings.Set(new SettingKey { ContainerName = "Tests", Name = "" }, 1));
            Assert.Throws<ArgumentNullException>(() => services.Settings.Set(Key("A", typeof(int)), null));
            Assert.Throws<ArgumentOutOfRangeException>(() => services.Settings.DeleteKey(new SettingKey { ContainerName = " ", Name = "A" }));
            Assert.Throws<ArgumentOutOfRangeException>(() => services.Settings.DeleteKey(new SettingKey { ContainerName = "Tests", Name = " " }));
        }

        [Fact]
        public void SecureStringComesBackOnANewAgent()
        {
            ExampleServices services = TestHost.Start();
            SettingKey key = Key("Secret", typeof(string));

            services.Settings.SaveSecureString(key, "hello");

            // A fresh MetroSettingsAgent reads the secret back, so it is kept in app storage and
            // not in the agent instance that saved it.
            Assert.Equal("hello", new MetroSettingsAgent().LoadSecureString(key));
        }

        [Fact]
        public void SecureStringIsStoredEncryptedAndNeedsTheVaultKey()
        {
            ExampleServices services = TestHost.Start();
            SettingKey key = Key("Secret", typeof(string));
            services.Settings.SaveSecureString(key, "hello");

            // One AES block, base64.
            string stored = services.Settings.Get(key).AsString();
            // Sixteen bytes make five full 3-byte groups plus one left-over byte. That encodes as
            // 5 × 4 + 4 = 24 base64 characters, the last two being padding.
            Assert.Equal(24, stored.Length);
            Assert.Equal(16, Convert.FromBase64String(stored).Length);
            // A whitespace-only secret is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => services.Settings.SaveSecureString(key, " "));
            // A key never saved loads as null rather than throwing.
            Assert.Null(new MetroSettingsAgent().LoadSecureString(Key("NeverSaved", typeof(string))));

            // Once the locator's IApplicationInformation has a different title, the same stored
            // ciphertext no longer loads. Loading therefore depends on the registered app
            // information, not only on what was saved.
            ServiceManager.GetInstance().RegisterInstance<IApplicationInformation>(new UnsavedApplicationInformation());
            Assert.Null(new MetroSettingsAgent().LoadSecureString(key));
        }

        [Fact]
        public void ContainerValuesAreKeptBySlashPaths()
        {
            TestHost.Start();
            LowLevelSettingsAgent agent = new LowLevelSettingsAgent();

            // Empty segments and the trailing slash are dropped, so this writes to Outer/Inner;
            // true means the value was stored.
            Assert.True(agent.SetContainerValue("Outer//Inner/", "Count", 3));

            Assert.Equal(3, agent.GetContainerValue("Outer/Inner", "Count"));
            Assert.Equal(3, agent.GetContainerValues("Outer/Inner")["Count"]);
            // Sub-containers are listed by their own name, one level down, not by full path.
            Assert.Equal(new[] { "Inner" }, agent.GetSubContainers("Outer"));
        }

        [Fact]
        public void MissingPathsReadEmptyAndDeletesRemoveValuesAndContainers()
        {
            TestHost.Start();
            LowLevelSettingsAgent agent = new LowLevelSettingsAgent();
            agent.SetContainerValue("Outer/Inner", "Count", 3);
            agent.SetContainerValue("Outer/Inner", "Count", 4);
            agent.SetContainerValue("Outer/Inner", "Name", "n");

            Assert.Equal(4, agent.GetContainerValue("Outer/Inner", "Count"));
            // Missing paths read as null or as empty collections rather than throwing.
            Assert.Null(agent.GetContainerValue("Missing/Inner", "Count"));
            Assert.Empty(agent.GetContainerValues("Missing"));
            Assert.Empty(agent.GetSubContainers("Missing"));
            // Reads create nothing, and a blank path is not the root.
            Assert.Equal(new[] { "Outer" }, agent.GetSubContainers("/"));
            Assert.False(agent.SetContainerValue(" ", "Count", 1));

            // Deleting a value returns true only when it existed, so the repeated delete returns
            // false.
            Assert.True(agent.DeleteContainerValue("Outer/Inner", "Count"));
            Assert.False(agent.DeleteContainerValue("Outer/Inner", "Count"));
            Assert.Equal(new[] { "Name" }, agent.GetContainerValues("Outer/Inner").Keys);
            // Deleting the sub-container removes it from its parent's listing; a second delete
            // finds nothing and returns false.
            Assert.True(agent.DeleteSubContainer("Outer", "Inner"));
            Assert.Empty(agent.GetSubContainers("Outer"));
            Assert.False(agent.DeleteSubContainer("Outer", "Inner"));
        }

        [Fact]
        public void TypedReadsGiveTheSavedValue()
        {
            ExampleServices services = TestHost.Start();
            SettingKey key = Key("Count", typeof(int), 1);
            services.Settings.Set(key, 5);

            LocationAwareSettingValue value = services.Settings.Get(key);

            // The stored int matches the key's int type, so AsInteger returns it and the location
            // stays AppSetting.
            Assert.Equal(5, value.AsInteger(key));
            Assert.Equal(SettingLocation.AppSetting, value.Location);
        }

        [Fact]
        public void TypedReadsOfAnotherTypeFallBackToTheDefaultElseNone()
        {
            ExampleServices services = TestHost.Start();
            // Set accepts values whose runtime type differs from the key's ValueType: a long for
            // an int key, text for a bool key and an int for a string key.
            services.Settings.Set(Key("Long", typeof(int)), 5L);
            services.Settings.Set(Key("Text", typeof(bool)), "true");
            services.Settings.Set(Key("Number", typeof(string)), 3);

            LocationAwareSettingValue value = services.Settings.Get(Key("Long", typeof(int)));
            // The long 5 is not taken as an int. AsInteger returns the passed key's default of 7
            // and changes the value's Location to DefaultValue.
            Assert.Equal(7, value.AsInteger(Key("Long", typeof(int), 7)));
            Assert.Equal(SettingLocation.DefaultValue, value.Location);
            // With no key to give a default, the accessor returns the type's default, here 0, and
            // sets Location to None.
            Assert.Equal(0, value.AsInteger());
            Assert.Equal(SettingLocation.None, value.Location);

            value = services.Settings.Get(Key("Text", typeof(bool)));
            // The text "true" is not read as a bool, so the default from the passed key answers.
            Assert.True(value.AsBool(Key("Text", typeof(bool), true)));
            Assert.Equal(SettingLocation.DefaultValue, value.Location);
            Assert.False(value.AsBool());
            Assert.Equal(SettingLocation.None, value.Location);

            value = services.Settings.Get(Key("Number", typeof(string)));
            // The int 3 is not turned into text; the default "d" answers, and without a key the
            // result is null.
            Assert.Equal("d", value.AsString(Key("Number", typeof(string), "d")));
            Assert.Equal(SettingLocation.DefaultValue, value.Location);
            Assert.Null(value.AsString());
            Assert.Equal(SettingLocation.None, value.Location);
        }

        [Fact]
        public async Task RefreshReadsThePolicyFileButNotARecentOneAgainADoctypeGivesNothingAndWritesAreRefused()
        {
            ExampleServices services = TestHost.Start();
            SettingKey key = Key("Level", typeof(string));
            Assert.False(await services.ActiveDirectory.RefreshSettingsAsync());
            WritePolicy(ForThisPackage(In("Tests", Text("Level", "first"))));
            Assert.True(await services.ActiveDirectory.RefreshSettingsAsync());

            WritePolicy(ForThisPackage(In("Tests", Text("Level", "second"))));
            // The second file is written straight after the first read. The refresh still reports
            // true, but the value stays "first", so a recent file is not read again.
            Assert.True(await services.ActiveDirectory.RefreshSettingsAsync());
            AssertValue(services.ActiveDirectory, key, "first", SettingLocation.AdPolicy);

            // Inserting a DOCTYPE before the root element makes the file one the agent refuses.
            File.WriteAllText(PolicyPath, File.ReadAllText(PolicyPath).Replace("<EvritraSettings", "<!DOCTYPE EvritraSettings><EvritraSettings"));
            // A new agent has no recent read to reuse, so it does read this file.
            ActiveDirectoryAgent agent = new ActiveDirectoryAgent();
            Assert.False(await agent.RefreshSettingsAsync());
            // The refused file leaves the agent with nothing: Get returns null itself, not a value
            // with location None.
            Assert.Null(agent.Get(key));

            // The ActiveDirectory agent is read-only, so writes, deletes and both secure-string
            // calls throw NotSupportedException.
            Assert.Throws<NotSupportedException>(() => agent.Set(key, "x"));
            Assert.Throws<NotSupportedException>(() => agent.DeleteKey(key));
            Assert.Throws<NotSupportedException>(() => agent.SaveSecureString(key, "x"));
            Assert.Throws<NotSupportedException>(() => agent.LoadSecureString(key));
        }

        [Fact]
        public async Task RegisterMetroAppRegistersWithTheSystemAgent()
        {
            ExampleServices services = TestHost.Start();
            // Registrations is static and grows across facts, so only entries added after this
            // count are examined.
            int before = RegisterServiceAgent.Registrations.Count;

            bool result = await new Starter(services.Settings, "example-protocol").RegisterMetroAppAsync();

            CApplicationData registration = Assert.Single(RegisterServiceAgent.Registrations.Skip(before));
            Assert.Equal(Package.Current.Id.FamilyName, registration.PackageName);
            Assert.Equal("example-protocol", registration.ProtocolName);
            // The function items are expected in this exact order, Recovery before Backup.
            Assert.Equal(new[] { FunctionTypes.Recovery, FunctionTypes.Backup }, registration.FunctionItems);
            // The result is the policy refresh's, and no policy file has come.
            Assert.False(result);
        }

        [Fact]
        public async Task RegisterMetroAppSkipsWhenRegisteredOrRefusedByPolicy()
        {
            ExampleServices services = TestHost.Start();
            Starter starter = new Starter(services.Settings, "example-protocol");
            SettingKey attempt = Starter.ActiveDirectoryRegistrationStarterSettings.AttemptToRegisterWithSystemAgentService;
            int before = RegisterServiceAgent.Registrations.Count;
            WritePolicy(ForThisPackage(In(attempt.ContainerName, new IntSetting { Name = attempt.Name, Value = 0 })));

            // The policy is not loaded yet, so the setting is true; the file means registered.
            Assert.True(await starter.IsAppRegisteredAsync());
            // The file already exists, so registration is skipped and true is returned.
            Assert.True(await starter.RegisterMetroAppAsync());
            // RegisterMetroAppAsync has loaded the policy by now, so the attempt setting reads
            // false from AdPolicy.
            AssertValue(services.Settings, attempt, false, SettingLocation.AdPolicy);

            File.Delete(PolicyPath);
            // Without the file the app is not registered, and the loaded policy's false stops the
            // attempt, so the call returns false.
            Assert.False(await starter.IsAppRegisteredAsync());
            Assert.False(await starter.RegisterMetroAppAsync());

            // Neither call added a registration.
            Assert.Equal(before, RegisterServiceAgent.Registrations.Count);
        }

        [Fact]
        public async Task WaitingForThePolicyFileEndsWhenItIsReady()
        {
            TestHost.Start();
            // The completion source is static: it stays set for the rest of the process.
            Task<bool> waiting = Starter.WaitForADXmlFileToBeCreatedBySystemAgentAsync();

            // Completing the wait ends the pending task with true.
            Starter.TriggerThatXmlFileIsReady();

            Assert.True(await waiting);
            // A second trigger after the source is set must not throw, or the fact would fail.
            Starter.TriggerThatXmlFileIsReady();
        }
    }
}
