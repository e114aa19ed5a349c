namespace CalmeVan.Helper
{
    /// <summary>
    /// Fill chosen in the colour panel; None is no choice yet.
    /// </summary>
    public enum TextFillMode
    {
        None = -1,
        Pure,
        Gradient,
        Texture
    }
}
