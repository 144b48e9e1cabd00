using System;
using System.Threading.Tasks;
using Windows.System;
using Windows.ApplicationModel.Resources;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using Common.Utilities.Logging;
using Common.Services;
using Common.Services.SystemInformation;
using Common.Model;
using BrandType = Common.Model.MachineInformation.BrandType;

namespace Common.ViewModel
{
    /// <summary>
    /// Provides a base for DriverNotifier
    /// </summary>
    public class DependencyAvailabilityNotificationViewModel :
        ViewModelBase,
        IDependencyAvailabilityNotificationViewModel
    {
        #region Data Members

        private static bool _globalIsVisible = true; // Setting this to always visible since it's only used for Dependency Install.
        private static bool GlobalIsVisible
        {
            get { return _globalIsVisible; }
            set { _globalIsVisible = value; }
        }

        private bool _isVisible;
        private String _notificationText;
        private RelayCommand _installButtonCommand;
        private Uri _dependencyAddress;
        private readonly ResourceLoader _resourceLoader;
        private readonly ISystemInformationManager _systemInformationManager;
        private readonly IMachineInformationAgent _driverMachineInformationAgent;

        private BrandType _brand;

        #endregion Data Members

        #region Public Properties
 
/// <summary>
/// Gets and sets if the Notification should be visible to the user
/// Determined by the connectivity state of the machine & and Brand of machine
/// </summary>
public bool IsVisible
{
    get
    {
        // Shown only when both hold: the brand lookup has set Think and nothing has hidden it.
        // Until GetMachineBrandAsync finishes, _brand is None, so the getter returns false.
        return _brand == BrandType.Think && _isVisible;
    }
    set
    {
        if (value != _isVisible)
        {
            _isVisible = value;

            RaisePropertyChanged(() => IsVisible);

            // Stored in a static so that instances created later start with the same visibility.
            // Once any instance hides the banner, new instances start hidden too.
            GlobalIsVisible = value;
        }
    }
}


/// <summary>
/// Gets and sets the Notification Text 
/// </summary>
public string NotificationText
{
    get
    {
        return _notificationText;
    }
    set
    {
        if (value != _notificationText)
        {
            _notificationText = value;
            RaisePropertyChanged(() => NotificationText);
        }
    }
}

/// <summary>
/// Gets and sets the Command for the Install Button
/// </summary>
public RelayCommand InstallButtonCommand
{
    get
    {
        return _installButtonCommand ??
            (_installButtonCommand = new RelayCommand(
                () =>
                {
                    InitiateDependencyDownload();
                    // The text changes to the restart prompt as soon as the launch is requested,
                    // without waiting for it to complete.
                    NotificationText = _resourceLoader.GetString("Common_DepdendencyRestart");
                }, () => true));
    }
}

#endregion//Public Properties

#region Public Methods

public Uri DependencyAddress
{
    get
    {
        // Falls back to the default page when no address has been set or it was set to null.
        return _dependencyAddress ?? defaultDependencyAddress;
    }
    set
    {
        _dependencyAddress = value;
    }
}

#endregion//Public Methods

#region Private Methods
/// <summary>
/// private metohod that initates the Launch of dependency uri
/// </summary>
private void InitiateDependencyDownload()
{
    // The launch result is discarded. A failed or declined launch still leads to the restart text
    // being shown.
    _ = Launcher.LaunchUriAsync(DependencyAddress);
}
Uri defaultDependencyAddress = new Uri("http://www.vendor-support.example/support/windows8/");
#endregion //Private Methods

#region Constructor

/// <summary>
/// Initialize a new instance of the DependencyAvailabilityNotificationViewModel class.
/// </summary>
public DependencyAvailabilityNotificationViewModel(ISystemInformationManager systemInformationManager,
                                                   IMachineInformationAgent driverMachineInformationAgent)
{
    // Both services are required. If either is null, the constructor throws before any field is
    // assigned.
    if (systemInformationManager != null && driverMachineInformationAgent != null)
    {
        _systemInformationManager = systemInformationManager;
        _driverMachineInformationAgent = driverMachineInformationAgent;
        _resourceLoader = new ResourceLoader("Common/Resources");
        IsVisible = GlobalIsVisible;
        NotificationText = _resourceLoader.GetString("Common_DepdenencyDownload");

        // Neither task is awaited, so the constructor returns before the brand or serial number is
        // known. Exceptions from InitiateCheckForDriverAsync are not caught here, and nothing
        // observes them.
        GetMachineBrandAsync();
        InitiateCheckForDriverAsync();
    }
    else
    {
        throw new ArgumentNullException("A dependency for DriverUpdateNotifierViewModel is null");
    }
}

#endregion//Constructor

#region Async Methods

/// <summary>
/// Determines if the machine is a Think of ideapad device
/// Helps determine if this notifictaion dependency banner is shown
/// </summary>
/// <returns> a machine brand </returns>
 private async Task<BrandType> GetMachineBrandAsync()
 {
     _brand = BrandType.None;

     try
     {
         MachineInformation mchnInfo = null;
         if (_systemInformationManager != null)
         {
            mchnInfo = await _systemInformationManager.GetSystemInformationAsync(true);
         }
         if (mchnInfo != null)
         {
             // IsVisible depends on the brand, so bindings are told to read it again.
             _brand = mchnInfo.Brand;
             RaisePropertyChanged(() => IsVisible);
         }
     }
     catch (Exception ex)
     {
         Logger.Log(LogSeverity.Exception, "Unable to get machine Brand", ex);
     }

     return _brand;
 }

        /// <summary>
/// Initiate check for driver on machines that does NOT have Driver support e.g. (Edge 2)
/// and determine if the machine is online.
/// </summary>
/// <returns>async task</returns>
 private async Task InitiateCheckForDriverAsync()
 {
     bool isOnline = false;
     MachineInformation mchnInfo = null;

     if (_driverMachineInformationAgent != null)
     {
         mchnInfo = await _driverMachineInformationAgent.GetMachineInformationAsync();
     }

     // A readable, non-blank serial number is taken to mean the component is installed. A null
     // result or a blank serial leaves the banner as it is.
     if (mchnInfo != null && !String.IsNullOrWhiteSpace(mchnInfo.SerialNumber))
     {
         isOnline = true;
     }

     if (isOnline)
     {
         // Hiding also clears GlobalIsVisible, so the banner stays hidden for every instance
         // created afterwards.
         IsVisible = false;
     }
 }

        #endregion//Async Methods
    }
}
