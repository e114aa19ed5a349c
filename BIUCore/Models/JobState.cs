namespace BIUCore.Models
{
    /// <summary>
    /// Whether the engine runs a job now.
    /// </summary>
    public enum JobState
    {
        NotRunning,
        Running
    }
}
