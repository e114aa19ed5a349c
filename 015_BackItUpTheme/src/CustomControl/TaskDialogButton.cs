namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// The buttons of a task dialog.
    /// </summary>
    public enum TaskDialogButton
    {
        TaskYesButton,
        TaskNoButton,
        TaskCancelButton
    }
}
