namespace Elnolin.Plugins.AppStore.Dialogs
{
    /// <summary>
    /// The user's answer to the not-enough-space warning.
    /// </summary>
    public enum NotEnoughSpaceWarningDialogReturnValue
    {
        Cancel,
        Browsing,
        TryAgain,
    }
}
