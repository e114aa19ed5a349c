/*
 * Three choices when deleting jobs, with fixed values 0 to 2.
 */
namespace Ellemex.Recode.Dialogs
{
    public enum DeleteRunningJobSelection
    {
        DeleteAll = 0,
        DeleteAllButRunning = 1,
        Cancel = 2
    }
}
