/*
 * Specialises the file transcoding job list for audio files. The constructor fixes the job type,
 * source type and view mode, and both the add-files command and StartImport route into audio
 * import.
 */
using System.Windows.Input;
using Ellemex.License;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.ViewModels
{
	/// <summary>
	/// The job list that transcodes audio files.
	/// </summary>
	public sealed class TranscodeAudioJobListVM : TranscodeFileJobListVM
	{
		private RelayCommand _addFilesCommand;

		public override ICommand AddFilesCommand
		{
			get
			{
				// The command is built on first read and reused afterwards. Its can-execute
				// delegate always returns true, so this command never disables adding.
				if (_addFilesCommand == null)
				{
					_addFilesCommand = new RelayCommand(delegate
					{
						ImportHelper.ImportAudio(AddingStrategy.Add);
					}, (object a) => true);
				}
				return _addFilesCommand;
			}
		}

		public TranscodeAudioJobListVM()
			: base(RecodeJobType.AudioFileTranscodingJob, MediaSourceType.AudioFile, MainViewMode.AudioTranscodingJobs)
		{
		}

		public override void StartImport(string[] paths, int insertIndex = -1)
		{
			ImportMedia(paths, LicenseLimitationId.DISABLED_PATCH_SETUP, MediaSourceType.AudioFile, insertIndex);
		}
	}
}
