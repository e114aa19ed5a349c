/*
 * Watches Windows power broadcasts through a WPF HwndSource hook and, the first time the machine
 * is found running on battery, may show a battery warning dialog. RegisterWindowHook must receive
 * the window's HwndSource before any notification can arrive. RemoveWindowHook detaches the same
 * handler. CheckACPowerStatus can also be called directly, and its first battery detection stops
 * the hook from checking again.
 */
using System;
using System.Windows.Forms;
using System.Windows.Interop;

namespace SelleVan.Common
{
    public class PowerManager : SingletonObject<PowerManager>
    {
        /// <summary>
        /// Set on the first battery detection whether or not the dialog was allowed to show; it is
        /// never cleared here, so later power-status broadcasts are ignored.
        /// </summary>
        private bool _batteryMsgReported;
        private HwndSource _hwndSource;

        private PowerManager()
        {
        }

        public void RegisterWindowHook(HwndSource hwndSource)
        {
            if (hwndSource == null)
            {
                return;
            }
            _hwndSource = hwndSource;
            _hwndSource.AddHook(WndProc);
        }

        public bool CheckACPowerStatus()
        {
            var status = new NativeMethods.SystemPowerStatus();
            // ACLineStatus 0 means the AC line is offline, that is, running on battery; if
            // GetSystemPowerStatus fails, the method returns false without touching the flag.
            if (NativeMethods.GetSystemPowerStatus(ref status) && status.ACLineStatus == 0)
            {
                _batteryMsgReported = true;
                if (AppSolution.Configuration.MainWindow.CanShowBatteryWarning())
                {
                    var warningDlg = new BatteryPowerDlg();
                    warningDlg.ShowDialog();
                }
                return true;
            }
            return false;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == (int) PowerConstants.WM_POWERBROADCAST
                && wParam == (IntPtr) PowerConstants.PBT_APMPOWERSTATUSCHANGE
                && !_batteryMsgReported)
            {
                CheckACPowerStatus();
                // Only matching power-status changes are marked handled; every message, handled or
                // not, returns IntPtr.Zero.
                handled = true;
            }
            return IntPtr.Zero;
        }

        public void RemoveWindowHook()
        {
            if (_hwndSource == null)
            {
                return;
            }
            _hwndSource.RemoveHook(WndProc);
        }
    }
}
