using System;
using System.Runtime.InteropServices;
using System.Windows;
using Elnolin.Sdk.Resources;
using Elnolin.Views;

namespace Elnolin
{
    /// <summary>
    /// The hub's service start: when Ctrl and Shift are held while the program starts, MediaHub.EntryPoint runs this
    /// instead of the hub. It offers the repair of the installation (NeedRepairDialog, which hands over to EllemexStart).
    /// </summary>
    public static class ServiceMenuApp
    {
        private const int VK_SHIFT = 0x10;
        private const int VK_CONTROL = 0x11;

        /// <summary>
        /// True while Ctrl and Shift are both held. Read before any window exists, while the keys still show the state
        /// they had at the start.
        /// </summary>
        public static bool MagicKeysPressed
        {
            get
            {
                try
                {
                    return IsKeyDown(VK_CONTROL) && IsKeyDown(VK_SHIFT);
                }
                catch (DllNotFoundException)
                {
                    return false;
                }
                catch (EntryPointNotFoundException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Shows the repair dialog and returns the exit code: 0 when the repair was started, 1 when it was not.
        /// </summary>
        public static int CoreMain()
        {
            var application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            var dialog = new NeedRepairDialog(StringLoader.EllemexMediaHomeName);
            var result = dialog.ShowDialog();
            application.Shutdown();
            return result == true ? 0 : 1;
        }

        private static bool IsKeyDown(int virtualKey)
        {
            return (GetAsyncKeyState(virtualKey) & 0x8000) != 0;
        }

        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int vKey);
    }
}
