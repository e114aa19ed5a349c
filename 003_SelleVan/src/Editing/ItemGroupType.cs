namespace SelleVan.Editing
{
    /// <summary>
    /// None is first, so items default to no group.
    /// </summary>
    public enum ItemGroupType
    {
        None,
        PiP,
        MovieWizard,
        Custom,
        BuiltInTheme,
        // 040's names of the same groups.
        NONE = None,
        PicInPic = PiP,
        // 040's other groups.
        Locked = 5,
        Overlay = 6,
        CommonMask = 7,
        VideoDeflicker = 8,
    }
}
