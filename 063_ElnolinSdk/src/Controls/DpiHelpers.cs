/*
 * Reads the screen's horizontal DPI once, caches it, and scales pixel counts by 96 over it.
 */
namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// Converts screen pixels to device independent units at the screen's logical DPI.
    /// </summary>
    public static class DpiHelpers
    {
        private const int NormalDpi = 96;
        private const int LogPixelsX = 88;
        private static int dpi;

        public static int Dpi
        {
            get
            {
                // 0 marks the value as not yet read; a read that gives 0 or less is replaced by
                // 96.
                if (dpi == 0)
                {
                    var dc = NativeMethods.GetDC(System.IntPtr.Zero);
                    try
                    {
                        dpi = NativeMethods.GetDeviceCaps(dc, LogPixelsX);
                    }
                    finally
                    {
                        NativeMethods.ReleaseDC(System.IntPtr.Zero, dc);
                    }

                    if (dpi <= 0)
                    {
                        dpi = NormalDpi;
                    }
                }

                return dpi;
            }
        }

        public static double ConvertPixelToDIU(this int pixels)
        {
            // Example: 150 pixels at 144 DPI give 150 * 96 / 144 = 100 units.
            return pixels * (double)NormalDpi / Dpi;
        }
    }
}
