using System;
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// View model of a job that rips a DVD.
    /// </summary>
    public class RipDvdJobVM : MediaContentJobVM
    {
        public RipDvdJobVM(RecodeJob job, RecodeJobType jobType = RecodeJobType.DiscRippingJob)
            : base(job)
        {
            JobType = jobType;
        }

        public override MasterPlaybackVM PlaybackVM
        {
            get { return Locator.Instance.BDPlaybackVM; }
        }
    }
}
