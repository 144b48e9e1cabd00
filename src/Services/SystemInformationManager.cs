using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Windows.Globalization;
using Common.Model;
using Common.Services.SystemInformation;
using Common.Utilities;
using Common.Utilities.Logging;

namespace Common.Services
{
    /// <summary>
    /// this is the manager class responsible for retrieving machine information from 
    /// a local file, the driver and the device enumerator
    /// </summary>
    public sealed class SystemInformationManager : ISystemInformationManager
    {
        private static bool _hasAlreadyMadeDriverRequest = false;
        private static bool _hasAlreadyGotLocaleInformation = false;
        private readonly SemaphoreSlim _getLock = new SemaphoreSlim(1, 1);
    
        private readonly IMachineInformationAgent _deviceEnumerationMachineInformationAgent;
        private readonly IMachineInformationAgent _fileBasedMachineInformationAgent;
        private readonly IMachineInformationAgent _driverMachineInformationAgent;

        /// <summary>
        /// make sure everyone gets the same deal stays set until the application fully restarts
        /// </summary>
        private static MachineInformation _machineInformation;

        /// <summary>
        /// default constructor
        /// </summary>
        public SystemInformationManager()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        public SystemInformationManager(IMachineInformationAgent fileBasedMachineInformationAgent,  IMachineInformationAgent deviceEnumerationMachineInformationAgent,  IMachineInformationAgent driverMachineInformationAgent)
        {
            _deviceEnumerationMachineInformationAgent = deviceEnumerationMachineInformationAgent;
            _fileBasedMachineInformationAgent = fileBasedMachineInformationAgent;
            _driverMachineInformationAgent = driverMachineInformationAgent;
        }

        /// <summary>
        /// Returns the machine infoprmation from either the internal cache or the device enumeration and the file
        /// </summary>
        /// <returns></returns>
        public async Task<MachineInformation> GetSystemInformationAsync()
        {
            return await GetSystemInformationAsync(false);
        }

        /// <summary>
        /// Returns the machine infoprmation from either the internal cache or the device enumeration and the file
        /// </summary>
        /// <returns></returns>
        public async Task<MachineInformation> GetSystemInformationAsync(bool greedy)
        {
            // One call at a time; a later caller awaits its turn without holding its thread.
            await _getLock.WaitAsync();

            try
            {
                // A greedy call always asks for an update, and also forces one when the serial
                // number is blank.
                var requiresMachineInformationUpdate = greedy;
                var hasChanged = false;

                // first check the cached version of the machine information
                if (_machineInformation == null && _fileBasedMachineInformationAgent != null)
                {
                    _machineInformation = await _fileBasedMachineInformationAgent.GetMachineInformationAsync();
                    hasChanged = true;
                }

                // A cached copy missing Family or SubBrand is treated as incomplete, so the driver
                // and enumerator are consulted even when greedy is false.
                if (_machineInformation == null ||
                    string.IsNullOrWhiteSpace(_machineInformation.Family) ||
                    string.IsNullOrWhiteSpace(_machineInformation.SubBrand) ||
                    // this is the greedy bit. if for some reason the serial number is blank, then we need to get it now.
                    (greedy && string.IsNullOrWhiteSpace(_machineInformation.SerialNumber)))
                {
                    requiresMachineInformationUpdate = true;
                }

                // Do we require any of the MachineInformation properties?
                if (requiresMachineInformationUpdate && !_hasAlreadyMadeDriverRequest)
                {
                    // check if there is an updated version of the machine information
                    var tempmachineInformation = _machineInformation ?? new MachineInformation();

                    // get the default values
                    var defaultvalues = GetDefaultValues();

                    var driverInformation = await LoadFromDriver();

                    // get the values from the device enumerator
                    var enumeratorValues = await GetInfoFromDeviceEnumerator();

                    // we have some values from the device enumerator, maybe
                    if (driverInformation != null)
                    {
                        // The driver takes precedence: enumerator values are used only when the
                        // driver returned null, never both. Merging fills only blank fields, so
                        // cached values are never overwritten.
                        tempmachineInformation = MergeMachineInformation(tempmachineInformation, driverInformation);
                    }
                    else if(enumeratorValues != null)
                    {
                        tempmachineInformation = MergeMachineInformation(tempmachineInformation, enumeratorValues);
                    }

                    // Defaults are merged last so they only fill Brand and Webservice where
                    // nothing else supplied them.
                    tempmachineInformation = MergeMachineInformation(tempmachineInformation, defaultvalues);

                    _machineInformation = tempmachineInformation;
                    hasChanged = true;
                    _hasAlreadyMadeDriverRequest = true;
                }

                // have we already gotten the country and language information?
                if (!_hasAlreadyGotLocaleInformation)
                {
                    // check that the machine information is not null
                    _machineInformation = _machineInformation ?? new MachineInformation();

                    // get the country code and language, and add them to the response
                    var countryAndLanguage = GetCountryAndLanguage();

                    // don't process this if there was an exception
                    if (countryAndLanguage != null)
                    {
                        // For example, a cached "us"/"en" compared with "US"/"EN" counts as
                        // unchanged, so the file is not rewritten just for letter case.
                        if ((_machineInformation.CountryCode == null || !_machineInformation.CountryCode.Equals(countryAndLanguage.CountryCode, System.StringComparison.OrdinalIgnoreCase)) ||
                            _machineInformation.Locale == null || !_machineInformation.Locale.Equals(countryAndLanguage.Locale, System.StringComparison.OrdinalIgnoreCase)) 
                        {
                            // only update this file if any of these values are different than the cache
                            hasChanged = true;
                            _machineInformation.CountryCode = countryAndLanguage.CountryCode;
                            _machineInformation.Locale = countryAndLanguage.Locale;
                        }
                        
                    }

                    // A brand that is unset, the default, or Evritra is replaced by one derived
                    // from Family; any other brand is kept.
                    if (_machineInformation.Brand == MachineInformation.BrandType.Evritra || _machineInformation.Brand == MachineInformation.DefaultValues.Brand || _machineInformation.Brand == MachineInformation.BrandType.None)
                    {
                        // look up the brand based off the family
                        _machineInformation.Brand = GetBrandFromFamily(_machineInformation.Family);
                    }

                    // Locale and brand are resolved once per process run, so a region or language
                    // change made while the app runs is not picked up.
                    _hasAlreadyGotLocaleInformation = true;
                }

                // The file is rewritten only when something was loaded, merged or changed, which
                // avoids a save on every cached call.
                if(hasChanged && _machineInformation != null && _fileBasedMachineInformationAgent != null)
                {
                    await _fileBasedMachineInformationAgent.SaveMachineInformationAsync(_machineInformation);
                }
            }
            catch (System.Exception exception)
            {
                // Any failure is logged and swallowed, so the caller still gets the cached data or
                // defaults.
                Logger.Log(LogSeverity.Exception, "Exception while trying to retrieve system information", exception);
            }

            // The next caller is let in after the catch, so a failed call does not leave later
            // callers blocked.
            _getLock.Release();

            // Never returns null; defaults are returned when nothing could be loaded.
            return _machineInformation ?? GetDefaultValues();
        }

        /// <summary>
        /// helper function that will return the driver data
        /// </summary>
        /// <returns></returns>
        private async Task<MachineInformation> LoadFromDriver()
        {
            MachineInformation machineInformation = null;

            try
            {
                // only ask the driver if we have an agent for it
                if (_driverMachineInformationAgent != null)
                {
                    // A null agent, possible with the parameterless constructor, yields null here
                    // rather than an exception.
                    machineInformation = await _driverMachineInformationAgent.GetMachineInformationAsync();
                }
            }
            catch (System.Exception exception)
            {
                Logger.Log(LogSeverity.Exception, "Unable to get machine information from driver", exception);
            }

            return machineInformation;
        }

        /// <summary>
        /// gets all of the information it can from the device enumerator
        /// </summary>
        private async Task<MachineInformation> GetInfoFromDeviceEnumerator()
        {
            MachineInformation deviceEnumerationData = null;

            try
            {
                // only ask the device enumerator if we have an agent for it
                if (_deviceEnumerationMachineInformationAgent != null)
                {
                    deviceEnumerationData = await _deviceEnumerationMachineInformationAgent.GetMachineInformationAsync();
                }
            }
            catch (System.Exception exception)
            {
                Logger.Log(LogSeverity.Exception, "Unable to get machine information from device enumerator", exception);
            }

            return deviceEnumerationData;
        }

        /// <summary>
        /// helper function to log a machine model
        /// </summary>
        private void LogMachineInformation(string source, MachineInformation data)
        {
            var serializedData = SimpleSerializer.Serialize(data);
            var message = string.Format("{0} retrieved machine information.  It returned: {1}", source, serializedData);
            Logger.Log(LogSeverity.Information, message);
        }

        /// <summary>
        /// gets the default values as specified in the machine information model
        /// </summary>
        /// <returns></returns>
        private MachineInformation GetDefaultValues()
        {
            return new MachineInformation
            {
                Brand = MachineInformation.DefaultValues.Brand,
                Webservice = MachineInformation.DefaultValues.WebService,
            };
        }

        /// <summary>
        /// helper function to get the country and locale from the machine info model
        /// </summary>
        private MachineInformation GetCountryAndLanguage()
        {
            MachineInformation countryAndLanguage = null;

            try
            {
                var language = string.Empty;
                var countryId = string.Empty;

                var geographicRegion = new GeographicRegion();
                // The region code and language are lower-cased so they match the case-insensitive
                // comparison in the caller.
                countryId = geographicRegion.CodeTwoLetter;

                // the language will be returned as <LanguageID>-<CountryID> we only want the language id portion of the string
                var tokenizedLanguage = CultureInfo.CurrentUICulture.Name.Split('-');
                if ((tokenizedLanguage != null) && (tokenizedLanguage.Length >= 1))
                {
                    language = tokenizedLanguage[0];
                }

                countryAndLanguage = new MachineInformation
                {
                    CountryCode = countryId.ToLower(),
                    Locale = language.ToLower()
                };
            }
            catch (System.Exception exception)
            {
                Logger.Log(LogSeverity.Exception, "Exception while getting country and language", exception);
            }

            // Null means the lookup failed, and the caller then leaves CountryCode and Locale
            // untouched.
            return countryAndLanguage;
        }

        /// <summary>
        /// helper function to determine the brand of the machine from the family
        /// </summary>
        /// <param name="family"></param>
        /// <returns></returns>
        private MachineInformation.BrandType GetBrandFromFamily(string family)
        {
            var returnValue = MachineInformation.DefaultValues.Brand;

            if (!string.IsNullOrWhiteSpace(family))
            {
                // The "think" check runs first, so a family containing both "think" and "idea"
                // maps to Think.
                if (family.ToLowerInvariant().Contains("think"))
                {
                    returnValue = MachineInformation.BrandType.Think;
                }
                else if (family.ToLowerInvariant().Contains("idea"))
                {
                    returnValue = MachineInformation.BrandType.Idea;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// looks at the original data passed in, and the new data, and updates correctly. we want to look at
        /// the original data FIRST then new data but we also need to factor in any date based differences
        /// </summary>
        /// <param name="originalData"></param>
        /// <param name="newData"></param>
        /// <returns></returns>
        private MachineInformation MergeMachineInformation(MachineInformation originalData, MachineInformation newData)
        {
            MachineInformation combinedMachineInformation = null;
            try
            {
                // When either side is null no merge happens and originalData is returned, which is
                // null if originalData was null.
                if (originalData != null && newData != null)
                {
                    // Each field keeps the original value unless it is blank or None, so earlier
                    // sources always win over later ones.
                    combinedMachineInformation = new MachineInformation()
                    {
                        BiosVersion = string.IsNullOrWhiteSpace(originalData.BiosVersion) ? newData.BiosVersion : originalData.BiosVersion,
                        CountryCode = string.IsNullOrWhiteSpace(originalData.CountryCode) ? newData.CountryCode : originalData.CountryCode,
                        Family = string.IsNullOrWhiteSpace(originalData.Family) ? newData.Family : originalData.Family,
                        Locale = string.IsNullOrWhiteSpace(originalData.Locale) ? newData.Locale : originalData.Locale,
                        Manufacturer = string.IsNullOrWhiteSpace(originalData.Manufacturer) ? newData.Manufacturer : originalData.Manufacturer,
                        MTM = string.IsNullOrWhiteSpace(originalData.MTM) ? newData.MTM : originalData.MTM,
                        SerialNumber = string.IsNullOrWhiteSpace(originalData.SerialNumber) ? newData.SerialNumber : originalData.SerialNumber,
                        SubBrand = string.IsNullOrWhiteSpace(originalData.SubBrand) ? newData.SubBrand : originalData.SubBrand,
                        Webservice = string.IsNullOrWhiteSpace(originalData.Webservice) ? newData.Webservice : originalData.Webservice,
                        Enclosure = originalData.Enclosure.Equals(MachineInformation.EnclosureType.None) ? newData.Enclosure : originalData.Enclosure,
                        Brand = originalData.Brand.Equals(MachineInformation.BrandType.None) || originalData.Brand.Equals(MachineInformation.DefaultValues.Brand) ? newData.Brand : originalData.Brand,
                        
                        // the preload list uses whichever list has more entries
                        PreloadTagList = originalData.PreloadTagList
                    };

                    if (originalData.PreloadTagList != null)
                    {
                        if (newData.PreloadTagList != null)
                        {
                            // When both lists have the same count, the new list is used.
                            combinedMachineInformation.PreloadTagList = originalData.PreloadTagList.Count > newData.PreloadTagList.Count ? originalData.PreloadTagList : newData.PreloadTagList;
                        }
                    }
                    else
                    {
                        combinedMachineInformation.PreloadTagList = newData.PreloadTagList;
                    }

                    #region Datestamp

                    combinedMachineInformation.DateCreated = originalData.DateCreated;
                    if (originalData.DateCreated != null)
                    {
                        if (newData.DateCreated != null)
                        {
                            // The later DateCreated stamp is kept, so merging never moves the
                            // creation date backwards.
                            if (originalData.DateCreated.DateStamp < newData.DateCreated.DateStamp)
                            {
                                combinedMachineInformation.DateCreated = newData.DateCreated;
                            }
                        }
                    }
                    else
                    {
                        combinedMachineInformation.DateCreated = newData.DateCreated;
                    }

                    #endregion
                }
            }
            catch (System.Exception exception)
            {
                Logger.Log(LogSeverity.Exception, "Error while merging two machineInformation types", exception);
                // On any failure the unmerged original is returned instead of a partial result.
                combinedMachineInformation = null;
            }

            return combinedMachineInformation ?? originalData;
        }
    }
}
