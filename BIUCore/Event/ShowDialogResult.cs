namespace BIUCore.Event
{
    /// <summary>
    /// The user's answer to a question a running job asks.
    /// </summary>
    public enum ShowDialogResult
    {
        None,
        Yes,
        No
    }
}
