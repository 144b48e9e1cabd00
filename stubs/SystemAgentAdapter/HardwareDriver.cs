// Stand-in for Components.SystemAgentAdapter: the hardware driver, read from the SMBIOS values that
// Linux shows in /sys/class/dmi/id (the environment variable DMI_FOLDER names another folder).
using System;
using System.IO;

namespace Components.SystemAgentAdapter
{
    /// <summary>
    /// The driver's interface. The driver is present when the DMI folder exists.
    /// </summary>
    public sealed class CUMDFAdapterInf
    {
        internal static string DmiFolder
        {
            get { return Environment.GetEnvironmentVariable("DMI_FOLDER") ?? "/sys/class/dmi/id"; }
        }

        public bool InitUMDFDevice()
        {
            return Directory.Exists(DmiFolder);
        }

        public void GetHardwareInfo(CHardwareInfo hardwareInfo)
        {
            hardwareInfo.BiosVersion = ReadValue("bios_version");
            hardwareInfo.Version = ReadValue("product_version");
            hardwareInfo.Manufacturer = ReadValue("sys_vendor");
            hardwareInfo.BrandTypeEx = ReadValue("product_family");
            hardwareInfo.SerialNumber = ReadValue("product_serial");
            hardwareInfo.ProductName = ReadValue("product_name");
        }

        /// <summary>
        /// A value that is not there, or cannot be read, reads as empty.
        /// </summary>
        private static string ReadValue(string name)
        {
            try
            {
                return File.ReadAllText(Path.Combine(DmiFolder, name)).Trim();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Filled by CUMDFAdapterInf.GetHardwareInfo. Brand type and enclosure type have no DMI text
    /// and read empty.
    /// </summary>
    public sealed class CHardwareInfo
    {
        internal string BiosVersion = string.Empty;
        internal string Version = string.Empty;
        internal string Manufacturer = string.Empty;
        internal string BrandTypeEx = string.Empty;
        internal string SerialNumber = string.Empty;
        internal string ProductName = string.Empty;

        public string GetBIOSVersion()
        {
            return BiosVersion;
        }

        public string GetVersion()
        {
            return Version;
        }

        public string GetManufacturer()
        {
            return Manufacturer;
        }

        public string GetBrandType()
        {
            return string.Empty;
        }

        public string GetBrandTypeEx()
        {
            return BrandTypeEx;
        }

        public string GetEnclosureType()
        {
            return string.Empty;
        }

        public string GetSerialNum()
        {
            return SerialNumber;
        }

        public string GetProductName()
        {
            return ProductName;
        }
    }
}
