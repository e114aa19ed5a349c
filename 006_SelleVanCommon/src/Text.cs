/*
 * Enums for text alignment and for font fill mode: Pure, Gradient or Texture.
 */
using System.Windows.Controls;
using System.Windows.Media;
using SelleVan.Common;
using Ellemex.NXMediaPlayer.Interop;
using WpfDrawing = System.Windows.Media.Drawing;
using WinDrawing = System.Drawing;


namespace SelleVan.Common
{
	public enum TextAlignment
    {
		/// <summary>
		/// -1 means unset, so Left, Center and Right are 0, 1 and 2.
		/// </summary>
		None = -1,
		Left,
		Center,
		Right,
		// The alignment not set: the engine's own.
		Default = None,
	}
	public enum FontFillMode
    {
		Pure,
		Gradient,
		Texture
	}
}
