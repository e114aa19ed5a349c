namespace NorveBex.ViewModel
{
    /// <summary>
    /// What a click on the picture editor's canvas does.
    /// </summary>
    public enum EditMode
    {
        Drawing,
        InsertText,
        InsertSelection,
    }
}
