namespace SelleVan
{
    /// <summary>
    /// The choice made in SelectSaveTypeDlg; None when it was closed without one.
    /// </summary>
    public enum SaveAsOptionType
    {
        None = 0,
        SaveAs,
        Archive,
        Template,
    }
}
