namespace SelleVan.EditingUI
{
    /// <summary>
    /// The buttons of the editor's message box.
    /// </summary>
    public enum MessageBoxButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
    }
}
