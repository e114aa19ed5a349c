using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.ViewModels
{
	/// <summary>
	/// View model of a job that transcodes an audio file.
	/// </summary>
	public sealed class TranscodeAudioJobVM : TranscodeFileJobVM
	{
		public TranscodeAudioJobVM(RecodeJob job)
			: base(RecodeJobType.AudioFileTranscodingJob, job)
		{
		}
	}
}
