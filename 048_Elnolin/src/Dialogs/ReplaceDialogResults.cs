namespace Elnolin.Dialogs
{
    /// <summary>
    /// The answer to "replace the existing file?" (FileReplaceDialog): replace or keep it, this time
    /// or for all the following files. None when the question was closed without an answer.
    /// </summary>
    public enum ReplaceDialogResults
    {
        None,
        Ok,
        OkRememberResultForAll,
        Cancel,
        CancelRememberResultForAll
    }
}
