/*
 * Builds the app's startup state in one static call. It merges the library's standard styles into
 * the application resources and makes a new Frame the window's content. It then creates each
 * service and registers it under its interface in the container from ServiceManager.GetInstance().
 * The returned object keeps the concrete instances in public fields, so the caller can reach
 * members that the interfaces lack, such as MetricCollectionAgent.Events.
 */
using System;
using BackgroundTasks_MetricCollection;
using Common.Model;
using Common.Services;
using Common.Services.ActiveDirectory;
using Common.Services.ServiceLocator;
using Common.Services.SystemInformation;
using Common.ViewModel;
using MetroIoc;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Example
{
    /// <summary>
    /// What the app sets up at its start: the library's styles, a window with a frame, and the
    /// services it registers in ServiceManager.GetInstance().
    /// </summary>
    public sealed class ExampleServices
    {
        public Frame Frame;
        public ActiveDirectoryAgent ActiveDirectory;
        public SettingsManager Settings;
        public NavigationManager Navigation;
        public SecondaryTileManager Tiles;
        public DriverMachineInformationAgent Driver;
        public SystemInformationManager SystemInformation;
        public MetricCollectionAgent Metrics;

        public static ExampleServices Register(Application application)
        {
            // Adds to the application's merged dictionaries rather than replacing them, before the
            // frame and the services are created.
            application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("ms-appx:///Common/View/Styles/StandardStyles.xaml") });

            ExampleServices services = new ExampleServices();
            services.Frame = new Frame();
            // Needs a current window on the calling thread; the navigation manager below is built
            // on this same frame, so its navigation changes what the window shows.
            Window.Current.Content = services.Frame;

            services.ActiveDirectory = new ActiveDirectoryAgent();
            // The ActiveDirectoryAgent passed in here is the same instance registered as
            // IActiveDirectoryAgent below, so settings and the container share it.
            services.Settings = new SettingsManager(new MetroSettingsAgent(), services.ActiveDirectory);
            services.Navigation = new NavigationManager(services.Frame) { HomePage = typeof(ExampleHomePage) };
            services.Tiles = new SecondaryTileManager();
            services.Driver = new DriverMachineInformationAgent();
            // services.Driver is shared: this manager and the dependency notification view model
            // registered last both receive the same instance.
            services.SystemInformation = new SystemInformationManager(new MachineInformationFileAgent(), new DeviceEnumeratorInformationAgent(), services.Driver);
            services.Metrics = new MetricCollectionAgent();

            // Each RegisterInstance call maps an interface to one instance that already exists;
            // all of them are registered only after every service has been built.
            IContainer container = ServiceManager.GetInstance();
            container.RegisterInstance<IApplicationInformation>(new ExampleApplicationInformation());
            container.RegisterInstance<IActiveDirectoryAgent>(services.ActiveDirectory);
            // The SettingsManager is what the container hands out as ISettingsAgent.
            container.RegisterInstance<ISettingsAgent>(services.Settings);
            container.RegisterInstance<INavigationManager>(services.Navigation);
            container.RegisterInstance<ISecondaryTileManager>(services.Tiles);
            container.RegisterInstance<ISystemInformationManager>(services.SystemInformation);
            container.RegisterInstance<IMetricCollectionAgent>(services.Metrics);
            // The only instance created inside a registration; it is built from the same
            // SystemInformation and Driver objects held in the fields.
            container.RegisterInstance<IDependencyAvailabilityNotificationViewModel>(new DependencyAvailabilityNotificationViewModel(services.SystemInformation, services.Driver));
            return services;
        }
    }
}
