using System;
using System.Threading;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Encoding.PTT.Helpers;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// Imports the disc of a rip job: opens the DVD at the job's source path and analyses it
    /// (IsAnalysisRunning while the analysis runs). Ends Done, Aborted when stopped, or Failed
    /// when the disc can't be opened or analysed, or the job's encoder can't be made for it (a
    /// disc without titles).
    /// </summary>
    public class DVDImportTask : RecodeTask
    {
        private DvdAnalysis _analysis;
        private volatile bool _stopped;
        private bool _isAnalysisRunning;

        public DVDImportTask(double progressRange, RipDvdJobVM jobViewModel)
            : base(progressRange)
        {
            JobViewModel = jobViewModel;
        }

        public RipDvdJobVM JobViewModel { get; private set; }

        /// <summary>
        /// The disc or folder the task imports.
        /// </summary>
        public string SourcePath
        {
            get { return JobViewModel.Job.MediaSourcePath; }
        }

        public bool IsAnalysisRunning
        {
            get { return _isAnalysisRunning; }
            private set { _isAnalysisRunning = value; ReportPropertyChanged("IsAnalysisRunning"); }
        }

        public override void Start()
        {
            new Thread(Import) { IsBackground = true }.Start();
        }

        public override void Stop()
        {
            _stopped = true;
            var analysis = _analysis;
            if (analysis != null)
            {
                analysis.Stop();
            }
        }

        private void Import()
        {
            TaskState = TaskState.Running;
            PttDvdMediaSource source = null;
            bool analysed = false;
            try
            {
                source = PttDvdMediaSourceFactory.Create(JobViewModel.Job.MediaSourcePath, PttDvdMediaSourceType.DvdToFile);
                if (source != null && !_stopped)
                {
                    _analysis = new DvdAnalysis(source);
                    IsAnalysisRunning = true;
                    analysed = _analysis.Run(this);
                    IsAnalysisRunning = false;
                }
                if (analysed && !_stopped)
                {
                    JobViewModel.Job.UniqueMediaID = JobViewModel.Job.MediaSourcePath;
                    JobViewModel.MediaSource = source;
                    // The job's encoder is made from its current profile, on the UI thread.
                    JobViewModel.Dispatcher.Invoke(() => JobViewModel.UpdateEncoder(JobViewModel.CurrentBaseProfileInfo));
                }
            }
            catch (Exception)
            {
                // ErrorMessage stays empty: the DVD list then shows its own import-failed message.
                source = null;
            }
            TaskProgress = 1.0;
            if (_stopped)
            {
                TaskState = TaskState.Aborted;
            }
            else if (source == null || !analysed)
            {
                TaskState = TaskState.Failed;
            }
            else
            {
                TaskState = TaskState.Done;
            }
        }
    }
}
