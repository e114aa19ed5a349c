/*
 * Reports whether desktop composition is on. The first query checks dwmapi.dll for the
 * DwmIsCompositionEnabled export once and caches the answer in a static field. The composition
 * check calls that export only when the check succeeded, and returns false otherwise.
 */
using System;
using System.Windows;

namespace DorleRex.Dialog
{
    public static class DwmHelper
    {
        private static bool? isDwmApiSupported;

        public static bool IsDwmApiSupported
        {
            get
            {
                if (isDwmApiSupported == null)
                {
                    // Set to false before checking, so a missing library or export caches false
                    // and the check is never repeated.
                    isDwmApiSupported = false;

                    IntPtr moduleHandle = NativeMethods.LoadLibrary("dwmapi.dll");

                    if (moduleHandle != IntPtr.Zero)
                    {
                        IntPtr functionHandle = NativeMethods.GetProcAddress(moduleHandle, "DwmIsCompositionEnabled");

                        isDwmApiSupported = (functionHandle != IntPtr.Zero);

                        // The library is released right after the lookup; only whether the export
                        // exists is kept.
                        NativeMethods.FreeLibrary(moduleHandle);
                        moduleHandle = IntPtr.Zero;
                    }
                }
                return isDwmApiSupported.Value;
            }
        }

        public static bool IsCompositionEnabled
        {
            get
            {
                if (IsDwmApiSupported)
                {
                    bool isEnabled = false;
                    NativeMethods.DwmIsCompositionEnabled(out isEnabled);
                    return isEnabled;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
