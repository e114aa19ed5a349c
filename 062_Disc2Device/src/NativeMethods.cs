/*
 * Win32 imports for window regions, window styles, the DLL search path and screen DPI, plus
 * ConvertDIUToPixel, which reads the screen's horizontal DPI to turn device independent units into
 * pixels.
 */
using System;
using System.Runtime.InteropServices;

namespace Disc2Device
{
  internal static class NativeMethods
  {
    /// <summary>
    /// The values are the Win32 mode numbers that CombineRgn expects for combining two regions.
    /// </summary>
    public enum CombineRgnStyles
    {
      RGN_AND = 1,
      RGN_OR = 2,
      RGN_XOR = 3,
      RGN_DIFF = 4,
      RGN_COPY = 5
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool SetDllDirectory(string lpPathName);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateRoundRectRgn(int x1, int y1, int x2, int y2, int cx, int cy);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateRectRgn(int x1, int y1, int x2, int y2);

    [DllImport("gdi32.dll")]
    public static extern int CombineRgn(IntPtr hrgnDest, IntPtr hrgnSrc1, IntPtr hrgnSrc2, CombineRgnStyles fnCombineMode);

    [DllImport("gdi32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool DeleteObject(IntPtr hObject);

    [DllImport("user32.dll")]
    public static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, int bRedraw);

    [DllImport("user32.dll")]
    private static extern IntPtr GetDC(IntPtr hWnd);

    [DllImport("user32.dll")]
    private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

    [DllImport("gdi32.dll")]
    private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

    /// <summary>
    /// GetDeviceCaps index for logical pixels per inch along the screen's width.
    /// </summary>
    private const int LOGPIXELSX = 88;

    /// <summary>
    /// Device-independent units (1/96 inch) to screen pixels at the screen's DPI.
    /// </summary>
    public static int ConvertDIUToPixel(double diu)
    {
      // The DC of the whole screen, released in finally even when GetDeviceCaps throws.
      IntPtr hdc = GetDC(IntPtr.Zero);
      try
      {
        int dpi = GetDeviceCaps(hdc, LOGPIXELSX);
        // Example: 10 units at 144 DPI give 10 * 144 / 96 = 15 pixels; Math.Round rounds halves to
        // even, so 2 units at 120 DPI (2.5) give 2.
        return (int)Math.Round(diu * dpi / 96.0);
      }
      finally
      {
        ReleaseDC(IntPtr.Zero, hdc);
      }
    }
  }
}
