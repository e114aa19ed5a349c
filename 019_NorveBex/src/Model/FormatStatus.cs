namespace NorveBex.Model
{
    /// <summary>
    /// State of one port's job, as the port list shows it.
    /// </summary>
    public enum FormatStatus
    {
        StandBy,
        InProgress,
        Finished,
        Failed,
    }
}
