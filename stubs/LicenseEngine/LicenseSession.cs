// Stand-in for an application licence session of the native licence engine LicenseWrap.dll. It
// holds no serial: every limitation is disabled, no trial runs or is extended, the start and the
// main window are refused, and no other application is allowed to start.
namespace LicenseWrap
{
    public sealed class LicenseSession
    {
        /// <summary>Engine answer to an application start: the licence does not allow it.</summary>
        public const int StartDenied = 1;

        /// <summary>Licence state: no valid serial is stored.</summary>
        public const int NoValidSerial = 1;

        /// <summary>Limitation state "disabled".</summary>
        public const int LimitationDisabled = 0;

        private bool closed;

        internal LicenseSession(int applicationId)
        {
            ApplicationId = applicationId;
        }

        /// <summary>The application the session was opened for.</summary>
        public int ApplicationId { get; }

        /// <summary>Name of the licensed application from the licence data; none without a serial.</summary>
        public string GetApplicationName()
        {
            return null;
        }

        /// <summary>Name of the licensed product from the licence data; none without a serial.</summary>
        public string GetProductName()
        {
            return null;
        }

        /// <summary>Branding and sub-branding of the licence; 0 (none) without a serial.</summary>
        public void GetBranding(out int brandingId, out int subBrandId)
        {
            brandingId = 0;
            subBrandId = 0;
        }

        /// <summary>Number of serials stored for the application: none.</summary>
        public int GetSerialCount()
        {
            return 0;
        }

        /// <summary>Index of the serial the licence uses; -1: none is used.</summary>
        public int GetUsedSerialIndex()
        {
            return -1;
        }

        /// <summary>The serial string of a stored serial. There are no serials, so any index is out of range.</summary>
        public string GetSerialString(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        /// <summary>Distribution channel id of a stored serial. There are no serials, so any index is out of range.</summary>
        public int GetSerialDistrib(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        /// <summary>Reads a limitation of one stored serial. There are no serials, so any index is out of range.</summary>
        public int GetSerialLimitation(int serialIndex, int limitationId, out long value)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        /// <summary>Reads a limitation of the licence; with no serial every limitation is disabled with value 0.</summary>
        public int GetLimitation(int limitationId, uint flags, out long value)
        {
            value = 0;
            return LimitationDisabled;
        }

        /// <summary>Whether the licence allows the language. Without a licence none is allowed.</summary>
        public bool IsLanguageAllowed(string cultureName)
        {
            return false;
        }

        /// <summary>Answer to the application start: refused.</summary>
        public int OnAppStart(uint applicationFlags, uint initFlags, string cultureName)
        {
            return StartDenied;
        }

        /// <summary>Whether the main window may be shown: no.</summary>
        public bool OnShowMainWindow()
        {
            return false;
        }

        /// <summary>Whether the main window may close: the engine holds nothing open.</summary>
        public bool OnCloseMainWindow()
        {
            return true;
        }

        /// <summary>The application and variant the licence was issued for: no serial names another, so the session's own application and no variant (0).</summary>
        public void GetApplicationId(out int applicationId, out int variant)
        {
            applicationId = ApplicationId;
            variant = 0;
        }

        /// <summary>Product and product group of the licence; 0 (unknown) without a serial.</summary>
        public int GetProductId()
        {
            return 0;
        }

        public int GetProductGroupId()
        {
            return 0;
        }

        /// <summary>Licence state for a culture (EULA, serial); without a serial: no valid serial (1).</summary>
        public int GetState(string cultureName)
        {
            return NoValidSerial;
        }

        /// <summary>Licence state of one application variant: disabled, with value 0; the licence holds none.</summary>
        public int GetApplicationState(int applicationId, int variant, out long value, out int maxValue)
        {
            value = 0;
            maxValue = 0;
            return LimitationDisabled;
        }

        /// <summary>Whether a limitation is shown to the user; the licence lists none.</summary>
        public bool IsLimitationVisible(int limitationId)
        {
            return false;
        }

        /// <summary>Update offered by the licence server for an application: none is known (no server).</summary>
        public bool GetUpdateState(int applicationId, out string version, out string releaseNote, out bool forceUpdate)
        {
            version = string.Empty;
            releaseNote = string.Empty;
            forceUpdate = false;
            return false;
        }

        /// <summary>Ellemex 365 subscription state (0: none) and its days left (0).</summary>
        public int GetSubscriptionState(out int remainingDays)
        {
            remainingDays = 0;
            return 0;
        }

        /// <summary>Whether a user is signed in to the licence account; there is no sign-in here.</summary>
        public bool IsSignedIn()
        {
            return false;
        }

        /// <summary>Re-reads the stored licences; none is stored, so nothing changes.</summary>
        public void Reload(uint flags)
        {
        }

        /// <summary>Product, OEM id, expiry and other data of a stored serial. There are no serials, so any index is out of range.</summary>
        public int GetSerialProduct(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public int GetSerialProductGroup(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public int GetSerialGeneration(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public int GetSerialOem(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public int GetSerialInstallerCategory(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public string GetSerialInternalProductName(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public bool IsSerialDemo(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public bool IsSerialRetail(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public bool IsSerialFromStore(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public bool IsSerialExpired(int serialIndex)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public bool IsSerialApplicationStartable(int serialIndex, int applicationId)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public string FormatSerial(int serialIndex, uint flags)
        {
            throw new System.ArgumentOutOfRangeException(nameof(serialIndex));
        }

        public void Close()
        {
            closed = true;
        }
    }
}
