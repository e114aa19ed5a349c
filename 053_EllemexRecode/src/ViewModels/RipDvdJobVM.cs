using System;
using Ellemex.License;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Encoding.PTT.MediaSource;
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

        /// <summary>
        /// Raised when the job asks the view to show the advanced quality settings (a custom
        /// quality was chosen).
        /// </summary>
        public event EventHandler ExpandAdvancedQualitySettings;

        public void FireExpandAdvancedQualitySettingsEvent()
        {
            var handler = ExpandAdvancedQualitySettings;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>The DVD read for ripping to files.</summary>
        public PttDvdMediaSource RippingMediaSource { get; set; }

        /// <summary>The DVD read for copying onto a DVD.</summary>
        public PttDvdShrinkingMediaSource ShrinkingMediaSource { get; set; }

        /// <summary>The target the job writes to (kept in the job's profile).</summary>
        public TargetType CurrentTargetID
        {
            get { return Job.BaseProfile.TargetTypeID.ID; }
            set
            {
                Job.BaseProfile.TargetTypeID.ID = value;
                ReportPropertyChanged("CurrentTargetID");
            }
        }

        /// <summary>The licence allows burning DVD-Video.</summary>
        public bool IsBurnToDiscAvailable
        {
            get { return LicenseHelper.CheckLimitation(LicenseLimitationId.DVDVideoBurning); }
        }

        /// <summary>The job's recorder is there.</summary>
        public bool IsRecorderAvailable
        {
            get { return BurnHelper.GetRecorder(Job.RecoderID) != null; }
        }

        public override MasterPlaybackVM PlaybackVM
        {
            get { return Locator.Instance.BDPlaybackVM; }
        }

        /// <summary>
        /// A disc's titles play in the disc playback view.
        /// </summary>
        protected override void PreviewOrEditVideo(bool edit)
        {
            PreviewOrEditVideo(MainViewMode.DiscPlayback, edit);
        }
    }
}
