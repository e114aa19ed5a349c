/*
 * Declares font style flags, two parallel fill-mode enums, text alignment values, and an interface
 * for attaching and detaching UI event handlers.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Windows.Interop;
using System.Windows.Controls;
using DorleRex.Helper;

using MediaBrush = System.Windows.Media.Brush;
using MediaColor = System.Windows.Media.Color;
using MediaBrushes = System.Windows.Media.Brushes;
using CommonColor = System.Windows.Media.Color;

namespace DorleRex.Subtitle.Helper
{
	/// <summary>
	/// Values are powers of two so styles combine bitwise; for example, Bold | Italic is 3.
	/// </summary>
	public enum FXFontStyle
	{
		Regular = 0,
		Bold = 1,
		Italic = 2,
		Underline = 4,
		Strikeout = 8
	}

	public enum TLTextFillMode
	{
		TL_TEXT_FILLMODE_PURE,
		TL_TEXT_FILLMODE_GRADIENT,
		TL_TEXT_FILLMODE_TEXTURE
	}

	public enum FontFillMode
	{
		Pure,
		Gradient,
		Texture
	}

	public enum TextAlignment
	{
		/// <summary>
		/// None lies outside the 0–2 range used by real alignments.
		/// </summary>
		None = -1,
		Left = 0,
		Center = 1,
		Right = 2
	}

	public interface IEventHelper
	{
		void AttachUIEvent(FrameworkElement element);

		void DetachUIEvent(FrameworkElement element);
	}
}
