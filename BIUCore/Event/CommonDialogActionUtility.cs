using BIUCore.Error;
using BIUCore.Models;

namespace BIUCore.Event
{
    /// <summary>
    /// The error a running job reports to the user, and the job.
    /// </summary>
    public class CommonDialogActionUtility
    {
        public ErrorCode ErrCode { get; set; }

        public Job CurJob { get; set; }
    }
}
