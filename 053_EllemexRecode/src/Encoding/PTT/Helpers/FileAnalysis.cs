/*
 * Analyses one media file on a file-analysis transcoder and exposes interlacing, telecine, field
 * order, crop rectangle and chapters. Start runs the whole job on the calling thread, polling
 * every 250 ms. Abort, usually called from another thread, sets State to Aborted; the loop checks
 * this before each poll and responds by cancelling the transcoder. On success the video results
 * are read from the root's first child item, and State moves from Pending to Completed or Error.
 */
namespace Ellemex.Recode.Encoding.PTT.Helpers
{
    using global::CommonContracts;
    using Ellemex.Recode.Helper;
    using NMTTranscoderLib;
    using System;
    using System.Collections.Generic;
    using Ellemex.Recode.CommonContracts;

    public class FileAnalysis : Helper.NotifyPropertyBase, IProgressedOperation
    {
        private string _path;
        private double _progress;
        /// <summary>
        /// Stays null until an analysis finishes successfully, so Chapters returns null after an
        /// error or abort.
        /// </summary>
        private List<ChaptersHelper.Chapter> _chapters;

        public bool IsInterlaced { get; private set; }

        public bool IsTelecined { get; private set; }

        public bool IsTopFieldFirst { get; private set; }

        public CropRect CropRectangle { get; private set; }

        public ProgressedOperationResult State { get; private set; }

        public double Progress
        {
            get { return this._progress; }
            private set
            {
                // Passes the property name to the base-class helper so that bound views can follow
                // progress while Start blocks.
                this.UpdateNotifyableProperty(ref _progress, value, "Progress");
            }
        }

        public void Start()
        {
            this.DoAnalysis(this._path);
        }

        public void Abort()
        {
            // Only sets the flag; the running loop in DoAnalysis does the actual cancelling on its
            // next pass, at most about 250 ms later.
            this.State = ProgressedOperationResult.Aborted;
        }

        public IEnumerable<ChaptersHelper.Chapter> Chapters
        {
            get { return _chapters; }
        }

        public FileAnalysis(string filePath)
        {
            this._path = filePath;
            this._progress = 0;
            this.State = ProgressedOperationResult.Pending;
        }

        private void GetAnalysisResults(INMTranscoder transcoder)
        {
            var mediaSource = transcoder.GetRootItemConfigurator();
            if (mediaSource != null)
            {
                // Only the first source item is read, since exactly one file is added before the
                // job starts.
                var sourceItemId = mediaSource.GetChildItemId(0);
                var sourceItemConfigurator = mediaSource.GetChildItemConfigurator(sourceItemId);
                if (sourceItemConfigurator != null)
                {
                    var options = sourceItemConfigurator.GetItemOptions();
                    if (options != null)
                    {
                        var optionResult = OptionsHelper.GetVideoAnalysisResult(options);
                        if (optionResult != null)
                        {
                            this.IsInterlaced = optionResult.IsInterlaced;
                            this.IsTelecined = optionResult.IsTelecined;
                            this.IsTopFieldFirst = optionResult.IsTopFieldFirst;
                            this.CropRectangle = new CropRect(optionResult.CropLeft, optionResult.CropTop, optionResult.CropRight, optionResult.CropBottom);
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(optionResult);
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(options);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sourceItemConfigurator);
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(mediaSource);
            }

            // Chapters are collected from the whole transcoder and not just from the first item,
            // unlike the video flags above.
            this._chapters = new List<ChaptersHelper.Chapter>(Helper.TranscodeHelper.GetAllChapters(transcoder));
        }

        private void DoAnalysis(string filePath)
        {
            var transcodeManager = new NMTranscoderManagerClass();
            var transcoder = transcodeManager.CreateTranscoder("NMT.TranscoderId.FileAnalysis..{B9FACCA1-63F9-4AAD-9808-193F49CBAC85}");
            Helper.TranscodeHelper.AddSourceFile(transcoder, filePath);
            transcoder.StartTranscoder();

            var progressOp = transcoder.GetTranscoderProgress();
            bool start = true;
            while (start)
            {

                // Checked before reading the state, so an abort wins even if the job has just
                // finished; State then stays Aborted and no results are read.
                if (this.State == ProgressedOperationResult.Aborted)
                {
                    transcoder.CancelTranscoder(); break;
                }
                this.Progress = progressOp.GetProgress();
                switch (progressOp.GetJobState())
                {
                    case NMT_PROGRESS_JOBSTATE.NMJS_SUCCESS:
                        this.GetAnalysisResults(transcoder);
                        this.State = ProgressedOperationResult.Completed;
                        start = false;
                        break;
                    case NMT_PROGRESS_JOBSTATE.NMJS_ERROR:
                        // Was cancelled by user otherwise
                        this.State = ProgressedOperationResult.Error;
                        start = false;
                        break;
                }
                // The sleep comes after the state check, so a finished job is noticed on the first
                // pass without waiting.
                System.Threading.Thread.Sleep(250);
            }
            System.Runtime.InteropServices.Marshal.ReleaseComObject(progressOp);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(transcodeManager);
        }
    }
}
