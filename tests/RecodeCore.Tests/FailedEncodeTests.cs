using System;
using System.IO;
using System.Linq;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.Resources;
using Ellemex.Recode.ViewModels;
using NMTTranscoderLib;
using Xunit;

namespace RecodeCore.Tests
{
    public class FailedEncodeTests
    {
        // A title whose trim range is empty (2.0 s to 2.0 s) fails its encode, and the transcoding task's reading of the
        // transcoder's error (the item's) gives that error. A DVD title, opened as the rip task opens it, needs neither the
        // program's App nor a job.
        [Fact]
        public void AFailedEncodeGivesTheTranscodersError()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var disc = Path.Combine(folder, "MOVIE");
            Directory.CreateDirectory(Path.Combine(disc, "VIDEO_TS"));
            try
            {
                TrimJobTests.Ffmpeg("-f lavfi -i testsrc=duration=4:size=352x288:rate=25 -c:v mpeg2video -f vob \"" + Path.Combine(disc, "VIDEO_TS", "VTS_01_1.VOB") + "\"");
                var source = PttDvdMediaSourceFactory.CreateFromVideoDvd(null, PttDvdMediaSourceType.DvdToFile, disc, true);
                var title = source.MediaTitles().Single(t => t.Enabled);
                title.SetProfile(PttProfileFactory.CreateProfile(ContainerFormats.MP4, AudioEncoding.AAC, VideoEncoding.H_264));
                var trim = new VideoTrimVM(title, TimeSpan.FromMilliseconds(title.Duration));
                trim.RangeEnd = TimeSpan.FromSeconds(2);
                trim.RangeStart = TimeSpan.FromSeconds(2);
                trim.UpdateMediaItem();
                var target = Path.Combine(folder, "MOVIE.mp4");
                OptionsHelper.SetOutputFileName(title.PttConfigurator.GetItemOptions(), target);

                var progress = TrimJobTests.RunToEnd(source.Transcoder);
                Assert.Equal(NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FAILED, progress.GetJobState());
                Assert.Equal(StringLoader.Load("idsNMT_Error_BuildEncoderGraph"), PttTranscodingBase.GetTranscoderError(progress));
                Assert.False(File.Exists(target));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
