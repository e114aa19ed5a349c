namespace CalmeVan.Helper
{
    /// <summary>
    /// Font style flags of a text overlay; they combine, e.g. Bold | Italic.
    /// </summary>
    public enum FXFontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }
}
