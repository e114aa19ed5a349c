// Stand-in for WPF's Application (PresentationFramework) where no WPF application runs: Current is the
// application made in this process, if any.
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        public Application()
        {
            // Bound to its thread's dispatcher, as WPF's is (Mono's DispatcherObject finds only one its thread has).
            GC.KeepAlive(Dispatcher.CurrentDispatcher);
            Current = this;
        }

        public static Application Current { get; private set; }

        public Window MainWindow { get; set; }

        /// <summary>
        /// The framework's trace keeper (MHStackTrace) closes its log on it; no application shuts down here.
        /// </summary>
        public event ExitEventHandler Exit;

        /// <summary>
        /// The framework's licence policy (Ellemex11Policy.Initialize) handles the application's start with it.
        /// </summary>
        public event StartupEventHandler Startup;

        /// <summary>
        /// The start of the application, which a program's App overrides; it raises Startup, as WPF's does.
        /// </summary>
        protected virtual void OnStartup(StartupEventArgs e)
        {
            Startup?.Invoke(this, e);
        }

        /// <summary>
        /// No application runs here (nothing calls Run), so there is none to end.
        /// </summary>
        public void Shutdown()
        {
        }

        /// <summary>
        /// No resource dictionaries are loaded without WPF, so no key is found.
        /// </summary>
        public object TryFindResource(object resourceKey)
        {
            return null;
        }
    }
}
