/*
 * Reports whether desktop composition is on, probing once whether dwmapi.dll exports
 * DwmIsCompositionEnabled and caching that so the native call is made only where it exists.
 */
using System;

namespace Elnolin.Helper
{
    public static class DwmHelper
    {
        /// <summary>
        /// Null until first probed, then caches the result.
        /// </summary>
        private static bool? isDwmApiSupported;
        private static bool IsDwmApiSupported
        {
            get
            {
                if (isDwmApiSupported == null)
                {
                    // Preset false so a failed load still caches an answer.
                    isDwmApiSupported = false;

                    IntPtr hModule = NativeMethods.LoadLibrary("dwmapi.dll");
                    if (hModule != IntPtr.Zero)
                    {
                        IntPtr dwmIsCompositionEnabledAddout = NativeMethods.GetProcAddress(hModule, "DwmIsCompositionEnabled");
                        isDwmApiSupported = dwmIsCompositionEnabledAddout != IntPtr.Zero;
                        // Only the export's existence is kept, so the module is freed at once.
                        NativeMethods.FreeLibrary(hModule);
                        hModule = IntPtr.Zero;
                    }
                }
                return (bool)isDwmApiSupported;
            }
        }

        public static bool IsCompositionEnabled
        {
            get
            {
                if (IsDwmApiSupported)
                {
                    bool enabled = false;
                    NativeMethods.DwmIsCompositionEnabled(out enabled);
                    return enabled;
                }
                else { return false; }
            }
        }
    }
}
