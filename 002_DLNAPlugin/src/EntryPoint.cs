/*
 * Plugin entry point that, once its assembly loads, merges its string and style resource
 * dictionaries into the application resources and republishes host lifecycle calls as static
 * events. Base startup work runs only when the DLNA licence feature is available, yet the startup
 * event is raised either way.
 */
namespace DLNA.Plugin
{
    #region UsingDirectives

    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Windows;

    using Ellemex.License;

    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Helper;

    #endregion

    [ExportPlugin(18000)]
    public class EntryPoint : EntryPointBase
    {
        /// <summary>
        /// Occurs on application shut down.
        /// </summary>
        public static event EventHandler<EventArgs> AppShutdown;

        /// <summary>
        /// Occurs on application startup.
        /// </summary>
        public static event EventHandler<EventArgs> AppStartup;

        /// <summary>
        /// Occurs when [main window is closing].
        /// </summary>
        public static event EventHandler<CancelEventArgs> MainWindowClosing;

        #region StaticReadonlyProperties

        /// <summary>
        /// Recomputed on every access, so a licence change is seen at the next startup check.
        /// </summary>
        private static bool IsLicensed
        {
            get
            {
                return LicenseHelper.IsFeatureAvailable((LicenseLimitationId)LimitationDef.DlnaModule);
            }
        }
        #endregion

        #region constant fields

        public const string StringTableUri = "pack://application:,,,/DLNA;Component/Resources/DLNAStrings.xaml";

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "DLNA")]
        public const string DLNAStylesUri = "pack://application:,,,/DLNA;Component/Resources/Styles/DLNAStyles.xaml";

        #endregion

        /// <summary>
        /// Passes the plugin assembly file name to the base class.
        /// </summary>
        public EntryPoint()
            : base("DLNA.dll")
        {
        }

        /// <summary>
        /// Invokes when plugin assembly is loaded.
        /// </summary>
        /// <param name="pluginAssembly">The plugin assembly instance.</param>
        protected override void OnPluginAssemblyLoaded(Assembly pluginAssembly)
        {
            base.OnPluginAssemblyLoaded(pluginAssembly);

            var rd = new ResourceDictionary { Source = new Uri(StringTableUri, UriKind.RelativeOrAbsolute) };
            var rdStyles = new ResourceDictionary { Source = new Uri(DLNAStylesUri, UriKind.RelativeOrAbsolute) };

            // Added application-wide so any window can resolve these keys; WPF lets the later
            // merged dictionary (styles) win on duplicate keys.
            Application.Current.Resources.MergedDictionaries.Add(rd);
            Application.Current.Resources.MergedDictionaries.Add(rdStyles);
        }

        public override void OnShutdown()
        {
            this.ReportEvent(AppShutdown, EventArgs.Empty);
        }

        public override void OnMainWindowClosing(CancelEventArgs e)
        {
            // The same CancelEventArgs instance reaches handlers, so setting Cancel there affects
            // the host's closing.
            this.ReportEvent(MainWindowClosing, e);
        }

        public override void OnStartup(System.Windows.Threading.Dispatcher uiDispatcher)
        {
            // Without the licence the base startup is skipped, but subscribers to AppStartup are
            // still notified below.
            if (IsLicensed)
            {
                base.OnStartup(uiDispatcher);
            }

            this.ReportEvent(AppStartup, EventArgs.Empty);
        }
    }
}
