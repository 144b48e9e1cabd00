using System;
using GalaSoft.MvvmLight.Command;

namespace Common.ViewModel
{
    /// <summary>
    /// The banner that offers to install what the application depends on.
    /// </summary>
    public interface IDependencyAvailabilityNotificationViewModel
    {
        bool IsVisible { get; set; }
        string NotificationText { get; set; }
        Uri DependencyAddress { get; set; }
        RelayCommand InstallButtonCommand { get; }
    }
}
