namespace Elnolin.Plugins.ExternalPlaylist.Plugin
{
    using System;
    using System.Collections.Concurrent;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Reflection;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Helper;
    using Microsoft.Win32;
    

    /// <summary>
    /// Entry point of the plug-in, used by the plug-in loader to load the plug-in
    /// and to notify it at different stages of the app execution.
    /// </summary>
    [ExportPlugin(15000d)]
    public class EntryPoint : EntryPointBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryPoint"/> class.
        /// </summary>
        public EntryPoint()
          : base("ExternalPlaylist.dll")
        {
            
        }

        #endregion Constructors
       
        #region Event publishing

        /// <summary>
        /// Occurs when the application is shut down.
        /// </summary>
        /// <remarks>
        /// <see cref="EventArgs.Empty"/> is passed as the event's accompanying argument.
        /// </remarks>
        public static event EventHandler<EventArgs> AppShutdown;

        /// <summary>
        /// Occurs when the application main window is closing.
        /// </summary>
        /// <remarks>
        /// <see cref="CancelEventArgs"/> is passed as the event's accompanying argument.
        /// </remarks>
        public static event EventHandler<CancelEventArgs> MainWindowClosing;

        #endregion Event publishing

        #region Plugin entry point interface implementation

        /// <summary>
        /// Location of the plugin string table resource.
        /// </summary>
        public const string StringTableUri = 
            @"pack://application:,,,/ExternalPlaylist;Component/Resources/ExternalPlaylistPluginStrings.xaml";

        /// <summary>
        /// Called when the plugin assembly is loaded. Loads the plugin string table
        /// and merges it into the application resources.
        /// </summary>
        /// <param name="pluginAssembly">
        /// The loaded plugin assembly.
        /// </param>
        protected override void OnPluginAssemblyLoaded(Assembly pluginAssembly)

        {
            // call the base implementation of this method
            // (required for the plugin framework to function properly)
            base.OnPluginAssemblyLoaded(pluginAssembly);

            // add stings to the list of plugin string tables
         
            System.Windows.ResourceDictionary pluginStringTable = new System.Windows.ResourceDictionary()
            { Source = 
                new Uri(StringTableUri, UriKind.RelativeOrAbsolute) };
            // A Source that cannot be resolved throws rather than yielding an empty dictionary, so
            // this assert only catches a resource file that loads but defines no entries; in
            // release builds it reports and continues.
            Trace.Assert(pluginStringTable.Count > 0, "ExternalPlaylist plugin string table not loaded.");

            // merge the loaded string table to the application resources
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(pluginStringTable);
        }

        /// <summary>
        /// Only CA2001 is suppressed; the message names Assembly.LoadFile, which this method does
        /// not call directly.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", 
            MessageId = "System.Reflection.Assembly.LoadFile", Justification = "Load at runtime.")]
        public override void OnStartup(System.Windows.Threading.Dispatcher uiDispatcher)
        {
            // A FileNotFoundException from base startup is swallowed so a missing dependency
            // leaves the plugin loaded but not started, instead of failing host startup. Any other
            // exception still propagates.
            try
            {
                // IsLicensed is constant true, so base startup always runs; the check only marks
                // where a gate would sit.
                if (IsLicensed) 
                {
                    
                    base.OnStartup(uiDispatcher);
                }
            }
            catch (FileNotFoundException)
            {
                
            } 
        }

        /// <summary>
        /// Both events are static, so subscribers stay attached across instances and must
        /// unsubscribe themselves to be released.
        /// </summary>
        public override void OnShutdown()
        {
            // Publish the event to whoever might be interested in it.
            ReportEvent(AppShutdown, EventArgs.Empty);
        }

        /// <summary>
        /// The host's own CancelEventArgs is forwarded unchanged, so a listener setting Cancel acts
        /// on the host's closing decision.
        /// </summary>
        public override void OnMainWindowClosing(CancelEventArgs e)
        {
            // Publish the event to whoever might be interested in it.
            ReportEvent(MainWindowClosing, e);
        }

        #endregion Plugin entry point interface implementation

        private static bool IsLicensed
        {
            get
            {
                return true;
            }
        }
    }
}
