using System;
using System.Windows.Interop;
using Ellemex.Framework.UXLibrary.Controls;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// Base of the export profile dialogs. While a dialog is loaded, the host's profile messages
    /// (WM_PROFILE_*, sent to the main window, the one window the host knows) reach the dialog's
    /// view model.
    /// </summary>
    public class BaseProfileDlg : ToolWindow
    {
        private HwndSource _source;

        protected void OnLoaded()
        {
            _source = HwndSource.FromHwnd(AppSolution.MainWindowHandle);
            if (_source != null)
                _source.AddHook(WndProc);
        }

        protected void OnUnLoaded()
        {
            if (_source != null)
            {
                _source.RemoveHook(WndProc);
                _source = null;
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            var viewModel = DataContext as BaseProfileViewModel;
            if (viewModel != null)
                viewModel.HandleMessage(msg, wParam, lParam);
            return IntPtr.Zero;
        }
    }
}
