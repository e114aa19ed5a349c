using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Base class for classes that implements the <see cref="IPlugin"/> interface.
    /// </summary>
    public abstract class EntryPointBase : IPlugin
    {
        /// <summary>
        /// Gets or sets the name of the plug-in assembly.
        /// </summary>
        protected string PluginAssemblyName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Plugin assembly is loaded..
        /// </summary>
        protected bool IsPluginAssemblyLoaded { get; set; }

        /// <summary>
        /// Gets a value indicating whether the restart manager is blocked.
        /// </summary>
        virtual public bool IsRestartManagerBlocked => false;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryPointBase"/> class.
        /// </summary>
        /// <param name="pluginAssemblyName">The name of the plug-in assembly.</param>
        protected EntryPointBase(string pluginAssemblyName)
        {
            // This may be a file name or a path. Only the name without extension is used at
            // startup, e.g. "Plugins\Foo.dll" loads "Foo".
            PluginAssemblyName = pluginAssemblyName;
        }

        /// <summary>
        /// Called when the main window are being closed.
        /// </summary>
        /// <param name="e">Event arguments. Call <see cref="CancelEventArgs.Cancel"/> to cancel the closing operation.</param>
        virtual public void OnMainWindowClosing(CancelEventArgs e)
        {
        }

        /// <summary>
        /// Called when the application requests the plug-in to process any specified arguments and command line switches.
        /// </summary>
        /// <param name="arguments">The not-yet-processed arguments called with the application. The plug-in should remove the entries it has processed.</param>
        /// <param name="switches">The not-yet-process switches called with the application. The plug-in should remove the entries it has processed.</param>
        /// <returns>True if the plug-in processes the arguments/switches. False otherwise.</returns>
        virtual public bool OnProcessArguments(ReadOnlyCollection<string> arguments, IDictionary<string, string> switches)
        {
            // By default the plug-in claims no arguments and leaves both collections untouched.
            return false;
        }

        /// <summary>
        /// Called when the plug-in is asked to shutdown (primarily because the application main window has exited).
        /// </summary>
        virtual public void OnShutdown()
        {
        }

        /// <summary>
        /// Occurs after the plug-in DLL has been successfully loaded.
        /// </summary>
        /// <param name="pluginAssembly">The plug-in assembly instance.</param>
        virtual protected void OnPluginAssemblyLoaded(Assembly pluginAssembly)
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "If we throw a exception here the application will die. Since it is only a plugin that is missing I will not risk a crash.")]
        /// <summary>
        /// Called by the application when it is starting in order for the plug-in to gain access to the main window UI thread dispatcher.
        /// </summary>
        /// <param name="uiDispatcher">The Dispatcher associated with the main window UI thread.</param>
        virtual public void OnStartup(Dispatcher uiDispatcher)
        {
            // Without a dispatcher the catalog cannot be added on the UI thread, so startup stops
            // before anything is loaded.
            if (uiDispatcher == null)
            {
                Trace.TraceError("uiDispatcher parameter is null!");
                return;
            }

            // Every failure below is only traced, so a missing or broken plug-in does not stop the
            // application.
            try
            {
                // Repeated OnStartup calls load and register the assembly at most once.
                if (IsPluginAssemblyLoaded)
                {
                    return;
                }

                var assemblyName = Path.GetFileNameWithoutExtension(PluginAssemblyName);

                // A null or empty name means there is nothing to load, and the method returns
                // silently.
                if (string.IsNullOrEmpty(assemblyName))
                {
                    return;
                }

                // Loading by display name resolves through the application's probing rules, not a
                // file path. A missing assembly throws and is caught below.
                var pluginAssembly = Assembly.Load(assemblyName);

                if (pluginAssembly != null)
                {
                    // The flag is set before the hook and the catalog registration. If either of
                    // those throws, the assembly still counts as loaded and is not retried.
                    IsPluginAssemblyLoaded = true;
                    OnPluginAssemblyLoaded(pluginAssembly);

                    var newCatalog = CatalogHelper.GetAssemblyCatalog(pluginAssembly);
                    var compose = CompositionHelper.Default;

                    if (compose != null)
                    {
                        // Invoke blocks until the catalog has been added on the UI thread at
                        // Background priority, so composition changes happen on that thread.
                        uiDispatcher.Invoke(
                            new Action(
                                () =>
                                    compose.AddCatalog(newCatalog)),
                            DispatcherPriority.Background);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
            }
        }

        /// <summary>
        /// Occurs when an event handler is to be invoked.
        /// </summary>
        /// <typeparam name="T"><see cref="EventArgs"/>.</typeparam>
        /// <param name="eventHandler">The event handler to invoke.</param>
        /// <param name="args">The <see cref="EventArgs"/> to pass to the the event handler.</param>
        protected void ReportEvent<T>(EventHandler<T> eventHandler, T args) where T : EventArgs
        {
            // With no subscribers this does nothing. The sender is always this instance.
            eventHandler?.Invoke(this, args);
        }
    }
}
