using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Encoding.PTT;
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.ViewModels;
using FFMpegCore;
using NMTTranscoderLib;
using Xunit;

namespace RecodeCore.Tests
{
    public class TrimJobTests
    {
        // RecodeCore's job view models use WPF types, which Mono lacks; the job's UpdateEncoder,
        // where the job takes its profile, and the file source's import both reach the main view
        // model. The trim job is run from where their code runs here: the profile the job stack
        // gives a new job (its device's preselected one); the file's metadata and title item as the
        // import reads them; the encoder made from the job's profile and handed to the title as
        // UpdateEncoder has it done; the range set in the trim view to the clip's end; the title's
        // output named and the transcoder run and watched as the transcoding task does.
        [Fact]
        public void ATrimJobWritesTheRangeOfItsTitleWithItsProfile()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var clip = Path.Combine(folder, "clip.mkv");
                Ffmpeg("-f lavfi -i testsrc=duration=4:size=160x120:rate=10 -f lavfi -i sine=duration=4 -c:a libvorbis \"" + clip + "\"");

                var manager = new RecodeJobManager();
                var profile = manager.GetProfileByGUID(manager.AllDevices.First().PreselectedProfileGUID);

                // The import: a file transcoder with the clip as its source; its title item and video stream.
                INMTranscoder transcoder = ((INMTranscoderManager)new NMTranscoderManagerOutProcClass()).CreateTranscoder("NMT.TranscoderId.File..{3E857FFE-9C32-4BC5-A1A7-016B2C4926EB}");
                TranscodeHelper.AddSourceFile(transcoder, clip);
                System.Drawing.Bitmap thumbnail;
                var metaData = MetadataHelper.GetFileMetaDataAndThumbnail(clip, MetadataHelper.PropertySets.All, out thumbnail);
                var root = transcoder.GetRootItemConfigurator();
                var title = new PttFileStreamContainer(metaData.GetStreamMetadata(0), root.GetChildItemConfigurator(root.GetChildItemId(0)), null, null, "Title0");
                new PttFileVideoStream(metaData.GetStreamMetadata(0), title.PttConfigurator.GetChildItemConfigurator(title.PttConfigurator.GetChildItemId(0)), title, null, "Stream0", false, 0);

                // The job's encoder from its profile (one title: the container's default encoder).
                var encoder = EncoderFactory.CreateEncoder(profile, 1);
                encoder.SetEncoderProperties(profile, title);
                title.SetProfile(((PttEncoder)encoder).Profile);

                // The trim view: its end at the clip's end, its start at 1 s.
                var trim = new VideoTrimVM(title, TimeSpan.FromMilliseconds(title.Duration));
                trim.RangeEnd = TimeSpan.FromMilliseconds(title.Duration);
                trim.RangeStart = TimeSpan.FromSeconds(1);
                trim.UpdateMediaItem();

                // The transcoding task: the title's output name, the target folder, the run.
                var target = Path.Combine(folder, "clip_1." + DeviceHelper.Ext(profile.ContainerID.ID));
                OptionsHelper.SetOutputFileName(title.PttConfigurator.GetItemOptions(), target);
                TranscodeHelper.SetTargetFolder(transcoder, folder);
                Run(transcoder);

                var output = FFProbe.Analyse(target);
                Assert.InRange(output.Duration.TotalSeconds, 2.8, 3.2);
                Assert.Equal(profile.ResolutionX, output.PrimaryVideoStream.Width);
                Assert.Equal(profile.ResolutionY, output.PrimaryVideoStream.Height);
                Assert.Equal("aac", output.PrimaryAudioStream.CodecName);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        internal static void Ffmpeg(string arguments)
        {
            var ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", "-v error " + arguments) { UseShellExecute = false });
            Assert.True(ffmpeg.WaitForExit(60000) && ffmpeg.ExitCode == 0, "ffmpeg made no clip");
        }

        /// <summary>
        /// Starts the transcoder and watches it to its end, as the transcoding task does.
        /// </summary>
        internal static void Run(INMTranscoder transcoder)
        {
            transcoder.StartTranscoder();
            var progress = transcoder.GetTranscoderProgress();
            var deadline = DateTime.Now.AddMinutes(2);
            while (progress.GetJobState() == NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_RUNNING && DateTime.Now < deadline)
            {
                Thread.Sleep(100);
            }

            Assert.Equal(NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FINISHED, progress.GetJobState());
            Assert.Equal(1, progress.GetProgress());
        }
    }
}
