/*
 * Registers the Photobook plugin with the host, merges its shared XAML resources when the plugin
 * assembly loads, and starts the plugin only if the license check and the registry flag both pass.
 * If that start leaves the assembly loaded, every exported IEntryPoint is started later on the UI
 * dispatcher at background priority. Host shutdown and main-window closing are passed on through
 * static events.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Ellemex.License;
using Elnolin.Sdk;

namespace Elnolin.Plugins.Photobook.Plugin
{
    [ExportPlugin(9000)]
    public class EntryPoint : EntryPointBase
    {
        public static event EventHandler<EventArgs> AppShutdown;

        public static event EventHandler<CancelEventArgs> MainWindowClosing;

        /// <summary>
        /// Merged in this order, so on a key conflict a dictionary later in the array overrides an
        /// earlier one.
        /// </summary>
        private static readonly string[] SharedResourceUris = new string[]
            {
                @"pack://application:,,,/Photobook;Component/Resources/PhotobookPluginStrings.xaml",
                @"pack://application:,,,/Photobook;Component/Resources/Styles/PublicStyles.xaml"
            };

        public EntryPoint()
            : base(@"Photobook.dll")
        {
        }

        protected override void OnPluginAssemblyLoaded(Assembly pluginAssembly)
        {
            base.OnPluginAssemblyLoaded(pluginAssembly);

            // Load shared resources
            foreach (string uri in SharedResourceUris)
            {
                var setting = new ResourceDictionary { Source = new Uri(uri) };
                // An empty dictionary means the pack URI gave no content; the assertion reports
                // it, but the dictionary is merged anyway.
                Trace.Assert(setting.Count > 0, @"Photobook plugin resource not loaded.");
                Application.Current.Resources.MergedDictionaries.Add(setting);
            }
        }

        public override void OnStartup(Dispatcher uiDispatcher)
        {
            // Without a dispatcher the deferred start cannot be queued, so startup is abandoned.
            if (uiDispatcher == null)
            {
                Trace.TraceError(@"uiDispatcher parameter is null!");
                return;
            }

            // Start internal entry points now if plugin was NOT loaded by client entry point (normal use case).
            // Otherwise, start internal entry points LATER (since client entry point may need to load plugin feature).
            if (!IsPluginAssemblyLoaded)
            {
                if (IsLicensed && RegistryHelper.IsPhotobookSupported)
                    base.OnStartup(uiDispatcher);
                // Checked again because the base startup may have loaded the assembly; if the
                // license or registry check failed, nothing is scheduled.
                if (IsPluginAssemblyLoaded)
                    uiDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(InitInternalEntryPoints));
            }
        }

        private static void InitInternalEntryPoints()
        {
            // Internal entry points are found through the composition container and started in the
            // order it returns them.
            foreach (IEntryPoint entryPoint in CompositionHelper.Default.Container.GetExportedValues<IEntryPoint>())
            {
                entryPoint.Start();
            }
        }

        public override void OnShutdown()
        {
            // The event is static, so subscribers are reached without a reference to this
            // instance.
            ReportEvent(AppShutdown, EventArgs.Empty);
        }

        public override void OnMainWindowClosing(CancelEventArgs e)
        {
            // Subscribers receive the host's own args instance.
            ReportEvent(MainWindowClosing, e);
        }

        private static bool IsLicensed
        {
            get
            {
                var flags = GetLimitation_Flag.LIFFLAGS_READONLY_USED_COUNT;
                return LicenseHelper.GetLimitation(LicenseLimitationId.LID_PRODUCT_PHOTOBOOK, flags);
            }
        }
    }
}
