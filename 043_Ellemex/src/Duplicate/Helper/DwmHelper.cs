using System;
using System.Runtime.InteropServices;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Whether desktop composition (Aero glass, window shadows) is on; false where the desktop
    /// window manager is missing.
    /// </summary>
    public static class DwmHelper
    {
        public static bool IsCompositionEnabled
        {
            get
            {
                try
                {
                    bool enabled;
                    return DwmIsCompositionEnabled(out enabled) == 0 && enabled;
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

        [DllImport("dwmapi.dll")]
        private static extern int DwmIsCompositionEnabled([MarshalAs(UnmanagedType.Bool)] out bool enabled);
    }
}
