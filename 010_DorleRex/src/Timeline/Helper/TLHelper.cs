/*
 * Text styling enums for the timeline; FXFontStyle values are powers of two so they combine
 * bitwise, for example Bold | Italic = 3.
 */
namespace DorleRex.Timeline.Helper
{
    public enum FXFontStyle
    {
        Regular,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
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
        /// None is -1 so Left can keep the value zero.
        /// </summary>
        None = -1,
        Left,
        Center,
        Right,
    }

    public enum TLTextFillMode
    {
        TL_TEXT_FILLMODE_PURE,
        TL_TEXT_FILLMODE_GRADIENT,
        TL_TEXT_FILLMODE_TEXTURE
    }
}
