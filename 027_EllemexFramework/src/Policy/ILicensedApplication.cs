using Ellemex.Framework.Wpf;
using Ellemex.License;
using System;
using System.Windows;

namespace Ellemex.Framework.Policy
{
    /// <summary>
    /// Provides all features supported by Ellemex license management
    /// </summary>
    public interface ILicensedApplication
    {
        /// <summary>
        ///  Sets a resource in the application and will override the initial one.
        /// </summary>
        /// <param name="key">
        ///  The key identifying the resource.
        /// </param>
        /// <param name="value">
        ///  The value to associate with the specified key
        /// </param>
        void SetResource(object key, object value);
        /// <summary>
        ///  Invoked when the first window is shown
        /// </summary>
        event EventHandler<FirstWindowShowEventArgs> FirstWindowShow;
        /// <summary>
        ///  Invoked when the last window closes
        /// </summary>
        event EventHandler<LastWindowCloseEventArgs> LastWindowClose;
        /// <summary>
        ///  Invoked when the application is activated
        ///  (after <see cref="LicenseManager.LicenseChanged"/>).
        /// </summary>
        event StartupEventHandler Startup;
        /// <summary>
        ///  Invoked when the application is about to shut down
        /// </summary>
        event ExitEventHandler Exit;
        /// <summary>
        ///  Retrieve the associated Ellemex Application ID.
        /// </summary>
        EllemexApplicationId AppId { get; }
    }
}
