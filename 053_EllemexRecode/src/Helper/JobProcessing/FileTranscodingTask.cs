using System.Collections.Generic;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Encoding.PTT.MediaSource;
using Ellemex.Recode.ViewModels;
using NMTTranscoderLib;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// Transcodes the imported media file of a job: each used title of its source becomes one
    /// output file under the job's target path (the base class names, prepares and runs them); a
    /// merged job's files become one output file.
    /// </summary>
    internal class FileTranscodingTask : PttTranscodingBase
    {
        public FileTranscodingTask(double progressRange, MediaContentJobVM jobViewModel)
            : base(progressRange, jobViewModel)
        {
        }

        protected override IEnumerable<IPttConfigurableItem> GetItemsForTranscoding(out INMTranscoderItemConfigurator pttRootConfigurator)
        {
            if (_jobViewModel.EmbeddedJobs != null)
            {
                // A merged job's files (its own, then those merged into it) are written one after
                // another into one output by the timeline transcoder built of them.
                var timelineMediaSource = PttTimelineMediaSource.Create(_jobViewModel);
                _transcoder = timelineMediaSource.Transcoder;
                pttRootConfigurator = timelineMediaSource.PttConfigurator;
                return new IPttConfigurableItem[] { timelineMediaSource };
            }
            var fileMediaSource = (PttFileMediaSource)_jobViewModel.MediaSource;
            // The transcoder of the imported source is the one that runs; the base class sets
            // its target folder and starts it.
            _transcoder = fileMediaSource.Transcoder;
            pttRootConfigurator = fileMediaSource.PttConfigurator;
            return fileMediaSource.MediaTitles().Where(a => a.Enabled).OfType<IPttConfigurableItem>();
        }
    }
}
