using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using FFMpegCore;
using NMTTranscoderLib;
using Xunit;

namespace RecodeCore.Tests
{
    public class TrimJobTests
    {
        // RecodeCore's job view models, its file import's media source and its transcoding task
        // use WPF types, which Mono lacks. The trim job is run from where its code runs here: the
        // title item of the imported file, trimmed as the trim view commits it, its output named and
        // its transcoder run and watched as the transcoding task does.
        [Fact]
        public void ATrimJobWritesTheRangeOfItsTitle()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var clip = Path.Combine(folder, "clip.mp4");
                Ffmpeg("-f lavfi -i testsrc=duration=4:size=160x120:rate=10 \"" + clip + "\"");

                // The import: a file transcoder with the clip as its source; its title item.
                INMTranscoder transcoder = ((INMTranscoderManager)new NMTranscoderManagerOutProcClass()).CreateTranscoder("NMT.TranscoderId.File..{3E857FFE-9C32-4BC5-A1A7-016B2C4926EB}");
                TranscodeHelper.AddSourceFile(transcoder, clip);
                System.Drawing.Bitmap thumbnail;
                var metaData = MetadataHelper.GetFileMetaDataAndThumbnail(clip, MetadataHelper.PropertySets.All, out thumbnail);
                var root = transcoder.GetRootItemConfigurator();
                var title = new PttFileStreamContainer(metaData.GetStreamMetadata(0), root.GetChildItemConfigurator(root.GetChildItemId(0)), null, null, "Title0");

                title.Trim = new TrimRange { Start = TimeSpan.FromSeconds(1), End = TimeSpan.FromSeconds(3) };

                // The transcoding task: the title's output name, the target folder, the run.
                var target = Path.Combine(folder, "clip_1.mp4");
                OptionsHelper.SetOutputFileName(title.PttConfigurator.GetItemOptions(), target);
                TranscodeHelper.SetTargetFolder(transcoder, folder);
                Run(transcoder);

                Assert.InRange(FFProbe.Analyse(target).Duration.TotalSeconds, 1.8, 2.2);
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
