namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Whether a task is running or not: a task becomes active when the scheduler starts or
    /// resumes it and inactive when another task takes over or it ends. Several names stand for
    /// the same state.
    /// </summary>
    public enum TaskSate
    {
        Active = 0,
        Enabled = Active,
        Resumed = Active,
        IsRunning = Active,
        InProgress = Active,
        Inactive = 1,
        Disabled = Inactive,
        Suspended = Inactive,
        HasCompleted = Inactive,
        Finished = Inactive,
        Completed = Inactive,
    }
}
