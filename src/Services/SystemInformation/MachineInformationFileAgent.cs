/*
 * Loads machine information from an XML file in the app's local folder and keeps it in a static
 * cache shared by all instances. If that file is absent or unreadable, it falls back to preload
 * data in the package's installed location. GetMachineInformationAsync checks the cache first. On
 * a miss it tries the local file and then the preload file, and writes whatever it found back
 * through SaveMachineInformationAsync. The save fills defaults, stamps the date and writes the
 * file under a semaphore. The load helpers log errors and return null, so a missing file simply
 * yields null.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Model;
using Common.Utilities;
using Common.Utilities.Logging;
using Common.Utilities.Wrappers.Storage;
using Windows.ApplicationModel;
using Windows.Storage;

namespace Common.Services.SystemInformation
{
    public class MachineInformationFileAgent : IMachineInformationAgent
    {
        #region private methods
        /// <summary>
        /// Static, so every instance sees the same loaded value; null means not yet loaded, and
        /// each constructor resets it to null.
        /// </summary>
        private static MachineInformation _cachedMachineInformation = null;
        private static readonly string cachedSystemInfoFilename = "MachineInformation.xml";
        /// <summary>
        /// Set by the folder constructor; otherwise the StorageFolder property creates it from the
        /// app's local folder on first use.
        /// </summary>
        private IStorageFolderWrapper _storageFolder;
        /// <summary>
        /// Set only by the constructor taking a folder; with the parameterless constructor it stays
        /// null, and the preload fallback then returns null.
        /// </summary>
        private IStorageFolderWrapper _installationFolder;

        /// <summary>
        /// Initial and maximum count of one, so only one save at a time serializes and writes the
        /// file.
        /// </summary>
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);

        public MachineInformationFileAgent()
        {
            _cachedMachineInformation = null;
        }

        public MachineInformationFileAgent(StorageFolderWrapper localFolder)
        {

            StorageFolder = localFolder;
            _cachedMachineInformation = null;
            _installationFolder = new StorageFolderWrapper(Package.Current.InstalledLocation);
        }

        /// <summary>
        /// Falls back to the local application folder whenever no folder was supplied or null was
        /// assigned.
        /// </summary>
        private IStorageFolderWrapper StorageFolder
        {
            get
            {
                if (_storageFolder == null)
                {
                    _storageFolder = new StorageFolderWrapper(ApplicationData.Current.LocalFolder);
                }

                return _storageFolder;
            }
            set { _storageFolder = value; }
        }

        #endregion
        public async Task<MachineInformation> GetMachineInformationAsync()
        {

            // Only a cache miss touches storage; later calls return the cached object without
            // rereading the file.
            if (_cachedMachineInformation == null)
            {
                MachineInformation loadedMachineInformation = null;
                try
                {
                    loadedMachineInformation =
                        await LoadFromFileAsync(StorageFolder, cachedSystemInfoFilename);

                    // Reached when the local file is missing, empty or fails to deserialize.
                    if (loadedMachineInformation == null)
                    {
                        loadedMachineInformation =
                            await LoadFromPreloadFileAsync(_installationFolder, "custom.data");
                    }

                    if (loadedMachineInformation != null)
                    {
                        _cachedMachineInformation =
                            loadedMachineInformation;
                        // Copies the preload data into the local file so the next cold load finds
                        // it there; the save fills defaults and the date on this same object.
                        await SaveMachineInformationAsync(_cachedMachineInformation);
                    }

                }
                catch (Exception e)
                {
                    // Save errors also land here, but the cache was already assigned above, so the
                    // loaded value is still returned.
                    Logger.Log(LogSeverity.Exception, "Unable to load machine information from file", e);
                }
            }

            // Null when neither file produced data.
            return _cachedMachineInformation;
        }

        /// <summary>
        /// A caller arriving while another write is in progress awaits that write, without holding
        /// its thread. Each Release lets in only one waiter.
        /// </summary>
        public async Task<bool> SaveMachineInformationAsync(MachineInformation machineInformation)
        {
            await _writeLock.WaitAsync();

            bool successfulWrite = false;

            //inject default values
            machineInformation = InjectDefaultValues(machineInformation);
            // Serialized after defaults and the date are injected, so the written file always
            // carries them.
            string contents = SimpleSerializer.Serialize(machineInformation);

            successfulWrite = await SaveToFile(contents);

            // A failed write leaves the cache unchanged and returns false.
            if (successfulWrite)
            {
                _cachedMachineInformation = machineInformation;
            }

            _writeLock.Release();

            return successfulWrite;
        }

        public Task<bool> AreDependenciesPresent()
        {
            // No external requirement is checked; the result is always true.
            return Task.FromResult(true);
        }

        #region non-interface methods
        /// <summary>
        /// Null input yields a new instance; otherwise the given object is changed in place and
        /// returned, so callers see the filled values.
        /// </summary>
        private MachineInformation InjectDefaultValues(MachineInformation machineInformation)
        {
            if (machineInformation == null)
            {
                machineInformation = new MachineInformation();
            }

            if (string.IsNullOrWhiteSpace(machineInformation.Webservice))
            {
                machineInformation.Webservice = MachineInformation.DefaultValues.WebService;
            }

            // Only a Brand of None is replaced; any other brand is kept as loaded.
            if (machineInformation.Brand.Equals(MachineInformation.BrandType.None))
            {
                machineInformation.Brand = MachineInformation.DefaultValues.Brand;
            }

            // Overwritten on every save, so this records the latest write rather than the first.
            machineInformation.DateCreated = new MachineInformation.DateStampType(DateTime.Now);

            return machineInformation;
        }


        private async Task<MachineInformation> LoadFromFileAsync(IStorageFolderWrapper folder, string fileName)
        {
            MachineInformation returnVal = null;
            string savedSettings = string.Empty;

            try
            {
                // A null folder leaves the contents empty, so the method returns null without
                // throwing.
                if (folder != null)
                {
                    savedSettings = await folder.GetFileContentsAsync(fileName);
                }

                // Whitespace-only or empty content skips deserialization and returns null.
                if (!string.IsNullOrWhiteSpace(savedSettings))
                {
                    returnVal = SimpleSerializer.Deserialize<MachineInformation>(savedSettings);
                }
            }
            catch (FileNotFoundException)
            {
                //expected, file may not exist
            }
            catch (Exception e)
            {
                // Read or deserialization failures other than a missing file are logged and give
                // null.
                Logger.Log(LogSeverity.Exception, "Unexpected exception while attempting to open systemInformation file", e);
            }
            return returnVal;
        }

        private async Task<MachineInformation> LoadFromPreloadFileAsync(IStorageFolderWrapper folder, string fileName)
        {
            MachineInformation returnVal = null;
            try
            {
                string savedSettings = string.Empty;
                CustomData customData = null;

                if (folder != null)
                {
                    try
                    {
                        // The package metadata location is tried first, and its
                        // FileNotFoundException is caught here so the root lookup below still
                        // runs.
                        string fileMetaDataLocation = @"microsoft.system.package.metadata\custom.data";
                        savedSettings = await folder.GetFileContentsAsync(fileMetaDataLocation);
                    }
                    catch (FileNotFoundException)
                    {
                        //expected, file may not exist
                    }

                    if (string.IsNullOrWhiteSpace(savedSettings))
                    {
                        // A missing file at the folder root throws to the outer catch, giving
                        // null.
                        savedSettings = await folder.GetFileContentsAsync(fileName);
                    }
                }

                if (!string.IsNullOrWhiteSpace(savedSettings))
                {
                    customData = SimpleSerializer.Deserialize<CustomData>(savedSettings);
                    // Only the MachineInformation section of the deserialized CustomData is used;
                    // if that section is absent, the result is null.
                    if (customData != null && customData.MachineInformation != null)
                    {
                        returnVal = customData.MachineInformation;
                    }
                }
            }
            catch (FileNotFoundException)
            {
                //expected, file may not exist
            }
            catch (Exception e)
            {
                Logger.Log(LogSeverity.Exception, "Unexpected exception while attempting to open systemInformation file", e);
            }
            return returnVal;
        }


        private async Task<bool> SaveToFile(string contents)
        {
            bool successfulWrite = false;

            try
            {
                if (StorageFolder != null)
                {
                    // ReplaceExisting rewrites the whole file each time; the wrapper's result is
                    // returned, and an exception is logged and reported as false.
                    successfulWrite = await StorageFolder.WriteFileContentsAsync(cachedSystemInfoFilename, contents, CreationCollisionOption.ReplaceExisting, FileAccessMode.ReadWrite);
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogSeverity.Exception, "Could not save system information to file", e);
            }

            return successfulWrite;
            #endregion

        }
    }
}
