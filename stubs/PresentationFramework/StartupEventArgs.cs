// Stand-in for WPF's StartupEventArgs (PresentationFramework): the command line of the starting program, which the
// backup program's start (App.OnStartup) reads.
using System.Linq;

namespace System.Windows
{
    public class StartupEventArgs : EventArgs
    {
        internal StartupEventArgs()
        {
        }

        public string[] Args
        {
            get { return Environment.GetCommandLineArgs().Skip(1).ToArray(); }
        }
    }
}
