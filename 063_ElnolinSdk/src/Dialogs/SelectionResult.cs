namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// Selectionresult of the broken items dialog.
    /// </summary>
    public enum SelectionResult
    {
        /// <summary>
        /// Cancel is 0, so it is the default value of this enum.
        /// </summary>
        Cancel = 0,
        Try,
        Ignore
    }
}
