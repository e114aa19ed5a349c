using System.Windows.Media;

namespace CalmeVan.Helper
{
    /// <summary>
    /// Win32 COLORREF and WPF colours, through the shared translator of NVCommon.
    /// </summary>
    public static class ColorTranslator
    {
        public static int TranslateMediaColorToWin32Color(Color mediaColor)
        {
            return SelleVan.Common.ColorTranslator.TranslateMediaColorToWin32Color(mediaColor);
        }

        public static Color TranslateWin32ColorToMediaColor(int win32Color)
        {
            return SelleVan.Common.ColorTranslator.TranslateWin32ColorToMediaColor(win32Color);
        }
    }
}
