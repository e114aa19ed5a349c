namespace CalmeVan.Helper
{
    /// <summary>
    /// How a text overlay fills its body, outline or shadow.
    /// </summary>
    public enum TLTextFillMode
    {
        Pure,
        Gradient,
        Texture
    }
}
