/*
 * Converts colours between WPF Media.Color, System.Drawing.Color and packed Win32 integers. Most
 * conversions copy the A, R, G and B channels or delegate to System.Drawing.ColorTranslator.
 */
using System.Windows.Media;
using DColor=System.Drawing.Color;

namespace SelleVan.Common
{
    public static class ColorTranslator
    {
        public static int TranslateMediaColorToWin32Color(Color mediaColor)
        {
            // ToWin32 packs only R, G and B, as 0x00BBGGRR, so the Media colour's alpha is lost.
            // The RGBA variant below keeps it.
            return System.Drawing.ColorTranslator.ToWin32(DColor.FromArgb(mediaColor.A, mediaColor.R, mediaColor.G, mediaColor.B));
        }

        /// <summary>
        /// An RGBA Win32 colour is a COLORREF with the alpha in its top byte: 0xAABBGGRR.
        /// </summary>
        public static int TranslateMediaColorToRGBAWin32Color(Color mediaColor)
        {
            // Example: A=0x80, R=0x11, G=0x22, B=0x33 gives 0x80332211. As an int this is negative
            // whenever A is 0x80 or more.
            return (mediaColor.A << 24) | (mediaColor.B << 16) | (mediaColor.G << 8) | mediaColor.R;
        }

        public static Color TranslateRGBAWin32ColorToMediaColor(int rgbaWin32Color)
        {
            // Masking with 0xFF after each shift strips the sign extension that >> adds to
            // negative values, so 0x80332211 gives back A=0x80, R=0x11, G=0x22, B=0x33. FromArgb
            // takes A, R, G, B in that order, while the int keeps R in its lowest byte.
            return Color.FromArgb((byte)((rgbaWin32Color >> 24) & 0xFF), (byte)(rgbaWin32Color & 0xFF),
                (byte)((rgbaWin32Color >> 8) & 0xFF), (byte)((rgbaWin32Color >> 16) & 0xFF));
        }

        public static Color TranslateWin32ColorToMediaColor(int win32Color)
        {
            // FromWin32 returns an opaque colour, so any alpha is not carried over.
            DColor dColor = System.Drawing.ColorTranslator.FromWin32(win32Color);

            return System.Windows.Media.Color.FromArgb(dColor.A, dColor.R, dColor.G, dColor.B);
        }

        
        public static int TranslateDrawingColorToWin32Color(DColor drawingColor)
        {
            return System.Drawing.ColorTranslator.ToWin32(drawingColor);
        }

        public static DColor TranslateWin32ColorToDrawingColor(int win32Color)
        {
            return System.Drawing.ColorTranslator.FromWin32(win32Color);
        }

        public static DColor TranslateMediaColorToDrawingColor(Color mediaColor)
        {
            return System.Drawing.Color.FromArgb(mediaColor.A, mediaColor.R, mediaColor.G, mediaColor.B);
        }

        public static Color TranslateDrawingColorToMediaColor(DColor drawingColor)
        {
            return System.Windows.Media.Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
        }
    }
}
