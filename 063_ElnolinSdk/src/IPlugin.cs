/*
 * Callbacks for a plugin exported through ExportPluginAttribute. OnStartup gets the UI Dispatcher
 * for posting work to that thread, and OnMainWindowClosing gets a CancelEventArgs.
 * OnProcessArguments receives the arguments plus a dictionary of named switches.
 */
using System.Collections.Generic;

namespace Elnolin.Sdk
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Threading;

    public interface IPlugin
    {
        void OnStartup(Dispatcher uiDispatcher);

        void OnShutdown();

        void OnMainWindowClosing(CancelEventArgs e);

        bool IsRestartManagerBlocked { get; }

        bool OnProcessArguments(ReadOnlyCollection<string> arguments, IDictionary<string, string> switches);
    }
}
