/*
 * Drives a hub page of section tiles. It loads applicable sections from the section factory into
 * ObservableCovers and lets the user select, hide, restore, pin and unpin them through relay
 * commands; tapping a tile navigates to its section's home page. Selection changes flow through
 * SelectionChangedCommand into UpdateAppBar, which refreshes secondary tile status and then
 * re-raises the selection-dependent commands' CanExecute and the matching Is*Enabled properties.
 * Tile order is persisted by a CollectionChanged handler that renumbers HubIndex after any change
 * to ObservableCovers. A SectionAvailabilityUpdate message clears and rebuilds the covers, and the
 * product information popup is filled by InitializeProductInformationPopup and shown or hidden
 * alongside the app bar.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BackgroundTasks_MetricCollection;
using Common.EventCommunication;
using Common.Model;
using Common.Services;
using Common.Utilities.Logging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MetricEvent = BackgroundTasks_MetricCollection.MetricEvent;
using ServiceLocator = Common.Services.ServiceLocator;

namespace Common.ViewModel
{
    public class HubViewModel : ViewModelBase, ICommonPageBaseProvider
    {
        /// <summary>
        /// Settings container name used to save/retrieve settings
        /// </summary>
        public static readonly string SettingsContainerName = "HomePage";

        private SectionViewModel _selectedItem;
        /// <summary>
        /// Holds a tapped tile only briefly: it is reset to null after navigation, so the same tile
        /// can be tapped again without being blocked by the setter's same-value check.
        /// </summary>
        private SectionViewModel _tappedItem;
        private bool _isAppBarOpen;
        private ObservableCollection<SectionViewModel> _observableCovers;
        private RelayCommand _selectionChangedCommand;
        private RelayCommand _hideSectionCommand;
        private RelayCommand _pinSectionCommand;
        private RelayCommand _unPinSectionCommand;
        private RelayCommand _showAllSectionsCommand;
        private RelayCommand _clearSelectionCommand;
        private RelayCommand _closeAppCommand;
        private RelayCommand _ProductInfoCommand;
        private RelayCommand _pageRightClickCommand;

        private readonly ISectionFactory _sectionFactory;
        private readonly INavigationManager _navigationManager;
        private readonly ISettingsAgent _settingsManager;
        private readonly ISecondaryTileManager _tileManager;
        private readonly ISystemInformationManager _machineInformationManager;
        private readonly ProductInformationPopupViewModel _productInformationPopupViewModel;

        /// <summary>
        /// Number of applicable sections at the last non-empty load. IsShowAllSectionsButtonEnabled
        /// compares it with the visible cover count to decide whether anything is hidden.
        /// </summary>
        private int _numberOfApplicableSections;
        /// <summary>
        /// Guards the CollectionChanged subscription so that rebuilds after availability updates do
        /// not attach SaveItemOrder a second time.
        /// </summary>
        private bool _isSavingItemOrder;
        /// <summary>
        /// Creates an instance of the <see cref="HubViewModel"/> class
        /// </summary>
        /// <param name="sectionFactory">Section factory implementation to create sections for the <see cref="HubViewModel"/> class</param>
        /// <param name="navigationManager">Navigation manager instance to navigate within the application </param>
        /// <param name="settingsManager">Setting manager instance</param>
        /// <param name="tileManager">TileManager to show ui primitive controls</param>
        /// <param name="systemInformationManager">ISystemInformationManager instance</param>
        /// <param name="productInformationPopupViewModel">The view model for the product information popup</param>
        public HubViewModel(ISectionFactory sectionFactory,
            INavigationManager navigationManager,
            ISettingsAgent settingsManager,
            ISecondaryTileManager tileManager,
            ISystemInformationManager systemInformationManager,
            ProductInformationPopupViewModel productInformationPopupViewModel)
        {
            // All six dependencies are required. SubscribeToEventCommunication runs only after
            // every field is assigned, because a message handler could otherwise reach a null
            // section factory.
            if (sectionFactory != null && navigationManager != null && settingsManager != null && tileManager != null && systemInformationManager != null && productInformationPopupViewModel != null)
            {
                _sectionFactory = sectionFactory;
                _navigationManager = navigationManager;
                _settingsManager = settingsManager;
                _tileManager = tileManager;
                _machineInformationManager = systemInformationManager;
                _productInformationPopupViewModel = productInformationPopupViewModel;
                SubscribeToEventCommunication();
            }
            else
            {
                Logger.Log(LogSeverity.Exception, "Hub view model constructed with null parameters");
                // If any dependency is null, the failure is logged and construction is aborted, so
                // no partially built view model exists.
                throw new ArgumentNullException("Cannot create view model with null arguments");
            }
        }

        public string BackgroundImagePath { get; set; }
        public bool EnableDependencyNotifier { get; set; }

        public string PageTitle
        {
            get
            {
                var title = string.Empty;

                // The application information is resolved on every read rather than cached. If
                // nothing is resolved, the title is an empty string instead of null.
                var appInformation = ServiceLocator.ServiceManager.GetInstance().Resolve<IApplicationInformation>(null);
                if (appInformation != null)
                {
                    title = appInformation.Title;
                }

                return title;
            }
        }


        /// <summary>
        /// Gets or Sets the currently selected <see cref="SectionViewModel"/>
        /// </summary>
        public SectionViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Returning early on an unchanged value avoids redundant change notifications and
                // app bar updates.
                if (value == _selectedItem)
                    return;
                _selectedItem = value;

                // After the notification, the app bar follows the selection: a non-null item opens
                // it and null closes it.
                RaisePropertyChanged(ViewModelBindingProperties.SelectedItem);

                // Update IsAppBarOpen to match state
                IsAppBarOpen = ShouldAppBarBeOpen();
            }
        }

        /// <summary>
        /// Gets or Sets the Tapped Section item 
        /// </summary>
        public SectionViewModel TappedItem
        {
            get { return _tappedItem; }
            set
            {
                if (value == _tappedItem)
                    return;

                // A null assignment is ignored, so the property cannot be cleared from outside; it
                // only resets itself after navigation.
                if (value != null)
                {
                    _tappedItem = value;
                    // Only a section with a home page navigates. For any other section the tapped
                    // value is kept, and tapping that same tile again does nothing.
                    if (_tappedItem.Model.HomePage != null)
                    {
                        
                        // The selection is cleared first, which also closes the app bar through
                        // SelectedItem's setter, before the open-section metric is recorded and
                        // navigation starts.
                        SelectedItem = null;
                        var eventsCollector = ServiceLocator.ServiceManager.GetInstance().Resolve<IMetricCollectionAgent>(null);
                        eventsCollector.AddEvent(MetricEvent.OpenSectionEvent(_tappedItem.Model.ID));
                        _navigationManager.Navigate(_tappedItem.Model.HomePage);
                        _tappedItem = null;
                    }
                }

            }
        }

        public bool IsAppBarOpen
        {
            get { return _isAppBarOpen; }
            set
            {
                if (_isAppBarOpen != value)
                {
                    _isAppBarOpen = value;

                    // This can only hide the popup. When the app bar closes, a visible popup gets
                    // false. When the app bar opens, the popup is changed only if it is already
                    // visible, so assigning true leaves it as it was.
                    if (_productInformationPopupViewModel != null && _productInformationPopupViewModel.IsPopupVisible)
                    {
                        _productInformationPopupViewModel.IsPopupVisible = _isAppBarOpen;
                    }

                    RaisePropertyChanged(ViewModelBindingProperties.IsAppBarOpen);
                }
            }
        }

        /// <summary>
        /// Each Is*Enabled property asks its command's CanExecute, which runs the matching private
        /// predicate. UpdateAppBar raises their change notifications so bindings query them again.
        /// </summary>
        public bool IsHideEnabled
        {
            get { return HideSectionCommand.CanExecute(null); }
        }

        public bool IsPinEnabled
        {
            get { return PinSectionCommand.CanExecute(null); }
        }

        public bool IsUnPinEnabled
        {
            get { return UnPinSectionCommand.CanExecute(null); }
        }

        public bool IsShowAllEnabled
        {
            get { return ShowAllSectionsCommand.CanExecute(null); }
        }

        public bool IsClearSelectionEnabled
        {
            get { return ClearSelectionCommand.CanExecute(null); }
        }

        public ObservableCollection<SectionViewModel> ObservableCovers
        {
            get
            {
                // Created lazily so that any caller, including the count check in
                // AddSectionCoversAsync, always sees a non-null collection.
                if (_observableCovers == null)
                {
                    _observableCovers = new ObservableCollection<SectionViewModel>();
                }
                return _observableCovers;
            }
        }

        public async Task<bool> AddSectionCoversAsync()
        {
            // Loading happens only when the collection is empty. A second call on a filled hub
            // returns true without reloading; SectionCoversAvailabilityUpdated clears the
            // collection first to force a rebuild.
            if (ObservableCovers.Count == 0)
            {
                var sectionList = new List<SectionViewModel>();

                var sections = await _sectionFactory.GetApplicableSectionsAsync();

                if (sections != null && sections.Any())
                {
                    // If the factory returns null or no sections, this count keeps its previous
                    // value.
                    _numberOfApplicableSections = sections.Count();
                    foreach (var model in await _sectionFactory.GetApplicableSectionsAsync())
                    {
                        sectionList.Add(await CreateSectionAsync(model));
                    }

                    // Sections are sorted by their stored HubIndex and invisible ones are dropped.
                    // For example, indexes 2, 0 and 1 with index 1 hidden display in the order 0,
                    // 2.
                    var orderedList = sectionList.OrderBy(x => x.HubIndex).Where(x => x.IsVisible);
                    foreach (var c in orderedList)
                    {
                        ObservableCovers.Add(c);
                    }
                }

                // Subscribed once, on the first fill of the empty list; every add, remove or move
                // then rewrites HubIndex for all tiles, which is what persists the user's order.
                if (!_isSavingItemOrder)
                {
                    _isSavingItemOrder = true;
                    ObservableCovers.CollectionChanged += (sender, args) => { SaveItemOrder(); };
                }
            }

            return true;
        }

        public RelayCommand SelectionChangedCommand
        {
            get
            {
                return _selectionChangedCommand ?? (_selectionChangedCommand = new RelayCommand(() =>
                {
                    // UpdateAppBar is async void, so the app bar opening below does not wait for
                    // the tile status refresh or the CanExecute updates.
                    UpdateAppBar();
                    // Update IsAppBarOpen to match state
                    IsAppBarOpen = ShouldAppBarBeOpen();
                },
                    () => { return true; }));
            }
        }

        public RelayCommand HideSectionCommand
        {
            get
            {
                return _hideSectionCommand ?? (_hideSectionCommand = new RelayCommand(() =>
                {
                   
                    // Hiding runs before ClearSelection because HideSelectedSections finds its
                    // targets through the tiles' IsSelected flags.
                    HideSelectedSections();
                    ClearSelection();
                },
                    () => { return IsHideButtonEnabled(); }));
            }
        }

        public RelayCommand PinSectionCommand
        {
            get
            {
                // The command discards the task returned by PinSelectedSectionsAsync, so its
                // combined success flag is not observed here.
                return _pinSectionCommand ?? (_pinSectionCommand = new RelayCommand(() => PinSelectedSectionsAsync(),
                    () => { return IsPinButtonEnabled(); }));
            }
        }

        public RelayCommand UnPinSectionCommand
        {
            get
            {
                return _unPinSectionCommand ?? (_unPinSectionCommand = new RelayCommand(() => UnPinSelectedSectionsAsync(),
                    () => { return IsUnPinButtonEnabled(); }));
            }
        }

        public RelayCommand ShowAllSectionsCommand
        {
            get
            {
                return _showAllSectionsCommand ?? (_showAllSectionsCommand = new RelayCommand(() =>
                {

                    // ShowAllsections is not awaited. ClearSelection runs as soon as it yields at
                    // its first await, possibly before any tile has been restored.
                    ShowAllsections();
                    ClearSelection();
                },
                    () => { return IsShowAllSectionsButtonEnabled(); }));
            }
        }

        public RelayCommand ClearSelectionCommand
        {
            get
            {
                return _clearSelectionCommand ?? (_clearSelectionCommand = new RelayCommand(() => ClearSelection(),
                    () => { return IsClearSelectionButtonEnabled(); }));
            }
        }

        public RelayCommand CloseAppCommand
        {
            get
            {
                return _closeAppCommand ?? (_closeAppCommand = new RelayCommand(() => CloseApplication(),
                    () => { return true; }));
            }
        }


        public RelayCommand ProductInfoCommand
        {
            get
            {
                return _ProductInfoCommand ?? (_ProductInfoCommand = new RelayCommand(() => ToggleProductInformationPopupVisibility(),
                    () => { return true; }));
            }
        }

        public RelayCommand PageRightClickCommand
        {
            get
            {
                return _pageRightClickCommand ?? (_pageRightClickCommand = new RelayCommand(() =>
                {
                    // With a selection, a right click only clears it, which also closes the app
                    // bar. With nothing selected, it toggles the app bar.
                    if (SelectedItem != null)
                    {
                        ClearSelection();
                    }
                    else
                    {
                        IsAppBarOpen = !IsAppBarOpen;
                    }
                },
                    () => { return true; }));
            }
        }

       
        /// <summary>
        /// View Model property names related to binding in software view
        /// </summary>
        public static class ViewModelBindingProperties
        {
            public static readonly string IsHideEnabled = "IsHideEnabled";
            public static readonly string IsPinEnabled = "IsPinEnabled";
            public static readonly string IsUnPinEnabled = "IsUnPinEnabled";
            public static readonly string IsShowAllEnabled = "IsShowAllEnabled";
            public static readonly string IsClearSelectionEnabled = "IsClearSelectionEnabled";
            public static readonly string SelectedItem = "SelectedItem";
            public static readonly string IsAppBarOpen = "IsAppBarOpen";
            public static readonly string ProductInfoCommand = "ProductInfoCommand";
            public static readonly string ProductInfoCommand1 = "ProductInfoCommand1";
            public static readonly string IsProductInformationPopupVisible = "IsProductInformationPopupVisible";
        }

        #region Private Methods

        private void ToggleProductInformationPopupVisibility()
        {
            if (_productInformationPopupViewModel != null)
            {
                _productInformationPopupViewModel.IsPopupVisible = !_productInformationPopupViewModel.IsPopupVisible;
            }
        }

        /// <summary>
        /// Returns whether the Hide button should be enabled
        /// </summary>
        /// <returns>True if all selected sections can be hidden. False otherwise</returns>
        private bool IsHideButtonEnabled()
        {
            var isEnabled = false;

            // The predicate needs at least one selection because AreAllSelectedSectionsHidable
            // returns true for an empty selection.
            IList<SectionViewModel> selectedItems = GetSelectedItems();

            if (selectedItems.Count() > 0)
            {
                isEnabled = AreAllSelectedSectionsHidable();
            }

            return isEnabled;
        }

        /// <summary>
        /// Returns whether the unpin button should be enabled
        /// </summary>
        /// <returns>True if unpin is enabled for the currently selected tile</returns>
        private bool IsUnPinButtonEnabled()
        {
            IList<SectionViewModel> selectedItems = GetSelectedItems();

            // Pin and unpin are offered only when exactly one tile is selected. With two or more
            // tiles selected, both stay disabled whatever the tiles' pinned states.
            if (selectedItems.Count() == 1)
            {
                return selectedItems.First().IsPinned == true;
            }

            return false;
        }

        /// <summary>
        /// Returns whether the pin button should be enabled
        /// </summary>
        /// <returns>True if pin is enabled for the currently selected tile</returns>
        private bool IsPinButtonEnabled()
        {
            IList<SectionViewModel> selectedItems = GetSelectedItems();

            if (selectedItems.Count() == 1)
            {
                return selectedItems.First().IsPinned == false;
            }

            return false;
        }

        /// <summary>
        /// Refreshes the pinned state only for a single selection, the only case in which IsPinned
        /// is read by the pin and unpin predicates.
        /// </summary>
        private async Task UpdateSecondaryTileStatus()
        {
            IList<SectionViewModel> selectedItems = GetSelectedItems();

            if (selectedItems.Count() == 1)
            {
                await selectedItems.First().CheckSecondaryTileStatusAsync();
            }
        }

        private bool IsShowAllSectionsButtonEnabled()
        {
            // Enabled whenever the visible count differs from the last applicable count. For
            // example, with 6 applicable sections and 4 covers shown it is enabled, and after Show
            // All restores both it reaches 6 and turns off.
            return ObservableCovers.Count() != _numberOfApplicableSections;
        }

        private bool IsClearSelectionButtonEnabled()
        {
            IList<SectionViewModel> selectedItems = GetSelectedItems();

            // Needs more than one selected tile. With a single selection, clearing is still
            // possible through PageRightClickCommand or by deselecting.
            return selectedItems.Count() > 1;
        }

        private bool ShouldAppBarBeOpen()
        {
            return SelectedItem != null;
        }

        /// <summary>
        /// Stops at the first tile whose model cannot be hidden, so a mixed selection disables Hide
        /// entirely.
        /// </summary>
        private bool AreAllSelectedSectionsHidable()
        {
            bool canUserHide = true;
            var selectedItems = GetSelectedItems();
            
            foreach (var item in selectedItems)
            {
                if (item.Model.CanUserHide == false)
                {
                    canUserHide = false;
                    break;
                }
            }

            return canUserHide;
        }

        private void SubscribeToEventCommunication()
        {
            // Registers with the default messenger using this instance as recipient; each
            // SectionAvailabilityUpdate triggers a full rebuild of the covers.
            Messenger.Default.Register<SectionAvailabilityUpdate>(this,
                async m => { await SectionCoversAvailabilityUpdated(m); });
        }

        private async Task SectionCoversAvailabilityUpdated(SectionAvailabilityUpdate message)
        {
            if (ObservableCovers != null)
            {
                // Clearing empties the collection so that AddSectionCoversAsync's count check
                // passes. The Reset raised here also runs SaveItemOrder on the empty list, which
                // clears the selection.
                ObservableCovers.Clear();
                await AddSectionCoversAsync();
            }
        }

        private void HideSelectedSections()
        {
            var selectedItems = GetSelectedItems();
            // The tiles are copied into a separate list so the loop below can remove them from
            // ObservableCovers while it iterates.
            IList<SectionViewModel> copySelectedItems = new List<SectionViewModel>();

            foreach (var c in selectedItems)
            {
                copySelectedItems.Add(c);
            }

            foreach (var c in copySelectedItems)
            {
                var eventsCollector = ServiceLocator.ServiceManager.GetInstance().Resolve<IMetricCollectionAgent>(null);
                eventsCollector.AddEvent(MetricEvent.HideSectionEvent(c.Model.ID));
                // Each removal fires CollectionChanged, so SaveItemOrder renumbers the remaining
                // tiles and clears SelectedItem once per hidden tile, before the tile is marked
                // invisible.
                ObservableCovers.Remove(c);
                c.IsVisible = false;
            }
        }

        private async Task<bool> ShowAllsections()
        {
            bool anySectionRestored = false;
            
            // Only sections the user can hide are considered. A section counts as missing when no
            // cover refers to the same model instance.
            foreach (ISection model in await _sectionFactory.GetApplicableSectionsAsync())
            {
                if ( model.CanUserHide)
                {
                    var matchingCovers = ObservableCovers.Where(x => x.Model == model);
                    
                    if (matchingCovers.Count() == 0)
                    {
                        var section = await CreateSectionAsync(model);
                        section.IsVisible = true;

                        // The stored HubIndex is clamped to the current count so the insert stays
                        // in range. For example, HubIndex 7 with 3 covers inserts at position 3,
                        // the end. The insert then triggers SaveItemOrder, which renumbers every
                        // tile.
                        var tilePosition = Math.Min(section.HubIndex, ObservableCovers.Count);

                        ObservableCovers.Insert(tilePosition, section);
                        anySectionRestored = true;
                    }
                }
            }

            if (anySectionRestored)
            {
                // The command state and the bound IsShowAllEnabled flag are refreshed only when
                // something was inserted, because only an insert changes the count this check
                // uses.
                ShowAllSectionsCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(ViewModelBindingProperties.IsShowAllEnabled);
            }

            return anySectionRestored;
        }

        private void ClearSelection()
        {
            SelectedItem = null;
            // Setting SelectedItem to null already closes the app bar when a selection existed.
            // The explicit assignment also closes a bar opened by a right click with nothing
            // selected.
            IsAppBarOpen = false;
        }


        /// <summary>
        /// Pins the currently selected Section instances to the start menu
        /// </summary>
        /// <returns></returns>
        private async Task<bool> PinSelectedSectionsAsync()
        {
            bool isAllsuccess = true;

            IList<SectionViewModel> selectedItems = GetSelectedItems();
            // The loop pins every selected tile even after one fails, because the
            // non-short-circuiting & still awaits the next pin call. The result is true only if
            // all pins succeed.
            foreach (var tile in selectedItems)
            {
                // One pin metric event is recorded per tile before its pin is attempted, so failed
                // pins are counted too.
                var eventsCollector = ServiceLocator.ServiceManager.GetInstance().Resolve<IMetricCollectionAgent>(null);
                eventsCollector.AddEvent(MetricEvent.PinSectionEvent(tile.Model.ID));
                // Pin and update overall result flag
                isAllsuccess = isAllsuccess & await tile.PinToStartMenuAsync();
            }

            ClearSelection();

            return isAllsuccess;
        }

        /// <summary>
        /// Un-pins the currently selected <see cref="SectionViewModel"/> instances from the start menu
        /// </summary>
        /// <returns></returns>
        private async Task<bool> UnPinSelectedSectionsAsync()
        {
            bool isAllSuccess = true;

            IList<SectionViewModel> selectedItems = GetSelectedItems();
            foreach (var tile in selectedItems)
            {
                // Un-pin and update overall result flag
                isAllSuccess = isAllSuccess & await tile.UnPinFromStartMenuAsync();
            }

            ClearSelection();

            return isAllSuccess;
        }

        private void CloseApplication()
        {
            _navigationManager.CloseApplication();
        }

        private async void UpdateAppBar()
        {
            // The tile status is awaited first so that the pin and unpin predicates, re-queried by
            // the notifications below, read the refreshed pinned state.
            await UpdateSecondaryTileStatus();
            HideSectionCommand.RaiseCanExecuteChanged();
            PinSectionCommand.RaiseCanExecuteChanged();
            UnPinSectionCommand.RaiseCanExecuteChanged();
            ShowAllSectionsCommand.RaiseCanExecuteChanged();
            ClearSelectionCommand.RaiseCanExecuteChanged();
            ProductInfoCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(ViewModelBindingProperties.IsHideEnabled);
            RaisePropertyChanged(ViewModelBindingProperties.IsPinEnabled);
            RaisePropertyChanged(ViewModelBindingProperties.IsUnPinEnabled);
            RaisePropertyChanged(ViewModelBindingProperties.IsShowAllEnabled);
            RaisePropertyChanged(ViewModelBindingProperties.IsClearSelectionEnabled);
            RaisePropertyChanged(ViewModelBindingProperties.ProductInfoCommand);
        }

        /// <summary>
        /// Gets a list of selected items
        /// </summary>
        /// <returns>An <see cref="IList{T}"/> containing all selected <see cref="SectionViewModel"/> instances</returns>
        private IList<SectionViewModel> GetSelectedItems()
        {
            // The list is built immediately with ToList, so callers get a snapshot that later
            // changes to the collection do not affect.
            return ObservableCovers.Where(x => x.IsSelected == true)
                .ToList();
        }

        private void SaveItemOrder()
        {
            var index = 0;

            // Positions follow display order, and null entries are skipped without using up an
            // index. For example, after removing B from A(0), B(1), C(2) the result is A=0, C=1.
            foreach (var tile in ObservableCovers)
            {
                if (tile != null)
                {
                    tile.HubIndex = index;
                    index++;
                }
            }

            // Every reorder, add or remove ends with the selection cleared, which also closes the
            // app bar.
            SelectedItem = null;
        }

        /// <summary>
        /// Creates a <see cref="SectionViewModel"/> from a <see cref="ISection"/> instance
        /// </summary>
        /// <param name="sectionModel"><see cref="ISection"/> instance</param>
        /// <returns></returns>
        private Task<SectionViewModel> CreateSectionAsync(ISection sectionModel)
        {
            // Construction is synchronous; it is wrapped in a completed task so callers can await
            // it like the other asynchronous steps.
            return Task.FromResult(new SectionViewModel(sectionModel, _navigationManager, _settingsManager,
                _tileManager));
        }

        public async Task InitializeProductInformationPopup()
        {
            // The system information is fetched before the popup check, so it is fetched even when
            // no popup view model exists.
            var productInformation = await _machineInformationManager.GetSystemInformationAsync(true);

            if (_productInformationPopupViewModel != null)
            {
                _productInformationPopupViewModel.SerialNumber = productInformation.SerialNumber;
                // ProductNumber is filled from the MTM value of the system information.
                _productInformationPopupViewModel.ProductNumber = productInformation.MTM;
                _productInformationPopupViewModel.BiosName = productInformation.BiosVersion;
            }
        }

        #endregion
    }
}
