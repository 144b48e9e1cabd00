// Stand-in for the Windows Runtime: Windows.Storage application data (settings in memory, a real local folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation.Collections;

namespace Windows.Storage
{
    public enum ApplicationDataCreateDisposition
    {
        Always = 0,
        Existing = 1
    }

    public sealed class ApplicationData
    {
        private static readonly ApplicationData s_current = new ApplicationData();
        /// <summary>
        /// These settings live only in process memory and are gone at exit, whereas Windows keeps
        /// local settings across launches.
        /// </summary>
        private readonly ApplicationDataContainer _localSettings = new ApplicationDataContainer();

        private ApplicationData()
        {
        }

        public static ApplicationData Current
        {
            get { return s_current; }
        }

        public ApplicationDataContainer LocalSettings
        {
            get { return _localSettings; }
        }

        /// <summary>The folder named by WINRT_LOCAL_FOLDER, else one under the temp folder; made on demand.</summary>
        public StorageFolder LocalFolder
        {
            get { return new StorageFolder(Directory.CreateDirectory(LocalFolderPath).FullName); }
        }

        /// <summary>Empties the local settings and the local folder.</summary>
        public Task ClearAsync()
        {
            _localSettings.Clear();
            var folder = new DirectoryInfo(LocalFolderPath);
            if (folder.Exists)
            {
                foreach (FileInfo file in folder.GetFiles())
                {
                    file.Delete();
                }
                foreach (DirectoryInfo child in folder.GetDirectories())
                {
                    child.Delete(true);
                }
            }
            return Task.CompletedTask;
        }

        private static string LocalFolderPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("WINRT_LOCAL_FOLDER");
                // The default name holds the process id, so each run starts with a new folder
                // unless WINRT_LOCAL_FOLDER is set; Windows keeps one local folder for the app.
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Path.GetTempPath(), "winrt-localstate-" + Environment.ProcessId)
                    : path;
            }
        }
    }

    public sealed class ApplicationDataContainer
    {
        private readonly PropertySet _values = new PropertySet();
        private readonly Dictionary<string, ApplicationDataContainer> _containers = new Dictionary<string, ApplicationDataContainer>();

        internal ApplicationDataContainer()
        {
        }

        public IPropertySet Values
        {
            get { return _values; }
        }

        public IReadOnlyDictionary<string, ApplicationDataContainer> Containers
        {
            get { return new Dictionary<string, ApplicationDataContainer>(_containers); }
        }

        public ApplicationDataContainer CreateContainer(string name, ApplicationDataCreateDisposition disposition)
        {
            ApplicationDataContainer container;
            if (!_containers.TryGetValue(name, out container))
            {
                if (disposition == ApplicationDataCreateDisposition.Existing)
                {
                    throw new KeyNotFoundException("Element not found.");
                }
                container = new ApplicationDataContainer();
                _containers.Add(name, container);
            }
            return container;
        }

        public void DeleteContainer(string name)
        {
            _containers.Remove(name);
        }

        internal void Clear()
        {
            _values.Clear();
            _containers.Clear();
        }
    }
}
