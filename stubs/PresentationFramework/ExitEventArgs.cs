// Stand-in for WPF's ExitEventArgs and ExitEventHandler (PresentationFramework): the framework's trace keeper
// (MHStackTrace) handles Application.Exit with them, and the shared components' MEF discovery reflects over it.
namespace System.Windows
{
    public class ExitEventArgs : EventArgs
    {
    }

    public delegate void ExitEventHandler(object sender, ExitEventArgs e);
}
