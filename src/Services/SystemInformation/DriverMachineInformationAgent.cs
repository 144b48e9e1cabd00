/*
 * Fetches hardware details through a driver adapter and caches them for the life of the instance,
 * including BIOS version, manufacturer, serial number, brand and enclosure type.
 * GetMachineInformationAsync makes callers take turns on an auto-reset event, loads once, and
 * returns the cached object on later calls. Because a failed load leaves the cache null, the next
 * call tries the driver again. AreDependenciesPresent reports whether the driver initializes, and
 * saving is not supported.
 */
using System.Threading;
using Common.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using Components.SystemAgentAdapter;


namespace Common.Services.SystemInformation
{
    public class DriverMachineInformationAgent : IMachineInformationAgent
    {
        /// <summary>
        /// Signalled while no load runs, so concurrent callers wait until the first load
        /// finishes.
        /// </summary>
        AutoResetEvent _resetEvent = new AutoResetEvent(true);

        private MachineInformation _cachedMachineInformation;

        readonly CUMDFAdapterInf _productInfoAdaptor;

        public DriverMachineInformationAgent()
        {

           _productInfoAdaptor = new CUMDFAdapterInf();

        }
        /// <summary>
        /// Get product information from the driver. The result is cached after the first call.
        /// </summary>
        public Task<MachineInformation> GetMachineInformationAsync()
        {
            //wait for the other event to complete.
            _resetEvent.WaitOne();
            try
            {
                if (_cachedMachineInformation == null)
                {
                    _cachedMachineInformation = LoadHardwareInformation();
                }
            }
            finally
            {
                // The event auto-resets, so each Set releases only one waiting caller, also after
                // a failed load.
                _resetEvent.Set();
            }
            // All work, including any wait on the event, runs synchronously on the calling thread;
            // the returned task is already complete and may hold null.
            return Task.FromResult(_cachedMachineInformation);

        }

        public Task<bool> SaveMachineInformationAsync(MachineInformation machineInformation)
        {
            throw new NotSupportedException();
        }

        #region Private Methods
        public Task<bool> AreDependenciesPresent()
        {
            bool dependenciesPresent = false;
            try
            {
                // Any exception from initializing the driver is reported as false rather than
                // thrown.
                dependenciesPresent = CheckIfDriverWorks();
            }
            catch (Exception)
            {
            }
            return Task.FromResult(dependenciesPresent);
        }

        private MachineInformation LoadHardwareInformation()
        {
            MachineInformation deviceInfo = null;

            // Initialization is attempted on every load; when it fails the method returns null
            // instead of a partly filled object.
            if (CheckIfDriverWorks())
            {
                
                CHardwareInfo hardwareInfo = new CHardwareInfo();
                // The adapter fills the passed CHardwareInfo, whose getters are then read one by
                // one.
                _productInfoAdaptor.GetHardwareInfo(hardwareInfo);
                deviceInfo = new MachineInformation();
                deviceInfo.BiosVersion = hardwareInfo.GetBIOSVersion();
                deviceInfo.Family = hardwareInfo.GetVersion();
                deviceInfo.Manufacturer = hardwareInfo.GetManufacturer();
                deviceInfo.SubBrand = hardwareInfo.GetBrandTypeEx();

                deviceInfo.SerialNumber = hardwareInfo.GetSerialNum();

                deviceInfo.MTM = hardwareInfo.GetProductName();

                string brandTypeString = hardwareInfo.GetBrandType();
                MachineInformation.BrandType brandtype = MachineInformation.BrandType.None;
                // Parsing is case-sensitive and accepts member names or numeric strings; on
                // failure TryParse sets the out variable to the enum's zero value.
                Enum.TryParse(brandTypeString, false, out brandtype);
                deviceInfo.Brand = brandtype;

                var enclosureTypeString = hardwareInfo.GetEnclosureType();
                MachineInformation.EnclosureType enclosuretype = MachineInformation.EnclosureType.None;
                Enum.TryParse(enclosureTypeString, false, out enclosuretype);
                deviceInfo.Enclosure = enclosuretype;
            }

            return deviceInfo;
        }

        private bool CheckIfDriverWorks()
        {
            return _productInfoAdaptor.InitUMDFDevice();
        }
        #endregion
    }
}
