using System;
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// View model of a job that transcodes files.
    /// </summary>
    public class TranscodeFileJobVM : MediaContentJobVM
    {
        public TranscodeFileJobVM(RecodeJobType jobType, RecodeJob job)
            : base(job)
        {
            JobType = jobType;
        }

        public override MasterPlaybackVM PlaybackVM
        {
            get { return Locator.Instance.VideoPlaybackVM; }
        }

        /// <summary>
        /// A file plays in the video playback view, which returns to the list the job is shown in.
        /// </summary>
        protected override void PreviewOrEditVideo(bool edit)
        {
            Locator.Instance.VideoPlaybackVM.ViewModeToReturnTo = Locator.Instance.MasterVM.ViewMode;
            PreviewOrEditVideo(MainViewMode.VideoPlayback, edit);
        }
    }
}
