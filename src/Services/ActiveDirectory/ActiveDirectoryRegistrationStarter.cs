using Common.Services.ActiveDirectory;
using Common.Services.Settings;
using Common.Utilities.Logging;
using Components.SystemAgentAdapter;
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;

namespace Common.Services.ActiveDirectory
{
    /// <summary>
    /// Register Active Directory xml file with the registry so that SystemActivation can copy the file into ProgramData folder
    /// </summary>
    public class ActiveDirectoryRegistrationStarter
    {
        /// <summary>
        /// Setting read from the injected settings manager that controls whether registration with
        /// the system agent is attempted. It defaults to true.
        /// </summary>
        public static class ActiveDirectoryRegistrationStarterSettings
        {
            public const string ADRegistrationStarterContainerName = "ActiveDirectoryRegistrationStarter";

            public static SettingKey AttemptToRegisterWithSystemAgentService = new SettingKey()
            {
                Name = "AttemptToRegisterWithSystemAgentService",
                ValueType = typeof(bool),
                DefaultValue = true,
                ContainerName = ADRegistrationStarterContainerName
            };
        };

        /// <summary>
        /// Milliseconds, so 1000 * 10 is 10 seconds.
        /// </summary>
        public const int _MaxTimeToWaitForService = 1000 * 10; // 10 seconds.

        private readonly ISettingsAgent _settingsManager;        
        /// <summary>
        /// Shared by every instance. It is created lazily by whichever of the wait or the trigger
        /// runs first.
        /// </summary>
        private static TaskCompletionSource<int> _tcs;
        private string _protocol;        
        private IActiveDirectoryAgent _activeDirectoryAgent;

        public ActiveDirectoryRegistrationStarter(ISettingsAgent settingsManager, string protocol)
        {
            _settingsManager = settingsManager;

            if (_settingsManager == null)
            {
                throw new ArgumentNullException();
            }

            _protocol = protocol;
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool IsADServiceInstalled()
        {
            return true;
        }

        /// <summary>
        /// Returns true only if TriggerThatXmlFileIsReady has fired before 10 seconds elapse. After
        /// a timeout the same source stays pending, so a later trigger still completes it for the
        /// next wait.
        /// </summary>
        public async static Task<bool> WaitForADXmlFileToBeCreatedBySystemAgentAsync()
        {
            bool success = false;

            if (_tcs == null)
            {
                Interlocked.CompareExchange(ref _tcs, new TaskCompletionSource<int>(), null);
            }

            Task delay = Task.Delay(_MaxTimeToWaitForService);
            Task completed = await Task.WhenAny(_tcs.Task, delay);

            if (completed.Equals(delay))
            {
                success = false;
                Logger.Log(LogSeverity.Error, "Timed out waiting for AD xml file. Giving up.");
            }

            //if we got our AD Settings File Changed event
            if (completed.Equals(_tcs.Task))
            {
                success = true;
            }

            return success;
        }

        public static void TriggerThatXmlFileIsReady()
        {
            if (_tcs == null)
            {
                Interlocked.CompareExchange(ref _tcs, new TaskCompletionSource<int>(), null);
            }

            // The source is never reset, so a second trigger finds it already set and changes
            // nothing.
            _tcs.TrySetResult(0);
        }

        /// <summary>
        /// The result of RegisterAppViaEventViewer is overwritten, so the return value only
        /// reflects whether the settings file loaded.
        /// </summary>
        public async Task<bool> RegisterMetroAppAsync()
        {
            bool successfulRegistration = false;

            if (IsADServiceInstalled())
            {
                // Version 1.0.13.3 - 06/13/2014
                // We are no longer sure that "less is more".  This is because we now know that we have to re-register every time
                // something bad happens so that the BIOS knows we are the service to talk with.

                // 6/16/2014: Put the "less-is-more" logic back in to allow AD to work with .net8 weekly build
                if (_settingsManager.Get(ActiveDirectoryRegistrationStarterSettings.AttemptToRegisterWithSystemAgentService).AsBool())
                {
                    bool isAppRegistered = await IsAppRegisteredAsync();

                    // An existing settings file counts as registered, which skips re-registration.
                    if (!isAppRegistered) // On a clean installation this wil be false.
                    {
                        successfulRegistration = RegisterAppViaEventViewer();
                    }
                }

                successfulRegistration = await ActiveDirectoryAgent.RefreshSettingsAsync();
            }

            return successfulRegistration;
        }

        private bool RegisterAppViaEventViewer()
        {
            bool registered = false;

            // The registration tells the system agent this package's family name, its protocol,
            // and the Recovery and Backup functions.
            CApplicationData configData = new CApplicationData();
            configData.SetPackageName(Windows.ApplicationModel.Package.Current.Id.FamilyName);
            configData.SetProtocolName(_protocol);
            configData.AddFunctionItem(FunctionTypes.Recovery);
            configData.AddFunctionItem(FunctionTypes.Backup);

            registered = RegisterServiceAgent.Register(configData);

            if (!registered)
            {
                Logger.Log(LogSeverity.Error, "Failed to register app for AD");
            }

            return registered;
        }

        /// <summary>
        /// Registered if the AD settings xml file exists in the local folder.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsAppRegisteredAsync()
        {
            bool isRegistered = false;

            StorageFolder storageFolder = ApplicationData.Current.LocalFolder;

            StorageFile file = null;

            try
            {
                file = await storageFolder.GetFileAsync(Common.Services.ActiveDirectory.ActiveDirectoryAgent.ADXmlFilename);
            }
            // Swallow FileNotFoundException
            catch (Exception ex)
            { }

            if (file != null) // This exists if AD is configured on a machine.
            {
                isRegistered = true;
            }

            return isRegistered;
        }

        /// <summary>
        /// Resolved lazily from the service locator on first use.
        /// </summary>
        private IActiveDirectoryAgent ActiveDirectoryAgent
        {
            get
            {
                if (_activeDirectoryAgent == null)
                {
                    _activeDirectoryAgent = Services.ServiceLocator.ServiceManager.GetInstance().Resolve<IActiveDirectoryAgent>(null);
                }
                return _activeDirectoryAgent;
            }
        }
    }
}
