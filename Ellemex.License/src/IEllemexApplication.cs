using System;
using System.Globalization;

namespace Ellemex.License
{
    /// <summary>
    /// The licence's view of a running application: its start, main window and exit, and the
    /// other applications it may start.
    /// </summary>
    public interface IEllemexApplication : IDisposable
    {
        OnAppStart_Status OnAppStart(EllemexApplicationId applicationId, EllemexApplicationFlags applicationFlags, LicenseInitFlags initFlags, IntPtr parentWindow, CultureInfo culture);

        bool OnShowMainWindow(IntPtr mainWindow);

        bool OnCloseMainWindow(IntPtr mainWindow);

        void OnAppExit();

        string GetApplicationName();

        bool IsApplicationVisible(EllemexApplicationId applicationId);

        bool CheckAndDisplayApplication(EllemexApplicationId applicationId, IntPtr parentWindow, string title = null, string message = null, WebLinkId webLink = WebLinkId.NO_LINK);

        bool CheckAndDisplayApplication(EllemexApplicationId applicationId, IntPtr parentWindow, string title, string message, WebLinkId webLink, ref bool allowedByLicense);
    }
}
