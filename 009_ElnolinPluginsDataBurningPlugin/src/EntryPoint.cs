/*
 * Registers a plugin that merges its string resources into the application's resources once its
 * assembly loads. It runs the base startup only when a license feature is available. On
 * main-window closing, it hands the static MainWindowClosing event and the closing args to
 * ReportEvent.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Ellemex.License;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.DataBurning.Plugin
{
    [ExportPlugin(12000)]
    public class EntryPoint : EntryPointBase
    {
        /// <summary>
        /// The pack URI points at a resource inside the DataBurning assembly, matching the name
        /// passed to the base constructor.
        /// </summary>
        public const string StringTableUri = "pack://application:,,,/DataBurning;Component/Resources/DataBurningStrings.xaml";

        public static event EventHandler<CancelEventArgs> MainWindowClosing;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryPoint"/> class.
        /// </summary>
        public EntryPoint()
            : base("DataBurning.dll")
        {
        }

        protected override void OnPluginAssemblyLoaded(Assembly pluginAssembly)
        {
            var dataBurningStrings = new ResourceDictionary
            {
                Source = new Uri(StringTableUri, UriKind.RelativeOrAbsolute)
            };
            // Adding to Application.Current merges the strings app-wide and throws if no
            // Application exists yet.
            Application.Current.Resources.MergedDictionaries.Add(dataBurningStrings);            
        }

        private static bool IsLicensed
        {
            get { return LicenseHelper.IsFeatureAvailable(LicenseLimitationId.ElnolinStudioSuite); }
        }

        public override void OnStartup(Dispatcher uiDispatcher)
        {
            // Without the licensed feature the base startup is skipped entirely, so nothing else
            // in the plugin starts.
            if (IsLicensed)
            {
                base.OnStartup(uiDispatcher);
            }
        }

        public override void OnMainWindowClosing(CancelEventArgs e)
        {
            ReportEvent(MainWindowClosing, e);
        }
    }
}
