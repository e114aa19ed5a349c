namespace SelleVan.Common
{
	/// <summary>
	/// Bit flags that may be combined, e.g. Bold | Italic = 3.
	/// </summary>
	public enum FXFontStyle
    {
		Regular = 0,
		Bold = 1,
		Italic = 2,
		Underline = 4,
		Strikeout = 8,
		// 040's names of the same styles.
		NORMAL = Regular,
		BOLD = Bold,
		ITALIC = Italic,
		UNDERLINE = Underline,
		STRIKEOUT = Strikeout,
	}
}
