// Stand-in for the native licence engine LicenseWrap.dll (its global entry points), which the
// Ellemex.License SDK calls. No licence data is installed here and this engine holds no keys: it
// refuses everything. No serial is valid, no feature is licensed, no trial is extended and no
// application start is allowed.
namespace LicenseWrap
{
    public static class LicenseWrapApi
    {
        /// <summary>Result code of a refused serial: the serial does not verify.</summary>
        public const int SerialVerificationFailed = 1;

        private static readonly object sync = new object();

        private static bool oldGenProducts;

        private static bool oldPathLicense;

        /// <summary>Whether licences of older product generations are searched too.</summary>
        public static bool OldGenProducts
        {
            get { lock (sync) { return oldGenProducts; } }
            set { lock (sync) { oldGenProducts = value; } }
        }

        /// <summary>Whether licences under the older storage path are searched too.</summary>
        public static bool OldPathLicense
        {
            get { lock (sync) { return oldPathLicense; } }
            set { lock (sync) { oldPathLicense = value; } }
        }

        /// <summary>Version of the installed licence data; 0 when none is installed (always, here).</summary>
        public static long GetLicenseVersion()
        {
            return 0;
        }

        /// <summary>
        /// Opens the licence session of an application. The session finds no serial, so it reports
        /// the application as unlicensed.
        /// </summary>
        public static LicenseSession OpenSession(int applicationId, long licenseVersion, uint flags)
        {
            return new LicenseSession(applicationId);
        }

        /// <summary>Whether the licence allows an application to start (and be shown): no application is licensed.</summary>
        public static bool IsApplicationAllowed(int applicationId)
        {
            return false;
        }

        /// <summary>Whether the engine's licence records an application as installed: it records none.</summary>
        public static bool IsApplicationInstalled(int applicationId)
        {
            return false;
        }

        /// <summary>Verifies a serial number. No serial verifies.</summary>
        public static int StoreSerial(string serial, uint flags)
        {
            return SerialVerificationFailed;
        }

        /// <summary>Removes a stored serial. None is stored, so nothing is removed (-1).</summary>
        public static int RemoveSerial(string serial)
        {
            return -1;
        }

        /// <summary>Resolves a web link id to its address. No link table is installed, so no address is known.</summary>
        public static string GetWebLinkUrl(int webLinkId, string cultureName)
        {
            return null;
        }

        /// <summary>Reads a company string (copyright, address, description) of the licence data; none is installed.</summary>
        public static string GetCompanyString(int stringId)
        {
            return string.Empty;
        }
    }
}
