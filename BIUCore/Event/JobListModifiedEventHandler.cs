/*
 * Signature of handlers receiving JobListModifiedEventArgs with their sender.
 */
namespace BIUCore.Event
{
    public delegate void JobListModifiedEventHandler(object sender, JobListModifiedEventArgs e);
}
