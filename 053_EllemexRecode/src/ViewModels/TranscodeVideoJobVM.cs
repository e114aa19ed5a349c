/*
 * Video-file job view model that keeps quality and audio-only state in step with the job list and
 * profile.
 */
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.ViewModels
{
	public sealed class TranscodeVideoJobVM : TranscodeFileJobVM
	{
		public override bool HasCustomVideoQuality
		{
			get
			{
				return base.HasCustomVideoQuality;
			}
			set
			{
				base.HasCustomVideoQuality = value;
				// Turning custom quality off copies the overall quality only when the current view
				// is a JobListVMBase.
				if (!value)
				{
					JobListVMBase jobListVMBase = Locator.Instance.MasterVM.CurrentViewModel as JobListVMBase;
					if (jobListVMBase != null)
					{
						CurrentVideoQuality = jobListVMBase.OverallVideoQuality;
					}
				}
			}
		}

		public TranscodeVideoJobVM(RecodeJob job)
			: base(RecodeJobType.VideoFileTranscodingJob, job)
		{
		}

		public override void UpdateEncoder(RecodeBaseProfile baseProfile)
		{
			base.UpdateEncoder(baseProfile);
			// Read after the base update so IsAudioOnly follows the new profile.
			MediaSource.IsAudioOnly = base.IsAudioOnlyProfile;
		}
	}
}
