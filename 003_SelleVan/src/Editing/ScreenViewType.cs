namespace SelleVan.Editing
{
    /// <summary>
    /// Which default picture a frame provider shows: standard, widescreen or portrait 9:16.
    /// </summary>
    public enum ScreenViewType
    {
        Standard,
        Widescreen,
        Scale9x16,
    }
}
