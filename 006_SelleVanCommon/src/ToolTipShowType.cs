namespace SelleVan.Common
{
    /// <summary>
    /// How long tool tips stay.
    /// </summary>
    public enum ToolTipShowType
    {
        Long
    }
}
