namespace SelleVan.Editing
{
    /// <summary>
    /// Defines the available background fill modes.
    /// </summary>
    public enum TextFillMode
    {
        /// <summary>
        /// None is -1, so default(TextFillMode) is Pure, not None.
        /// </summary>
        None = -1,
        Pure = 0,
        Gradient = 1,
        Texture = 2,
        FillColor = Pure,
    }
}
