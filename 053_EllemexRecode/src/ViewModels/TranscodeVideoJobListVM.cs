/*
 * Job list for video files: the base is set up for video transcoding jobs and video sources, and
 * imports go through the video import helpers.
 */
using System.Windows.Input;
using Ellemex.License;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.ViewModels
{
	public sealed class TranscodeVideoJobListVM : TranscodeFileJobListVM
	{
		private RelayCommand _addFilesCommand;

		public override bool IsExportToNVEnabled => true;

		public override ICommand AddFilesCommand
		{
			get
			{
				// Created on first access and reused; it can always execute and imports video with
				// the Add strategy.
				if (_addFilesCommand == null)
				{
					_addFilesCommand = new RelayCommand(delegate
					{
						ImportHelper.ImportVideo(AddingStrategy.Add);
					}, (object a) => true);
				}
				return _addFilesCommand;
			}
		}

		public TranscodeVideoJobListVM()
			: base(RecodeJobType.VideoFileTranscodingJob, MediaSourceType.VIDEO, "MainViewMode.VideoTranscodingJobs")
		{
			base.Title = StringLoader.Load("idsCreateFileJobTitle");
		}

		public override void StartImport(string[] paths, int insertIndex = -1)
		{
			ImportMedia(paths, LicenseLimitationId.DISABLED_PATCH_SETUP, MediaSourceType.VIDEO, insertIndex);
		}
	}
}
