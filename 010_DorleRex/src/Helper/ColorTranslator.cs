using System;
using System.Windows.Media;
using System.Drawing;

namespace DorleRex.Helper
{
	/// <summary>
	/// Methods to convert between Windows.Media.Color, System.Drawing.Color and Win32 colors.
	/// </summary>
	public static class ColorTranslator {

		/// <summary>
		/// Translates a media color to a Win32 color.
		/// </summary>
		/// <param name="mediaColor">The media color.</param>
		public static int TranslateMediaColorToWin32Color(System.Windows.Media.Color mediaColor)
		{
			System.Drawing.Color drawingColor = System.Drawing.Color.FromArgb(mediaColor.A, mediaColor.R, mediaColor.G, mediaColor.B);
			// The bytes are packed R, G, B, A from low to high, the Win32 COLORREF order with
			// alpha in the top byte. For example R=1, G=2, B=3, A=255 gives 0xFF030201.
			return BitConverter.ToInt32(new byte[4] { mediaColor.R,mediaColor.G, mediaColor.B, mediaColor.A }, 0);
		}

		/// <summary>
		/// Translates a Win32 color to a media color.
		/// </summary>
		/// <param name="win32Color">The Win32 color.</param>
		public static System.Windows.Media.Color TranslateWin32ColorToMediaColor(int win32Color)
		{
			System.Drawing.Color drawingColor = System.Drawing.ColorTranslator.FromWin32(win32Color);
			// GetBytes splits the value low byte first on little-endian Windows, which mirrors the
			// packing above, so byte 3 is alpha.
			byte[] bytes = BitConverter.GetBytes(win32Color);
			return System.Windows.Media.Color.FromArgb(bytes[3], bytes[0], bytes[1], bytes[2]);
		}

		/// <summary>
		/// Translates a drawing color to Win32.
		/// </summary>
		/// <param name="drawingColor">The drawing color.</param>
		public static int TranslateDrawingColorToWin32Color(System.Drawing.Color drawingColor)
		{
			// Unlike the media color conversion, this path drops alpha.
			return System.Drawing.ColorTranslator.ToWin32(drawingColor);
		}

		/// <summary>
		/// Translates a Win32 color to a drawing color.
		/// </summary>
		/// <param name="win32Color">The Win32 color.</param>
		public static System.Drawing.Color TranslateWin32ColorToDrawingColor(int win32Color)
		{
			return System.Drawing.ColorTranslator.FromWin32(win32Color);
		}

		/// <summary>
		/// Converts a media color to a drawing color.
		/// </summary>
		/// <param name="mediaColor">The media color.</param>
		public static System.Drawing.Color TranslateMediaColorToDrawingColor(System.Windows.Media.Color mediaColor)
		{
			return System.Drawing.Color.FromArgb(mediaColor.A, mediaColor.R, mediaColor.G, mediaColor.B);
		}

		/// <summary>
		/// Converts a drawing color to a media color.
		/// </summary>
		/// <param name="drawingColor">The drawing color.</param>
		public static System.Windows.Media.Color TranslateDrawingColorToMediaColor(System.Drawing.Color drawingColor)
		{
			return System.Windows.Media.Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
		}
	}
}
