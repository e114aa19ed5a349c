namespace BIUCore.Models
{
    /// <summary>
    /// Handles a job's start or end.
    /// </summary>
    public delegate void JobStatusChangedEventHandler(object sender, JobStatusChangedEventArgs e);
}
