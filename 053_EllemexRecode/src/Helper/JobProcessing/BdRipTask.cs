using System.Collections.Generic;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.ViewModels;
using NMTTranscoderLib;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// Rips the enabled titles of a job's Blu-ray source, out of process, as the DVD rip does.
    /// </summary>
    internal class BdRipTask : PttTranscodingBase
    {
        public BdRipTask(double progressRange, MediaContentJobVM jobViewModel)
            : base(progressRange, jobViewModel)
        {
            _oop = true;
        }

        protected override IEnumerable<IPttConfigurableItem> GetItemsForTranscoding(out INMTranscoderItemConfigurator pttRootConfigurator)
        {
            var bdMediaSource = (PttBdMediaSource)_jobViewModel.MediaSource;
            _transcoder = bdMediaSource.Transcoder;
            pttRootConfigurator = bdMediaSource.PttConfigurator;
            return bdMediaSource.MediaTitles().Where(a => a.Enabled).OfType<IPttConfigurableItem>();
        }
    }
}
