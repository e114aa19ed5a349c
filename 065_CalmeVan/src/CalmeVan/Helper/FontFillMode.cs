namespace CalmeVan.Helper
{
    /// <summary>
    /// Fill of a font style read from the font list: 0 is "Pure", any other value a gradient.
    /// </summary>
    public enum FontFillMode
    {
        Pure,
        Gradient,
        Texture
    }
}
