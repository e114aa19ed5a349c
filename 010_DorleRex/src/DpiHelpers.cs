/*
 * Converts physical pixel counts to WPF device-independent units by scaling against 96 DPI, using
 * the horizontal DPI of the screen device context, which is read once and cached.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace DorleRex
{
    /// <summary>
    /// Converts pixels to device independent units, the basic unit in WPF.
    /// </summary>
    public static class DpiHelpers
    {
        private static int dpi;

        public static int DPI
        {
            get
            {
                // Zero means the DPI has not been queried yet; if GetDeviceCaps returns 0, the
                // field stays zero and the next read queries again.
                if (dpi == 0)
                {
                    var ptrHandle = new HandleRef(null, IntPtr.Zero);
                    var ptrDC = new HandleRef(null, NativeMethods.GetDC(ptrHandle));

                    dpi = NativeMethods.GetDeviceCaps(ptrDC, 88/*DeviceCap.LOGPIXELSX*/);

                    NativeMethods.ReleaseDC(ptrHandle, ptrDC);
                }
                return dpi;
            }
        }

        public static double ConvertPixelToDIU(int pixels)
        {
            // At 144 DPI, 150 pixels become 150 * 96 / 144 = 100 units.
            return (pixels * (double)normalDPI) / DPI;
        }

        public static Point ConvertPixelToDIU(Point pixel)
        {
            // Coordinates are truncated to int first, so 10.7 is converted as 10.
            return new Point(ConvertPixelToDIU((int)pixel.X), ConvertPixelToDIU((int)pixel.Y));
        }

        private static int normalDPI = 96;

        public static bool IsNormalDPI
        {
            get
            {
                return normalDPI == DPI;
            }
        }
    }
}
