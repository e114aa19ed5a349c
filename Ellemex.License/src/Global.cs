using System;
using LicenseWrap;

namespace Ellemex.License
{
    /// <summary>
    /// Entry points of the licence SDK. Every answer comes from the licence engine (LicenseWrap).
    /// </summary>
    public static class Global
    {
        /// <summary>Lets the engine accept licences of older product generations.</summary>
        public static void EnableOldGenProducts(bool enable)
        {
            LicenseWrapApi.OldGenProducts = enable;
        }

        /// <summary>Lets the engine search licences under the older storage path.</summary>
        public static void EnableOldPathLicense(bool enable)
        {
            LicenseWrapApi.OldPathLicense = enable;
        }

        /// <summary>Whether a running application has started its licence (IEllemexApplication.OnAppStart) and not yet exited.</summary>
        public static bool IsEllemexLicenseInitializedByEllemexApplication()
        {
            return CEllemexApplicationAdapter.IsStarted;
        }

        /// <summary>Version of the installed licence data.</summary>
        public static long GetEllemexLicenseVersion()
        {
            return LicenseWrapApi.GetLicenseVersion();
        }

        /// <summary>Opens the serial store.</summary>
        public static ILicenseSetup GetLicenseSetup(bool reloadLicenses)
        {
            return new CLicenseSetup(reloadLicenses);
        }

        /// <summary>The stored serial with this serial string; null when none is stored.</summary>
        public static IAbstractSerialNumber GetAbstractSerialNumber(string serialNumber)
        {
            using (ILicenseSetup setup = GetLicenseSetup(false))
            {
                IAbstractSerialNumber serial;
                for (uint i = 0; (serial = setup.GetAbstractSerialNumber(i)) != null; i++)
                {
                    if (string.Equals(serial.GetSerialString(), serialNumber, StringComparison.OrdinalIgnoreCase))
                    {
                        return serial;
                    }
                }
            }
            return null;
        }

        /// <summary>Opens the licence of an application with the current licence version.</summary>
        public static IApplicationLicense CheckAndInitLicense(EllemexApplicationId applicationId)
        {
            return CheckAndInitLicense(applicationId, GetEllemexLicenseVersion(), null, (CheckAndInitLicense_Flag)0);
        }

        /// <summary>
        /// Opens the licence of an application. The returned licence reports what the engine finds
        /// for it (serial, limitations, branding).
        /// </summary>
        public static IApplicationLicense CheckAndInitLicense(EllemexApplicationId applicationId, long licenseVersion, string serial, CheckAndInitLicense_Flag flags)
        {
            LicenseSession session = LicenseWrapApi.OpenSession((int)applicationId, licenseVersion, (uint)flags);
            if (session == null)
            {
                return null;
            }
            return new ApplicationLicense(applicationId, session);
        }
    }
}
