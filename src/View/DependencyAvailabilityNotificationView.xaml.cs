using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Common.Services.ServiceLocator;
using Common.Utilities.Wrappers.Network;
using MetroIoc;

// The User Control item template is documented at http://go.microsoft.com/fwlink/?LinkId=234236

namespace Common.View
{
    using ViewModel;

    public sealed partial class DependencyAvailabilityNotificationView
    {
        /// <summary>
        /// Shows or collapses the given element according to a flag fetched once from the network
        /// and then cached for every later instance.
        /// </summary>
        private class OnlineDependencyChecker
        {
            #region Static

            /// <summary>
            /// Null until a check gets an answer; afterwards it holds the result for all
            /// instances. A check made offline or ending in an exception leaves it null, so a
            /// later instance asks again.
            /// </summary>
            private static bool? _showDependencyEnabled;
            
            // Static member since they can be used within constructor
            private static readonly string showDependencyIndicator = "show";
            private static readonly Uri dependencyAddress = new Uri("http://www.vendor.example/metro/subscriptions/dependency.xml");

            #endregion

            #region Member Variables

            private readonly UIElement _elementToControl;

            #endregion

            #region Constructors

            /// <summary>
            /// The check is started without being awaited, so the element keeps its current
            /// visibility until the response arrives.
            /// </summary>
            public OnlineDependencyChecker(UIElement elementToControl)
            {
                _elementToControl = elementToControl;

                // Is the value already cached?
                if (_showDependencyEnabled.HasValue == false)
                {
                    // Not cached, need to check if the dependency is available online
                    CheckForDependencyEnablementAsync();
                }
                else
                {
                    // A cached false collapses the element; a cached true shows it at once.
                    IsVisible = _showDependencyEnabled.GetValueOrDefault(false);
                }
            }

            #endregion

            #region Member Methods

            /// <summary>
            /// Reads and writes go straight to the element's Visibility; with no element the getter
            /// returns false and the setter does nothing.
            /// </summary>
            public bool IsVisible
            {
                get
                {
                    bool isVisible = false;
                    if (_elementToControl != null)
                    {
                        isVisible = _elementToControl.Visibility.Equals(Visibility.Visible);            
                    }
                    return isVisible;
                }

                set
                {
                    if (_elementToControl != null)
                    {
                        _elementToControl.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }

            // Async void is acceptable for UI event handlers, but is discouraged (generally, void should be avoided, except where needed) 
            // http://msdn.microsoft.com/en-us/magazine/jj991977.aspx?cs-save-lang=1&cs-lang=csharp#code-snippet-1
            // http://stackoverflow.com/questions/12144077/async-await-when-to-return-a-task-vs-void
            private async Task CheckForDependencyEnablementAsync()
            {
                //Default to disabled
                bool enabled = false;
                try
                {
                    WebRequestAgent webRequestAgent = new WebRequestAgent();
                    if ((webRequestAgent != null) && (webRequestAgent.IsNetworkAvailable()))
                    {
                        string response = await webRequestAgent.GetResponseAsync(dependencyAddress);

                        // Any response that contains the indicator text, compared
                        // case-insensitively, enables the notice; an empty or whitespace response
                        // leaves it disabled.
                        if (string.IsNullOrWhiteSpace(response) == false && response.ToLower().Contains(showDependencyIndicator.ToLower()))
                        {
                            // Enable if able to see the dependency has a show indicator
                            enabled = true;
                        }

                        // Cache value
                        _showDependencyEnabled = enabled;
                    }

                    // Visibility is only ever set to Visible here, never collapsed, so a disabled
                    // result leaves the element as it already was.
                    if (enabled)
                    {
                        IsVisible = true;
                    }
                }
                catch (Exception)
                {
                    //Do not enable on exception, preserving default behavior
                }
            }
            #endregion
        }

        #region Member Variables

        private IDependencyAvailabilityNotificationViewModel _viewModel;

        #endregion

        #region Constructors

        public DependencyAvailabilityNotificationView()
        {
            InitializeComponent();

            // If resolving the view model throws, the checker never starts and the container stays
            // collapsed, as the XAML declares.
            try
            {
                // Attempt to retrieve the view model, which is needed during construction
                IContainer serviceManager = ServiceManager.GetInstance();
                _viewModel = serviceManager.Resolve<IDependencyAvailabilityNotificationViewModel>();

                // Specify this page's data context, which is the view model
                base.DataContext = _viewModel;

                // The checker is not stored; its pending task holds the only reference to it until
                // the network call completes.
                new OnlineDependencyChecker(VisibilityContainer);
            }
            catch (Exception)
            {
                // Unable to retrieve the view model, no hope of continuing
            }
        }
        #endregion
    }
}
