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
    }
}
