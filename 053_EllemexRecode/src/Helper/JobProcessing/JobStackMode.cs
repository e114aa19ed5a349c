/*
 * Job stack modes: Idle (0, the default), Running and Terminating.
 */
namespace Ellemex.Recode.Helper.JobProcessing
{
    public enum JobStackMode
    {
        Idle,
        Running,
        Terminating
    }
}
