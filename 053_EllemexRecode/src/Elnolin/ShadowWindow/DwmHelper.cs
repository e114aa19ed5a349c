/*
 * Checks whether the desktop composition API exists by loading dwmapi.dll and looking for
 * DwmIsCompositionEnabled, and caches that answer. Composition state is then queried only when the
 * check succeeded, so systems without the library get false.
 */
using System.Diagnostics.CodeAnalysis;
using Ellemex.Recode.Utilities;

namespace Elnolin.ShadowWindow
{
#pragma warning disable 1591
    public static class DwmHelper
    {
        /// <summary>
        /// Null until IsDwmApiSupported is first read; afterwards it holds the cached answer.
        /// </summary>
        private static bool? isDwmApiSupported;

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dwm")]
        public static bool IsDwmApiSupported
        {
            get
            {
                if (!isDwmApiSupported.HasValue)
                {
                    // Set to false first, so a failed load or a missing export still leaves a
                    // cached answer.
                    isDwmApiSupported = false;
                    System.IntPtr hLibModule = NativeMethods.LoadLibrary("dwmapi.dll");
                    if (hLibModule != System.IntPtr.Zero)
                    {
                        System.IntPtr hProcAdress = NativeMethods.GetProcAddress(hLibModule, "DwmIsCompositionEnabled");
                        isDwmApiSupported = hProcAdress != System.IntPtr.Zero;
                        // The module handle is needed only for the export lookup, so it is
                        // released right away.
                        NativeMethods.FreeLibrary(hLibModule);
                        hLibModule = System.IntPtr.Zero;
                    }
                }

                return (bool)isDwmApiSupported;
            }
        }

        public static bool IsCompositionEnabled
        {
            get
            {
                // The native query is reached only after the export was found.
                if (IsDwmApiSupported)
                {
                    bool isEnabled = false;
                    NativeMethods.DwmIsCompositionEnabled(ref isEnabled);
                    return isEnabled;
                }

                return false;
            }
        }
    }
#pragma warning restore 1591
}
