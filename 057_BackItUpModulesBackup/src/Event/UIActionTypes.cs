namespace BackItUp.Modules.Backup.Event
{
    /// <summary>
    /// What a <see cref="UIActionEvent{T}"/> asks the views to do.
    /// </summary>
    public enum UIActionTypes
    {
        RetryLogin,
        TriggerOnlineStorageTargetClickEvent
    }
}
