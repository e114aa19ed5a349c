using System;
using System.Windows;
using System.Windows.Interop;

namespace Utilities.Common
{
    /// <summary>
    /// The program's main window as the owner of a Windows Forms dialog.
    /// </summary>
    public class ShellWin32Window : System.Windows.Forms.IWin32Window
    {
        public IntPtr Handle
        {
            get
            {
                Window window = Application.Current == null ? null : Application.Current.MainWindow;
                return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
            }
        }
    }
}
