using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Common.Services;
using Example;
using GalaSoft.MvvmLight.Messaging;
using Windows.Storage;
using Windows.UI.Xaml;

namespace Common.Tests
{
    /// <summary>
    /// Starts each test from a clean host (settings, local folder, window, resources, messenger,
    /// no driver), then sets the app up as the example does.
    /// </summary>
    internal static class TestHost
    {
        /// <summary>
        /// Knows no address: the web addresses fixed in the code reach it as their proxy, so no
        /// run leaves this machine.
        /// </summary>
        private static readonly LocalWebServer Offline = new LocalWebServer();

        /// <summary>
        /// The app's services, with the library's styles and the Think theme merged and a
        /// 1366x768 window.
        /// </summary>
        public static ExampleServices Start()
        {
            ApplicationData.Current.ClearAsync().Wait();
            Messenger.Reset();
            Offline.UseAsProxy();
            Environment.SetEnvironmentVariable("DMI_FOLDER", Path.Combine(Path.GetTempPath(), "no-dmi-folder"));

            Application application = new Application();
            ExampleServices services = ExampleServices.Register(application);
            application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("ms-appx:///Common/View/Styles/Think.xaml") });
            Window.Current.SetSize(1366, 768);
            return services;
        }

        /// <summary>
        /// Writes a DMI folder with the given values and points the driver and the device
        /// enumerator at it.
        /// </summary>
        public static string WriteDmiFolder(IDictionary<string, string> values)
        {
            string folder = Path.Combine(Path.GetTempPath(), "dmi-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (KeyValuePair<string, string> value in values)
            {
                File.WriteAllText(Path.Combine(folder, value.Key), value.Value + "\n");
            }
            Environment.SetEnvironmentVariable("DMI_FOLDER", folder);
            return folder;
        }

        /// <summary>
        /// Start, then no saved machine information (Start may save one through the example's
        /// notifier) and SystemInformationManager's process-wide results cleared, as at a program start.
        /// </summary>
        public static ExampleServices StartFresh()
        {
            ExampleServices services = Start();
            ApplicationData.Current.ClearAsync().Wait();
            ResetSystemInformation();
            return services;
        }

        public static void ResetSystemInformation()
        {
            foreach (string name in new[] { "_machineInformation", "_hasAlreadyMadeDriverRequest", "_hasAlreadyGotLocaleInformation" })
            {
                typeof(SystemInformationManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
    }
}
