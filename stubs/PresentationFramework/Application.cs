// Stand-in for WPF's Application (PresentationFramework) where no WPF application runs: Current is the
// application made in this process, if any.
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public Window MainWindow { get; set; }

        /// <summary>
        /// No resource dictionaries are loaded without WPF, so no key is found.
        /// </summary>
        public object TryFindResource(object resourceKey)
        {
            return null;
        }
    }
}
