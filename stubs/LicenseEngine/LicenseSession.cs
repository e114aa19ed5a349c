// Stand-in for an application licence session of the native licence engine LicenseWrap.dll. It
// holds no serial: every limitation is disabled, no trial runs or is extended, the start and the
// main window are refused, and no other application is allowed to start.
namespace LicenseWrap
{
    public sealed class LicenseSession
    {
        /// <summary>Engine answer to an application start: the licence does not allow it.</summary>
        public const int StartDenied = 1;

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

        public void Close()
        {
            closed = true;
        }
    }
}
