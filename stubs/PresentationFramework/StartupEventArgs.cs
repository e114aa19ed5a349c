// Stand-in for WPF's StartupEventArgs and StartupEventHandler (PresentationFramework): the command line of the starting
// program, which the backup program's start (App.OnStartup) reads; the framework's licence policy handles
// Application.Startup with them.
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

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);
}
