/*
 * Registers a plugin whose loaded assembly merges its string table into the application's
 * resources. Base startup runs only when the license feature is available. Shutdown and
 * main-window-closing notifications are handed to the base ReportEvent helper together with the
 * matching static events.
 */
namespace Elnolin.Plugins.DiscCopy.Plugin
{
    using Ellemex.License;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Helper;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Threading;

    [ExportPlugin(12000)]
    public class EntryPoint : EntryPointBase
    {
        public const string StringTableUri = "pack://application:,,,/DiscCopy;Component/Resources/DiscCopyStrings.xaml";

        public static event EventHandler<EventArgs> AppShutdown;

        public static event EventHandler<CancelEventArgs> MainWindowClosing;

        public EntryPoint() : base("DiscCopy.dll")
        {
        }

        protected override void OnPluginAssemblyLoaded(Assembly pluginAssembly)
        {
            base.OnPluginAssemblyLoaded(pluginAssembly);
            // The pack URI points at a XAML dictionary inside the DiscCopy assembly, so the
            // dictionary can only be built once that assembly has loaded.
            ResourceDictionary pluginStringTableDictionary = new ResourceDictionary {
                Source = new Uri(StringTableUri, UriKind.RelativeOrAbsolute)
            };
            // Merging into the application-wide dictionaries lets any window resolve these
            // strings; this needs Application.Current to exist.
            Application.Current.Resources.MergedDictionaries.Add(pluginStringTableDictionary);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId="System.Reflection.Assembly.LoadFile", Justification="Load at runtime.")]
        public override void OnStartup(Dispatcher uiDispatcher)
        {
            // Without a license, base startup is skipped, but the shutdown and closing overrides
            // still report their events.
            if (IsLicensed)
            {
                base.OnStartup(uiDispatcher);
            }
        }

        public override void OnShutdown()
        {
            base.ReportEvent<EventArgs>(AppShutdown, EventArgs.Empty);
        }

        public override void OnMainWindowClosing(CancelEventArgs e)
        {
            base.ReportEvent<CancelEventArgs>(MainWindowClosing, e);
        }

        /// <summary>
        /// The expression body queries the license helper on every read rather than caching the
        /// result.
        /// </summary>
        private static bool IsLicensed =>
            LicenseHelper.IsFeatureAvailable(LicenseLimitationId.LIMITATION_ID_DISCCOPY);
    }
}
