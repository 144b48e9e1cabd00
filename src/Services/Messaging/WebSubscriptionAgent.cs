/*
 * Produces the message channels and hidden-section list for this app from a subscription document,
 * trying a settings cache up to seven days old, then a web download, then a custom.data file in
 * the installed package. GetChannelsAsync and GetOnDemandChannelAsync both draw on
 * GetChannelsFromSubscriptionAsync, which keeps only channels eligible for this machine and then
 * splits them by a FriendlyName of OnDemand. The parsed subscription, channel list, hide-section
 * list and on-demand channel live in static fields shared by every instance, while the
 * non-OnDemand list is cached per instance. ApplicationName must be set before the first web
 * fetch, because it is lowercased into the download address.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Common.Model;
using Common.Model.Messaging;
using Common.Services.Settings;
using Common.Services.SystemInformation;
using Common.Utilities;
using Common.Utilities.Wrappers.Network;
using Common.Utilities.Wrappers.Storage;
using Windows.Storage;
using Windows.ApplicationModel;

namespace Common.Services.Messaging
{
    public class WebSubscriptionAgent : IWebSubscriptionAgent
    {
        /// <summary>
        /// Set only when the filtered result is non-empty, so an empty result is computed again on
        /// the next call.
        /// </summary>
        private List<SubscriptionChannel> _cachedNonOnDemandChannels;
        /// <summary>
        /// Compared case-insensitively with FriendlyName to pick out the on-demand channel.
        /// </summary>
        private string onDemand = "OnDemand";
        /// <summary>
        /// Takes the web service base with trailing slashes removed, then the lowercased
        /// ApplicationName; base "svc/" and name "App" give "svc/app_subscription.xml".
        /// </summary>
        private string MessageSubscriptionLocationFormat = "{0}/{1}_subscription.xml";
        private IStorageFolderWrapper _installationFolder;
        private readonly IMachineInformationAgent _machineInformationAgent;
        private readonly IWebRequestAgent _webRequestAgent;
        private ILowLevelSettingsAgent _lowLevelSettingsAgent;
        private MachineInformation _cachedMachineInformation;
        /// <summary>
        /// The settings container holds the cached document text and, under a separate key, the day
        /// it was written.
        /// </summary>
        private string MessageSubscriptionSettingContainerName = "MessageSubscriptions";
        private string MessageSubscriptionSettingCacheKeyName = "CachedFileContents";
        private string MessageSubscriptionSettingCacheDateKeyName = "CacheCreationDate";
        /// <summary>
        /// The cache age is compared in whole calendar days against this limit in
        /// GetSubscriptionFromCache.
        /// </summary>
        private int MessageSubscriptionCacheExpirationDays = 7;
        /// <summary>
        /// These static caches are shared by every instance and, once filled, are not refreshed for
        /// the life of the process.
        /// </summary>
        private static List<SubscriptionChannel> _cachedSubscriptionChannels;
        private static List<HideSectionType> _cachedHideSectionList;
        private static SubscriptionChannel _cachedOnDemandChannel;
        private static EvritraMetroSubscriptionType _cachedSubscriptionData;
        

        /// <summary>
        /// Both agents are required; the settings agent and installation folder wrapper are created
        /// here rather than passed in.
        /// </summary>
        public WebSubscriptionAgent(IWebRequestAgent webRequestAgent, IMachineInformationAgent machineInformationAgent)
        {
            if (webRequestAgent != null && machineInformationAgent != null)
            {
                this._webRequestAgent = webRequestAgent;
                this._machineInformationAgent = machineInformationAgent;
                _lowLevelSettingsAgent = new LowLevelSettingsAgent();
                _installationFolder = new StorageFolderWrapper(Package.Current.InstalledLocation);
            }
            else
            {
                throw new ArgumentNullException();
            }
            // Only these two statics are reset, so a new instance re-filters channels but keeps
            // the already loaded subscription and hide-section list.
            _cachedOnDemandChannel = null;
            _cachedSubscriptionChannels = null;
        }

        public string ApplicationName { get; set; }

        /// <summary>
        /// Retrieives all Message Channels where their type isn't OnDemand
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<SubscriptionChannel>> GetChannelsAsync()
        {
            try
            {
                if (_cachedNonOnDemandChannels == null)
                {
                    IEnumerable<SubscriptionChannel> channelList = await GetChannelsFromSubscriptionAsync();

                    // If GetChannelsFromSubscriptionAsync returns null after a failure, this
                    // throws, the catch swallows it, and the method returns an empty sequence.
                    IEnumerable<SubscriptionChannel> filteredChannelList = channelList.Where(x => !onDemand.Equals(x.FriendlyName, StringComparison.OrdinalIgnoreCase));
                    // Only a non-empty list is kept, so the filter runs again on later calls until
                    // some non-OnDemand channel exists.
                    if (filteredChannelList != null && filteredChannelList.Any())
                    {
                        _cachedNonOnDemandChannels = filteredChannelList.ToList();
                    }

                }
            }
            catch (Exception)
            {
            }
            // An empty sequence, not null, when loading failed or no other channel is eligible.
            return _cachedNonOnDemandChannels ?? Enumerable.Empty<SubscriptionChannel>();
        }

        public async Task<SubscriptionChannel> GetOnDemandChannelAsync()
        {
            // A null result is not remembered, so a missing on-demand channel is searched for
            // again on every call.
            if (_cachedOnDemandChannel == null)
            {
                var channelList = await GetChannelsFromSubscriptionAsync();

                if (channelList != null && channelList.Any())
                {
                    // The search runs over eligible channels only, so an OnDemand channel that
                    // fails the machine filter yields null.
                    _cachedOnDemandChannel = channelList.FirstOrDefault(x => onDemand.Equals(x.FriendlyName, StringComparison.OrdinalIgnoreCase));
                }
            }

            return _cachedOnDemandChannel;
        }

        public async Task<IEnumerable<HideSectionType>> GetHideSectionsAsync()
        {
            if (_cachedHideSectionList == null)
            {
                var sections = await GetHideSectionListFromSubscriptionAsync();
                // The helper always returns a list, so an empty one is cached too and never
                // reloaded.
                _cachedHideSectionList = new List<HideSectionType>(sections);
            }
            return _cachedHideSectionList;
        }

        /// <summary>
        /// Returns the shared subscription, loading it on first use from cache, web or package
        /// file, in that order.
        /// </summary>
        private async Task<EvritraMetroSubscriptionType> GetSubscriptionFromWhereverPossibleAsync()
        {
            EvritraMetroSubscriptionType subscription = null;
           
            // A subscription that failed to load from all three sources leaves this null, so every
            // source is tried again on the next call.
            if (_cachedSubscriptionData == null)
            {
                string fileContents = null;

                subscription = this.GetSubscriptionFromCache();
                if (subscription == null)
                {               
                    fileContents = await this.GetSubscriptionFromWeb();

                    // NOTE: Need to go through the XML serializer so there is a guarantee we don't cache invalid XML file

                    subscription = this.GetSubscriptionObjectFromFileContents(fileContents);
                    if (subscription != null)
                    {
                        // The raw web text is cached only after it has parsed, so a later cache
                        // read can deserialize it the same way.
                        this.UpdateSubscriptionCache(fileContents);
                    }
                }

                // NOTE: the third fallback method is a preloaded resource

                if (subscription == null)
                {
                    string preloadContents = await this.GetSubscriptionFromPreload();

                    // The package file holds a CustomData wrapper rather than the bare
                    // subscription, so it is parsed differently from cache and web text.
                    subscription = this.GetSubscriptionObjectFromPreloadCustomData(preloadContents);

                    if(subscription != null)
                    {
                        // Re-serializing stores the bare subscription, the shape that
                        // GetSubscriptionFromCache expects to read back.
                        var subscriptionString = this.SerializeSubscriptionType(subscription);
                        this.UpdateSubscriptionCache(subscriptionString);
                    }             
                }

                _cachedSubscriptionData = subscription; 
            }

            return _cachedSubscriptionData;
        }

        private async Task<string> GetSubscriptionFromPreload()
        {
            string fileContents = null;

            try
            {
                // Two locations are tried: the package metadata folder first, then the package
                // root.
                if (_installationFolder != null)
                {
                    // look in custom.data in \microsoft.system.package.metadata
                    try
                    {
                       var customDataFile = @"microsoft.system.package.metadata\custom.data";
                       fileContents = await _installationFolder.GetFileContentsAsync(customDataFile, FileAccessMode.Read);
                    }
                    catch(System.IO.FileNotFoundException)
                    {
                    //file not found, try root
                    }

                    // The root file is also tried when the first file exists but is blank.
                    if (String.IsNullOrWhiteSpace(fileContents))
                    {
                        //last fallback: look in root custom.data
                        fileContents = await _installationFolder.GetFileContentsAsync("custom.data", FileAccessMode.Read);
                    }
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // just continue, don't have to have custom.data in there
            }
            catch (System.Exception)
            {

            }

            // Null when neither file can be read; every exception is swallowed.
            return fileContents;
        }

        private async Task<string> GetSubscriptionFromWeb()
        {
            string fileContents = null;

            try
            {
                // Fills the shared machine information used by the eligibility filter in
                // GetChannelsFromSubscriptionAsync.
                if (_cachedMachineInformation == null)
                {
                    _cachedMachineInformation = await _machineInformationAgent.GetMachineInformationAsync();
                }
              
                // Any failure building the address, such as a null ApplicationName, is caught
                // below and yields null, which leads to the package fallback.
                Uri uri = await GetSubscriptionLocationAsync();
                if (uri != null)
                {
                    fileContents = await _webRequestAgent.GetResponseAsync(uri);
                }           
            }
            #region --- Exceptions ---
            catch (Exception)
            {
            }
            #endregion
            return fileContents;
        }

        private EvritraMetroSubscriptionType GetSubscriptionFromCache()
        {
            EvritraMetroSubscriptionType subscription = null;
            try
            {
                if (_lowLevelSettingsAgent != null)
                {
                    // A value that is not a string reads as null and is treated as no cache.
                    var dateString = _lowLevelSettingsAgent.GetContainerValue(this.MessageSubscriptionSettingContainerName, this.MessageSubscriptionSettingCacheDateKeyName) as String;

                    if(!String.IsNullOrWhiteSpace(dateString))
                    {
                        // An unparsable date throws, is caught below, and returns null so the
                        // caller goes to the web.
                        DateTime cacheDate = DateTime.Parse(dateString, CultureInfo.InvariantCulture);
                        // With a 7-day limit and today the 10th, the cutoff is the 3rd: a cache
                        // written on the 3rd is used, one from the 2nd is not.
                        if (cacheDate.Date >= DateTime.Now.AddDays(-1 * this.MessageSubscriptionCacheExpirationDays).Date)
                        {
                            //get cached the file contents
                            String fileContents = _lowLevelSettingsAgent.GetContainerValue(this.MessageSubscriptionSettingContainerName, this.MessageSubscriptionSettingCacheKeyName) as String;

                            // Parsing failure also yields null, so a corrupt cache entry falls
                            // through to the web.
                            subscription = this.GetSubscriptionObjectFromFileContents(fileContents);
                        }
                    } 
                }
            }
            #region --- Exceptions ---
            catch (Exception)
            {
            }
            #endregion
            return subscription;
        }

        private void UpdateSubscriptionCache(String fileContents)
        {
            // Blank text is not written, so the stored date never points at empty contents.
            if(_lowLevelSettingsAgent != null && !String.IsNullOrWhiteSpace(fileContents))
            {
                //store our file contents in the Settings
                _lowLevelSettingsAgent.SetContainerValue(this.MessageSubscriptionSettingContainerName, this.MessageSubscriptionSettingCacheKeyName, fileContents);
                
                // Only the day is stored, and it is written with the invariant culture, which
                // DateTime.Parse in GetSubscriptionFromCache also reads it with.
                _lowLevelSettingsAgent.SetContainerValue(this.MessageSubscriptionSettingContainerName, this.MessageSubscriptionSettingCacheDateKeyName, DateTime.Now.Date.ToString(CultureInfo.InvariantCulture));
            }
        }

        private async Task<IEnumerable<HideSectionType>> GetHideSectionListFromSubscriptionAsync()
        {
            var sectionList = new List<HideSectionType>();
            try
            {
                EvritraMetroSubscriptionType subscription = await this.GetSubscriptionFromWhereverPossibleAsync();
                // Sections are copied unfiltered; no machine eligibility check is applied to them.
                if (subscription != null && subscription.SectionList != null && subscription.SectionList.Any())
                {
                    if (_cachedMachineInformation == null)
                    {
                        _cachedMachineInformation = await _machineInformationAgent.GetMachineInformationAsync();
                    }
                    sectionList.AddRange(subscription.SectionList);
                }
            }
            catch (Exception){
            }
            return sectionList;
        }

        private async Task<IEnumerable<SubscriptionChannel>> GetChannelsFromSubscriptionAsync()
        {
            if (_cachedSubscriptionChannels == null)
            {
                List<SubscriptionChannel> channels = new List<SubscriptionChannel>();

                try
                {
                    EvritraMetroSubscriptionType subscription = await GetSubscriptionFromWhereverPossibleAsync();

                    if (subscription != null && subscription.ChannelList != null && subscription.ChannelList.Any())
                    {
                        if (_cachedMachineInformation == null)
                        {
                            _cachedMachineInformation = await _machineInformationAgent.GetMachineInformationAsync();
                        }

                        // Eligibility is decided by MachineEligibilityFilter against the cached
                        // machine information.
                        IEnumerable<SubscriptionChannel> filteredChannelList = subscription.ChannelList.Where(x => MachineEligibilityFilter.IsChannelEligible(x, _cachedMachineInformation));
                        if (filteredChannelList != null && filteredChannelList.Any())
                        {
                            channels.AddRange(filteredChannelList);
                        }
                    }
                }
                catch (Exception)
                {
                    // A null list is cached after an exception, so the next call tries again;
                    // GetChannelsAsync relies on its catch to handle this null.
                    channels = null;
                }
                // An empty list is cached when no subscription loaded, so channels are not rebuilt
                // later even if the subscription loads afterwards.
                _cachedSubscriptionChannels = channels;
            }

            return _cachedSubscriptionChannels;
        }

        private EvritraMetroSubscriptionType GetSubscriptionObjectFromFileContents(string fileContents)
        {
            EvritraMetroSubscriptionType subscription = null;

            try
            {
                // Blank text yields null without calling the serializer; deserialization errors
                // also yield null.
                if (!String.IsNullOrWhiteSpace(fileContents))
                {
                    subscription = SimpleSerializer.Deserialize<EvritraMetroSubscriptionType>(fileContents);
                }

            }
            catch (Exception)
            {
            }

            return subscription;
        }

        private String SerializeSubscriptionType(EvritraMetroSubscriptionType subscription)
        {
            string result = null;
            try
            {
                if (subscription != null)
                {
                   result = SimpleSerializer.Serialize<EvritraMetroSubscriptionType>(subscription);
                }

            }
            #region --- Exceptions ---
            catch (Exception)
            {
            }
            #endregion

            return result;
        }

        private EvritraMetroSubscriptionType GetSubscriptionObjectFromPreloadCustomData(string fileContents)
        {
            EvritraMetroSubscriptionType subscription = null;

            CustomData customData = null;
            try
            {
                if (!String.IsNullOrWhiteSpace(fileContents))
                {
                    // Any failure to parse leaves customData null, which makes the method return
                    // null.
                    customData = SimpleSerializer.Deserialize<CustomData>(fileContents);
                }

            }
            #region --- Exceptions ---
            catch (Exception)
            {
            }

            #endregion
            // Null when the wrapper parsed but carries no subscription.
            if (customData != null && customData.EvritraMetroSubscription != null)
                subscription = customData.EvritraMetroSubscription;

            return subscription;
        }

        /// <summary>
        /// Gets the location of the web based Message Subscription file
        /// </summary>
        /// <returns></returns>
        private async Task<Uri> GetSubscriptionLocationAsync()
        {
            string location = string.Empty;
            // Machine information is fetched again here rather than read from the shared cache.
            MachineInformation machineInfo = await _machineInformationAgent.GetMachineInformationAsync();

            // Falls back to the default web service when machine information is missing or its
            // Webservice value is blank.
            var webService = machineInfo != null && !string.IsNullOrWhiteSpace(machineInfo.Webservice) ? machineInfo.Webservice : MachineInformation.DefaultValues.WebService;
            if (webService != null)
            {
                //trim any folder slash
                webService = webService.TrimEnd('/', '\\');
                // A null ApplicationName throws here; the exception reaches the catch in
                // GetSubscriptionFromWeb.
                location = string.Format(MessageSubscriptionLocationFormat, webService, this.ApplicationName.ToLower());
            }

            // If no web service was found the location stays empty and the Uri constructor throws,
            // which the caller also catches.
            return new Uri(location);
        }
    }
}
