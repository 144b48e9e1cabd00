// Stand-in for the Windows Runtime: Windows.ApplicationModel (the package: its folder and family name).
using System;
using Windows.Storage;

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        private static readonly Package s_current = new Package();

        private Package()
        {
        }

        public static Package Current
        {
            get { return s_current; }
        }

        public PackageId Id
        {
            get { return new PackageId(); }
        }

        /// <summary>The program's own folder.</summary>
        public StorageFolder InstalledLocation
        {
            get { return new StorageFolder(AppContext.BaseDirectory); }
        }
    }

    public sealed class PackageId
    {
        internal PackageId()
        {
        }

        /// <summary>WINRT_PACKAGE_FAMILY_NAME, else a plain default.</summary>
        public string FamilyName
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("WINRT_PACKAGE_FAMILY_NAME");
                return string.IsNullOrEmpty(name) ? "Common.Example_ev7q0042abcde" : name;
            }
        }
    }
}
