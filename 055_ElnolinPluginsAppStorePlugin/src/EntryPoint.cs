/*
 * Registers the plug-in with the host and prepares it. Once its assembly loads, the plug-in's
 * string table and styles are loaded from pack URIs and merged into the application-wide
 * resources. At startup, the base initialization runs only when the store limitation check in the
 * license passes.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Ellemex.License;  //  Need this to get LicenseLimitation at compile-time

namespace Elnolin.Plugins.AppStore.Plugin
{
    /// <summary>
    /// EntryPoint represents the entry-point of the plug-in.
    /// This class provides basic initialization functionality,
    /// which can be customized to meet specific requirements of each plug-in.
    /// </summary>
    [ExportPlugin(15001.0)]
    public class EntryPoint : EntryPointBase
    {
        public const string StringTableUri = "pack://application:,,,/AppStore;Component/Resources/AppStoreStrings.xaml";
        public const string AppStoreStylesUri = "pack://application:,,,/AppStore;Component/Resources/Styles.xaml";

        public EntryPoint()
            : base("AppStore.dll")
        {
        }

        protected override void OnPluginAssemblyLoaded(Assembly pluginAssembly)
        {
            ResourceDictionary AppStoreStringTable = new ResourceDictionary() { Source = new Uri(EntryPoint.StringTableUri, UriKind.RelativeOrAbsolute) };
            ResourceDictionary AppStoreStyles = new ResourceDictionary() { Source = new Uri(EntryPoint.AppStoreStylesUri, UriKind.RelativeOrAbsolute) };
            
            // Checks that the string table resolved to at least one entry before it is merged.
            Trace.Assert(AppStoreStringTable.Count > 0, "App Store plugin string table not loaded.");
            Application.Current.Resources.MergedDictionaries.Add(AppStoreStringTable);
            // Styles are merged after the strings, so on a duplicate key the styles entry wins in
            // resource lookups.
            Application.Current.Resources.MergedDictionaries.Add(AppStoreStyles);
        }

        public override void OnStartup(Dispatcher uiDispatcher)
        {
            // When the check fails, base startup is skipped and nothing else runs here.
            if (IsLicensed)
            {
                base.OnStartup(uiDispatcher);
            }
        }

        private static bool IsLicensed
        {
            get
            {
                // Evaluated afresh on each read, with no cached result.
                return LicenseHelper.GetLimitation(LicenseLimitationId.LimitationStore, GetLimitation_Flag.GetLimitation_Flag_Check);
            }
        }

    }
}
