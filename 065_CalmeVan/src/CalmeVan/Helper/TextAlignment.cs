namespace CalmeVan.Helper
{
    /// <summary>
    /// Alignment of a text overlay; None is unset.
    /// </summary>
    public enum TextAlignment
    {
        None = -1,
        Left,
        Center,
        Right
    }
}
