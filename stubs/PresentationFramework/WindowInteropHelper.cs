// Stand-in for WPF's WindowInteropHelper (PresentationFramework) where no window is drawn: a window here never gets a
// native window, so its handle is none (IntPtr.Zero), as WPF's is before a window is first shown. RecodeCore's App reads
// it for its main window's handle (App.MainWindowHandle), which a job's transcoding task hands to the advertising session.
namespace System.Windows.Interop
{
    public sealed class WindowInteropHelper
    {
        public WindowInteropHelper(Window window)
        {
        }

        public IntPtr Handle
        {
            get { return IntPtr.Zero; }
        }
    }
}
