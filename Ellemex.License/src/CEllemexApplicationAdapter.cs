/*
 * Connects an application's start, window and exit events to a licence engine session. OnAppStart
 * opens a session for the given application, replacing any earlier one, and OnAppExit or Dispose
 * closes it. A static counter shared by all instances tracks how many of them hold a session, and
 * IsStarted reads it. Checks of whether an application is allowed or installed go to
 * LicenseWrapApi directly and work without a session.
 */
using System;
using System.Globalization;
using LicenseWrap;

namespace Ellemex.License
{
    /// <summary>
    /// IEllemexApplication over the licence engine. OnAppStart opens the engine session of the
    /// starting application; the window and name calls answer from that session.
    /// </summary>
    public class CEllemexApplicationAdapter : IEllemexApplication
    {
        /// <summary>
        /// Number of instances that currently hold an open session; Interlocked keeps it consistent
        /// when instances start and exit on different threads.
        /// </summary>
        private static int startedCount;

        private LicenseSession session;

        internal static bool IsStarted
        {
            get { return System.Threading.Volatile.Read(ref startedCount) > 0; }
        }

        public OnAppStart_Status OnAppStart(EllemexApplicationId applicationId, EllemexApplicationFlags applicationFlags, LicenseInitFlags initFlags, IntPtr parentWindow, CultureInfo culture)
        {
            // A repeated OnAppStart closes the old session without counting again, so each
            // instance adds at most one to the counter.
            if (session != null)
            {
                session.Close();
            }
            else
            {
                System.Threading.Interlocked.Increment(ref startedCount);
            }
            // initFlags goes both to the session's opening and to its OnAppStart.
            session = LicenseWrapApi.OpenSession((int)applicationId, LicenseWrapApi.GetLicenseVersion(), (uint)initFlags);
            return (OnAppStart_Status)session.OnAppStart((uint)applicationFlags, (uint)initFlags, culture?.Name);
        }

        public bool OnShowMainWindow(IntPtr mainWindow)
        {
            // Without a session the main window is reported as not shown, while closing it is
            // reported as allowed.
            return session != null && session.OnShowMainWindow();
        }

        public bool OnCloseMainWindow(IntPtr mainWindow)
        {
            return session == null || session.OnCloseMainWindow();
        }

        public void OnAppExit()
        {
            // The counter drops only when a session was held, so repeated OnAppExit or Dispose
            // calls keep it balanced.
            if (session != null)
            {
                session.Close();
                session = null;
                System.Threading.Interlocked.Decrement(ref startedCount);
            }
        }

        public string GetApplicationName()
        {
            return session?.GetApplicationName();
        }

        public bool IsApplicationVisible(EllemexApplicationId applicationId)
        {
            return LicenseWrapApi.IsApplicationAllowed((int)applicationId);
        }

        public bool CheckAndDisplayApplication(EllemexApplicationId applicationId, IntPtr parentWindow, string title = null, string message = null, WebLinkId webLink = WebLinkId.NO_LINK)
        {
            bool allowedByLicense = false;
            // True only when the application is installed and the licence also allows it.
            return CheckAndDisplayApplication(applicationId, parentWindow, title, message, webLink, ref allowedByLicense) && allowedByLicense;
        }

        /// <summary>
        /// Returns whether the application is installed; allowedByLicense tells whether the licence
        /// lets it start.
        /// </summary>
        public bool CheckAndDisplayApplication(EllemexApplicationId applicationId, IntPtr parentWindow, string title, string message, WebLinkId webLink, ref bool allowedByLicense)
        {
            // Both answers come from LicenseWrapApi and do not depend on this instance's session.
            allowedByLicense = LicenseWrapApi.IsApplicationAllowed((int)applicationId);
            return LicenseWrapApi.IsApplicationInstalled((int)applicationId);
        }

        public void Dispose()
        {
            OnAppExit();
        }
    }
}
