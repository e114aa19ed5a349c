using System;
using System.Linq;
using Ellemex.Recode.Dialogs;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// Base of the job lists that rip a disc.
    /// </summary>
    public abstract class RipDiscJobListVM : JobListVMBase
    {
        protected RipDiscJobListVM(MediaSourceType mediaType, RecodeJobType jobType, string viewModeName)
            : base(mediaType, viewModeName)
        {
            JobType = jobType;
        }

        public RecodeJobType JobType { get; private set; }

        /// <summary>
        /// The sum of the estimated output sizes of the jobs that have a source.
        /// </summary>
        public override long TotalEstimatedOutputSize
        {
            get
            {
                return JobStack.ActiveJobs.Items.OfType<MediaContentJobVM>().Where(a => a.MediaSource != null).Sum(a => a.MediaSource.CompressedSize);
            }
        }

        /// <summary>
        /// Makes a rip job of the first disc found and imports it into the list.
        /// </summary>
        public override void ImportItems(PathScanFinishedArgs e, int insertIndex)
        {
            var jobViewModel = e.FoundPaths.Length > 0 ? JobStack.AddStackItem(JobType, e.MediaType, false) : null;
            if (jobViewModel == null)
                return;
            jobViewModel.Job.MediaSourcePath = e.FoundPaths[0];
            JobStack.EditStackItem(jobViewModel, insertIndex);
            ImportViewModel(jobViewModel);
        }

        /// <summary>
        /// Starts the list's jobs once the checks pass and the licence accepts their codecs: each job, its items'
        /// choices kept in it, goes on the stack in a container of its own, and the home view shows.
        /// </summary>
        public override bool StartJob()
        {
            if (!base.StartJob())
                return false;
            var jobs = JobStack.ActiveJobs.Items.OfType<MediaContentJobVM>().ToList();
            if (jobs.Any(job => !job.CodecsAcceptedByLicense(true) || job.CanStart() != RecodeCanStart.Yes))
                return false;
            foreach (var job in jobs)
            {
                var container = JobStack.CreateRunnableJobContainer();
                job.State = JobStack.CurrentMode == JobStackMode.Running ? RecodeJobState.Running : RecodeJobState.Pending;
                job.JobContainer = container;
                job.SaveMediaSourceSelectionToJob();
                container.Jobs.Add(job);
                JobStack.Items.Add(container);
            }
            Uninitialize();
            Locator.Instance.MasterVM.TrySelectView(MainViewMode.Home);
            return true;
        }

        protected override EditProfileDlg CreateEditProfileDialog()
        {
            // No dialog is created when no encoder exists for the current base profile.
            var encoder = EncoderFactory.CreateEncoder(this.CurrentBaseProfileInfo, 1);
            if (encoder == null)
                return null;
            EncoderFactory.SetEncoderProperties(encoder, this.CurrentBaseProfileInfo, null, false);
            return new EditProfileDlg(this.CurrentBaseProfileInfo, this.CurrentDevice.RecodeDevice, encoder, this.MediaType, null, true);
        }
    }
}
