using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.ViewModels;
using FFMpegCore;
using Xunit;

namespace RecodeCore.Tests
{
    [Collection("RecodeCore's App")]
    public class RipJobTests
    {
        // The rip job's list uses WPF types, which Mono lacks. The job is made and its disc imported as
        // TrimJobTests makes a file's, with a profile the licence allows; the trim view's range is set on
        // the title, and the job's own rip task, which the stack makes and runs, rips the disc opened
        // again from its path. The disc has no audio: an audio stream's name comes from the string
        // table, which needs WPF.
        [Fact]
        public void ARipJobWritesTheRangeOfATitleOfTheDiscFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var disc = Path.Combine(folder, "MOVIE");
            Directory.CreateDirectory(Path.Combine(disc, "VIDEO_TS"));
            var app = TrimJobTests.StartedApp(folder);
            try
            {
                // A DVD's title set: one program stream split into two VOB files at a sector.
                var stream = Path.Combine(folder, "title.vob");
                TrimJobTests.Ffmpeg("-f lavfi -i testsrc=duration=4:size=352x288:rate=25 -c:v mpeg2video -f vob \"" + stream + "\"");
                var bytes = File.ReadAllBytes(stream);
                int half = bytes.Length / 2 / 2048 * 2048;
                File.WriteAllBytes(Path.Combine(disc, "VIDEO_TS", "VTS_01_1.VOB"), bytes.Take(half).ToArray());
                File.WriteAllBytes(Path.Combine(disc, "VIDEO_TS", "VTS_01_2.VOB"), bytes.Skip(half).ToArray());

                var stack = new RecodeJobStack(Path.Combine(folder, "Jobs.xml"));
                stack.Load();
                var job = ImportedRip(stack, disc);
                Assert.Equal("MOVIE", job.MediaSource.Name);
                var title = (IMediaItem)job.MediaSource.MediaTitles().Single();
                Assert.InRange(title.Duration, 3800, 4200);
                // The trim view: 0.5 s to 1.5 s of the title.
                new VideoTrimVM(title, TimeSpan.FromMilliseconds(title.Duration)) { RangeEnd = TimeSpan.FromSeconds(1.5), RangeStart = TimeSpan.FromSeconds(0.5) }.UpdateMediaItem();

                // The job on the stack, which makes its rip task and starts it.
                stack.Items.Add(TrimJobTests.Container(stack, job));
                var rip = stack.CurrentTask;
                Assert.True(SpinWait.SpinUntil(() => rip.TaskState != TaskState.Running, 120000), "the rip does not end");

                Assert.True(rip.TaskState == TaskState.Done, rip.ErrorMessage);
                Assert.InRange(FFProbe.Analyse(Path.Combine(folder, "MOVIE.mkv")).Duration.TotalSeconds, 0.8, 1.2);
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }

        // A rip of a 600 s title (scaled up to 720p, so the rip outlasts the test), made as above and put on the program's
        // running stack, stopped as the Home list's Stop stops its container once the rip has begun (its file written):
        // the rip's task ends (aborted), and its unfinished file is removed.
        [Fact]
        public void StopOnTheRunningJobEndsItsTaskAndLeavesNoFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var disc = Path.Combine(folder, "MOVIE");
            Directory.CreateDirectory(Path.Combine(disc, "VIDEO_TS"));
            var app = TrimJobTests.StartedApp(folder);
            try
            {
                TrimJobTests.Ffmpeg("-f lavfi -i testsrc=duration=600:size=64x48:rate=25 -c:v mpeg2video -f vob \"" + Path.Combine(disc, "VIDEO_TS", "VTS_01_1.VOB") + "\"");
                var job = ImportedRip(new RecodeJobStack(Path.Combine(folder, "Jobs.xml")), disc, profile => profile.ResolutionID.ID = Ellemex.Recode.CommonContracts.Encoding.Resolution.HD_720p);
                // The program's stack, each view model's, its job loop started (as Load starts it).
                var stack = job.JobStack;
                stack.CurrentMode = JobStackMode.Running;
                var container = TrimJobTests.Container(stack, job);
                stack.Items.Add(container);
                var rip = stack.CurrentTask;
                Assert.True(SpinWait.SpinUntil(() => rip.TaskProgress > 0, 60000), "the rip does not begin");
                Assert.True(File.Exists(Path.Combine(folder, "MOVIE.mkv")), "the rip writes no file");

                container.StopCommand.Execute(null);

                Assert.True(SpinWait.SpinUntil(() => rip.TaskState != TaskState.Running, 10000), "the rip goes on after Stop");
                Assert.Equal(TaskState.Aborted, rip.TaskState);
                Assert.True(SpinWait.SpinUntil(() => !File.Exists(Path.Combine(folder, "MOVIE.mkv")), 10000), "the stopped rip leaves its file");
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The rip job of the disc folder, imported on the stack as TrimJobTests imports a file's, with a profile the
        /// licence allows (MKV, MPEG-4, MPEG audio, which <paramref name="changeProfile"/> may change further); its
        /// target the disc's name beside the disc.
        /// </summary>
        private static MediaContentJobVM ImportedRip(RecodeJobStack stack, string disc, Action<RecodeBaseProfile> changeProfile = null)
        {
            var job = TrimJobTests.ImportedJob(stack, RecodeJobType.DiscRippingJob, MediaSourceType.DvdDisc, disc,
                () => PttDvdMediaSourceFactory.Create(disc, PttDvdMediaSourceType.DvdToFile), profile =>
                {
                    profile.ContainerID.ID = ContainerFormats.MKV;
                    profile.VideoFormatID.ID = VideoEncoding.Mpeg4;
                    profile.Audio.AudioFormatID.ID = AudioEncoding.MPEG;
                    if (changeProfile != null)
                    {
                        changeProfile(profile);
                    }
                });
            job.Job.TargetPath = disc;
            return job;
        }
    }
}
