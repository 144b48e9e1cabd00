/*
 * Wraps one ISection model for display in a hub: it exposes the model's title, description, cover
 * brushes and badge, stores the section's visibility and hub order through the settings agent, and
 * pins or unpins the section as a secondary tile. Settings are addressed by SettingKey objects
 * that are created once and re-pointed at the current Model.ID on each access. IsPinned caches the
 * tile state; it stays null until a status check or a successful pin or unpin sets it.
 * BadgeCommand navigates to the section's home page through the navigation manager.
 */
using System;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Common.Model;
using Common.Services;
using Common.Services.Settings;
using Common.Utilities.Logging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;


namespace Common.ViewModel
{
    public class SectionViewModel : ViewModelBase, IAccessibilityReadableItem
    {
        public const string ShowSectionSettingName = "ShowSection";

        private SettingKey _sectionOrderKey;
        private SettingKey _showSectionKey;
        private int _index;
        private RelayCommand _badgeCommand;
        private readonly ISettingsAgent _settingsManager;
        private readonly INavigationManager _navigationManager;
        private readonly ISection _section;
        private readonly ISecondaryTileManager _tileManager;

        /// <summary>
        /// Leaves the settings and tile managers unset, so IsVisible, HubIndex and the pin methods
        /// need the four-argument constructor.
        /// </summary>
        public SectionViewModel(ISection section, INavigationManager navigationManager)
        {
            _section = section;
            _navigationManager = navigationManager;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionViewModel"/> class.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="navigationManager">The navigation manager.</param>
        /// <param name="settingsManager">The settings manager.</param>
        /// <param name="tileManager">The tile manager.</param>
        public SectionViewModel(ISection section, INavigationManager navigationManager, ISettingsAgent settingsManager, ISecondaryTileManager tileManager)
        {
            _section = section;
            _navigationManager = navigationManager;
            _settingsManager = settingsManager;
            _tileManager = tileManager;
        }

        /// <summary>
        /// Same text as Title, exposed for IAccessibilityReadableItem.
        /// </summary>
        public string AccessibleTitle
        {
            get { return Model.Title; }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return Model.Title; }
        }

        public string Description
        {
            get { return Model.Description; }
        }

        public Brush CoverBackground
        {
            get
            {
                // The solid background color is the fallback, replaced by a uniform, left-aligned
                // image brush when the model has a background image; a new brush is built on every
                // get.
                Brush brush = new SolidColorBrush(Model.BackgroundColor);
                if (Model.BackgroundImage != null)
                {
                    brush = new ImageBrush
                    {
                        ImageSource = new BitmapImage(Model.BackgroundImage),
                        Stretch = Stretch.Uniform,
                        AlignmentX = AlignmentX.Left,
                    };
                }
                return brush;
            }
        }

        public Brush CoverBackgroundSnapped
        {
            get
            {
                // The snapped variant uses the mini image with the default ImageBrush stretch and
                // alignment.
                Brush brush = new SolidColorBrush(Model.BackgroundColor);
                if (Model.BackgroundImageMini != null)
                {
                    brush = new ImageBrush
                    {
                        ImageSource = new BitmapImage(Model.BackgroundImageMini),
                    };
                }
                return brush;
            }
        }

        public string BadgeText
        {
            get
            {
                var badgeString = string.Empty;
                // A null Model, Badge or Content yields an empty string rather than an exception.
                if (Model != null && Model.Badge != null && Model.Badge.Content != null)
                {
                    badgeString = Model.Badge.Content.Trim();
                    // Keeps at most three characters after trimming, e.g. " 1234 " becomes "123".
                    if (badgeString.Length > 3)
                    {
                        badgeString = badgeString.Substring(0, 3);
                    }
                }

                return badgeString;
            }
        }

        public SolidColorBrush BadgeColor
        {
            get { return new SolidColorBrush(Model.Badge.Color); }
        }

        public Visibility BadgeVisibility
        {
            get
            {
                var visibility = Visibility.Collapsed;
                // Shown only when the model marks the badge visible and the truncated text is
                // neither blank nor "0", so a zero count hides the badge.
                if (Model.Badge.Visible.Equals(Visibility.Visible) &&
                    !string.IsNullOrWhiteSpace(BadgeText) && BadgeText != "0")
                {
                    visibility = Visibility.Visible;
                }

                return visibility;
            }
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>The model.</value>
        public ISection Model
        {
            get { return _section; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Null means the tile state is not yet known; set by CheckSecondaryTileStatusAsync and by
        /// successful pin or unpin calls.
        /// </summary>
        public bool? IsPinned { get; private set; }

        public SettingKey SectionOrderKey
        {
            get
            {
                // Created once; its name is reassigned to Model.ID on every access, so each
                // section's order is stored under its own ID in the hub container, with a default
                // of 4.
                if (_sectionOrderKey == null)
                {
                    _sectionOrderKey = new SettingKey { 
                        Name = "", 
                        ValueType = typeof(int), 
                        DefaultValue = 4, 
                        ContainerName = HubViewModel.SettingsContainerName 
                    };
                }

                _sectionOrderKey.Name = Model.ID;
                return _sectionOrderKey;
            }
        }

        private SettingKey ShowSectionKey
        {
            get
            {
                if(_showSectionKey == null)
                {
                    _showSectionKey = new SettingKey
                    {
                        Name = ShowSectionSettingName, 
                        ValueType = typeof(bool), 
                        DefaultValue = true, 
                        ContainerName = "" 
                    };
                }
                // The fixed name ShowSection lives in a container named after Model.ID and
                // defaults to true, so a section shows until it is hidden.
                _showSectionKey.ContainerName = Model.ID;
                return _showSectionKey;
            }
        }

        public bool IsVisible
        {
            get
            {
                return _settingsManager.Get(ShowSectionKey).AsBool();
            }

            set { _settingsManager.Set(ShowSectionKey, value); }
        }

        public int HubIndex
        {
            get
            {
                var setting = _settingsManager.Get(SectionOrderKey);
                var hubIndex = setting.AsInteger();
                // For values read from the AdPolicy or AdPreference locations, indices below 4
                // move down by 10 and indices above 4 move up by 10, while 4 is unchanged. For
                // example, 2 becomes -8 and 6 becomes 16, whereas a 2 from any other location
                // stays 2. The second check sees the already adjusted value, so a lowered index is
                // not raised again.
                if (setting.Location == SettingLocation.AdPolicy || setting.Location == SettingLocation.AdPreference)
                {
                    if (hubIndex < 4)
                    {
                        hubIndex = hubIndex - 10;
                    }
                }
                if (setting.Location == SettingLocation.AdPolicy || setting.Location == SettingLocation.AdPreference)
                {
                    if (hubIndex > 4)
                    {
                        hubIndex = hubIndex + 10;
                    }
                }
                return hubIndex;
            }
            set
            {
                // _index starts at 0 and is never loaded from settings, so the first nonzero
                // assignment always writes, and 0 is written every time it is assigned; reads
                // always come from settings, not _index.
                if (value != _index || value == 0)
                {
                    _index = value;
                    _settingsManager.Set(SectionOrderKey, _index);
                }
            }
        }

        /// <summary>
        /// Gets the command for the badge regions all Pages will have 
        /// </summary>
        /// <value>The badge command.</value>
        public RelayCommand BadgeCommand
        {
            get
            {
                // Created lazily and cached; it can execute only while the badge has non-blank
                // content, and it runs LaunchPage with the home page.
                return _badgeCommand ?? (_badgeCommand = new RelayCommand(() => LaunchPage(Model.HomePage), () => !string.IsNullOrWhiteSpace(Model.Badge.Content)));
            }
        }

        public async Task<bool> CheckSecondaryTileStatusAsync()
        {
            try
            {
                // If the check throws, the error is logged and IsPinned keeps its previous value.
                IsPinned = await _tileManager.DoesTileExist(Model);
            }
            catch (Exception ex)
            {
                 Logger.Log(LogSeverity.Exception, "Cannot check if section is pinned", ex);
            }

            // True only when IsPinned holds true; null or false both give false.
            return IsPinned != null && (bool)IsPinned;
        }

        public async Task<bool> PinToStartMenuAsync()
        {
            var success = await _tileManager.CreateSecondaryTile(Model);
            // IsPinned changes only on success; a failed create leaves the cached state as it was.
            if (success)
            {
                IsPinned = true;
            }
            return success;
        }

        public async Task<bool> UnPinFromStartMenuAsync()
        {
            var success = await _tileManager.RemoveSecondaryTile(Model);

            // As with pinning, a failed removal leaves IsPinned unchanged.
            if (success)
            {
                IsPinned = false;
            }

            return success;
        }


        private void LaunchPage(Type pageType)
        {
            // BadgeCommand passes Model.HomePage here, so a null home page means no navigation
            // happens.
            if (pageType != null)
            {
                _navigationManager.Navigate(Model.HomePage);
            }
        }
    }
}
