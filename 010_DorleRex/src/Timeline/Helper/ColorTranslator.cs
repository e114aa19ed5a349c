namespace DorleRex.Timeline.Helper
{
    /// <summary>
    /// The timeline's colour conversion: a WPF colour as the unsigned Win32 COLORREF value that the
    /// subtitle styles store (0xAABBGGRR), from DorleRex.Helper.ColorTranslator.
    /// </summary>
    public static class ColorTranslator
    {
        public static uint TranslateMediaColorToWin32Color(System.Windows.Media.Color mediaColor)
        {
            return (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(mediaColor);
        }
    }
}
