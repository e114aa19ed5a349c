/*
 * Returns the primary monitor's bounds from WinForms as a WPF Size, with no unit conversion.
 */
using System.Windows;

namespace NorveBex.Util
{
    public class ScreenUtil
    {
        public static Size GetPrimaryMonitorResolution()
        {
            var bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            return new Size(bounds.Width, bounds.Height);
        }
    }
}
