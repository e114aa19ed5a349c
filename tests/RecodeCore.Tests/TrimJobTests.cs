using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Ellemex.Recode;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.MediaInfo;
using Ellemex.Recode.ViewModels;
using FFMpegCore;
using NMTTranscoderLib;
using Xunit;

namespace RecodeCore.Tests
{
    [Collection("RecodeCore's App")]
    public class TrimJobTests
    {
        // A trimmed transcode as far as the program's own code runs under Mono: RecodeCore's App, the
        // job the file import's list makes on the job stack (with its device's preselected profile),
        // the file source as the import task creates it (its streams and metadata read by the source)
        // and the trim view's range. Mono's WindowsBase has no Dispatcher.Invoke(Action), which the
        // import task and the job's UpdateEncoder call, so their own lines are run here: the source
        // handed to the job, the job's encoder made from its profile and handed to the titles. The
        // job's own transcoding task checks its codecs against the licence, which refuses H.264 and
        // AAC, so the title's output is named and the transcoder run and watched as that task does.
        [Fact]
        public void ATrimJobWritesTheRangeOfItsTitleWithItsProfile()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var app = StartedApp(folder);
            try
            {
                var clip = Path.Combine(folder, "clip.mkv");
                Ffmpeg("-f lavfi -i testsrc=duration=4:size=160x120:rate=10 -f lavfi -i sine=duration=4 -c:a libvorbis \"" + clip + "\"");

                var job = ImportedJob(new RecodeJobStack(Path.Combine(folder, "Jobs.xml")), clip);
                var source = (PttFileMediaSource)job.MediaSource;
                var profile = job.CurrentBaseProfileInfo;
                var title = (PttItem)source.MainTitle;

                // The trim view: its end at the clip's end, its start at 1 s.
                var trim = new VideoTrimVM(title, TimeSpan.FromMilliseconds(title.Duration));
                trim.RangeEnd = TimeSpan.FromMilliseconds(title.Duration);
                trim.RangeStart = TimeSpan.FromSeconds(1);
                trim.UpdateMediaItem();

                // The transcoding task: the title's output name, the target folder, the run.
                var target = Path.Combine(folder, "clip_1." + DeviceHelper.Ext(profile.ContainerID.ID));
                OptionsHelper.SetOutputFileName(title.PttConfigurator.GetItemOptions(), target);
                TranscodeHelper.SetTargetFolder(source.Transcoder, folder);
                Run(source.Transcoder);

                var output = FFProbe.Analyse(target);
                Assert.InRange(output.Duration.TotalSeconds, 2.8, 3.2);
                Assert.Equal(profile.ResolutionX, output.PrimaryVideoStream.Width);
                Assert.Equal(profile.ResolutionY, output.PrimaryVideoStream.Height);
                Assert.Equal("aac", output.PrimaryAudioStream.CodecName);
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }

        // Two clips that the file list merges, its start's lines behind its licence check (TranscodeFileJobListVM.StartJob:
        // each job marked merged and running; the first file's job the container, the other embedded in it), each trimmed
        // in the trim view, on a running stack, which makes the merged job's task and starts it: one file, the two ranges
        // one after the other (3 s and 0.5 s: either range given to both files gives another length), at the first clip's
        // frame rate (the clips have two, which MPEG-4 video takes only as one; the files in the other order give the
        // second's).
        [Fact]
        public void AMergedJobWritesTheRangesOfItsFilesIntoOneFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var app = StartedApp(folder);
            try
            {
                var stack = new RecodeJobStack(Path.Combine(folder, "Jobs.xml"));
                var jobs = new[] { 4, 2 }.Select(seconds =>
                {
                    var clip = Path.Combine(folder, "clip" + seconds + ".mkv");
                    Ffmpeg("-f lavfi -i testsrc=duration=" + seconds + ":size=160x120:rate=" + (seconds * 5) + " -f lavfi -i sine=duration=" + seconds + " -c:a libvorbis \"" + clip + "\"");
                    return ImportedJob(stack, clip, profile =>
                    {
                        profile.ContainerID.ID = ContainerFormats.MKV;
                        profile.VideoFormatID.ID = VideoEncoding.Mpeg4;
                        profile.Audio.AudioFormatID.ID = AudioEncoding.MPEG;
                    });
                }).ToArray();
                // The trim view: 1.0 s to the end of the first clip (3 s), 0.5 s to 1.0 s of the second (0.5 s).
                var first = (PttItem)jobs[0].MediaSource.MainTitle;
                new VideoTrimVM(first, TimeSpan.FromMilliseconds(first.Duration)) { RangeEnd = TimeSpan.FromMilliseconds(first.Duration), RangeStart = TimeSpan.FromSeconds(1) }.UpdateMediaItem();
                var second = (PttItem)jobs[1].MediaSource.MainTitle;
                new VideoTrimVM(second, TimeSpan.FromMilliseconds(second.Duration)) { RangeEnd = TimeSpan.FromSeconds(1.0), RangeStart = TimeSpan.FromSeconds(0.5) }.UpdateMediaItem();

                foreach (var job in jobs)
                {
                    job.IsMerged = true;
                    job.State = RecodeJobState.Running;
                    job.JobContainer = jobs[0];
                    job.SaveMediaSourceSelectionToJob();
                }
                jobs[0].EmbeddedJobs = new List<JobVMBase> { jobs[1] };
                jobs[1].ParentJob = jobs[0];
                jobs[0].Job.TargetPath = Path.Combine(folder, "merged");
                stack.CurrentMode = JobStackMode.Running;
                stack.Items.Add(jobs[0]);
                var task = stack.CurrentTask;
                Assert.True(SpinWait.SpinUntil(() => task.TaskState != TaskState.Running, 120000), "the merged job does not end");

                Assert.True(task.TaskState == TaskState.Done, task.ErrorMessage);
                var merged = FFProbe.Analyse(Path.Combine(folder, "merged.mkv"));
                Assert.InRange(merged.Duration.TotalSeconds, 3.3, 3.7);
                Assert.Equal(20, merged.PrimaryVideoStream.AverageFrameRate, 1);
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }

        // A subtitle file added to a file job as the stream selection adds it (MediaContentJobVM.AddSubtitle), the job put on
        // a running stack (with codecs the licence allows), which makes its task: the task hands the subtitle to the
        // transcoder (PttTranscodingBase), and the output holds it as a subtitle stream.
        [Fact]
        public void ASubtitleFileAddedToAFileJobIsASubtitleStreamOfItsOutput()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var app = StartedApp(folder);
            try
            {
                var clip = Path.Combine(folder, "clip.mkv");
                Ffmpeg("-f lavfi -i testsrc=duration=2:size=160x120:rate=10 -f lavfi -i sine=duration=2 -c:a libvorbis \"" + clip + "\"");
                var subtitle = Path.Combine(folder, "clip.srt");
                File.WriteAllText(subtitle, "1\n00:00:00,500 --> 00:00:01,500\nclip\n");
                var stack = new RecodeJobStack(Path.Combine(folder, "Jobs.xml"));
                var job = ImportedJob(stack, clip, profile =>
                {
                    profile.ContainerID.ID = ContainerFormats.MKV;
                    profile.VideoFormatID.ID = VideoEncoding.Mpeg4;
                    profile.Audio.AudioFormatID.ID = AudioEncoding.MPEG;
                });
                job.AddSubtitle(subtitle);
                job.Job.TargetPath = Path.Combine(folder, "subtitled");

                stack.CurrentMode = JobStackMode.Running;
                stack.Items.Add(Container(stack, job));
                var task = stack.CurrentTask;
                Assert.True(SpinWait.SpinUntil(() => task.TaskState != TaskState.Running, 120000), "the job does not end");

                Assert.True(task.TaskState == TaskState.Done, task.ErrorMessage);
                Assert.Single(FFProbe.Analyse(Path.Combine(folder, "subtitled.mkv")).SubtitleStreams);
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }

        // A file job with a subtitle file delayed by 1000 ms, kept by the stack (Save) and made again by the next start's stack
        // with Load's lines behind its licence check, which the licence refuses (LoadJob); once its source is handed over
        // (as its import does; Mono lacks the Dispatcher.Invoke(Action) that the import task calls), its task writes the cue
        // 1 s later.
        [Fact]
        public void AKeptJobKeepsItsDelayedSubtitleFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var app = StartedApp(folder);
            try
            {
                var clip = Path.Combine(folder, "clip.mkv");
                Ffmpeg("-f lavfi -i testsrc=duration=3:size=160x120:rate=10 -f lavfi -i sine=duration=3 -c:a libvorbis \"" + clip + "\"");
                var subtitle = Path.Combine(folder, "clip.srt");
                File.WriteAllText(subtitle, "1\n00:00:00,500 --> 00:00:01,500\nclip\n");
                var kept = new RecodeJobStack(Path.Combine(folder, "Jobs.xml"));
                var job = ImportedJob(kept, clip, profile =>
                {
                    profile.ContainerID.ID = ContainerFormats.MKV;
                    profile.VideoFormatID.ID = VideoEncoding.Mpeg4;
                    profile.Audio.AudioFormatID.ID = AudioEncoding.MPEG;
                });
                job.AddSubtitle(subtitle);
                job.SubtitlesItems[0].IsSubtitleDelayEnabled = true;
                job.SubtitlesItems[0].SubtitleDelay = 1000;
                job.Job.TargetPath = Path.Combine(folder, "subtitled");
                kept.Items.Add(Container(kept, job));
                kept.Save(false);

                var stack = new RecodeJobStack(Path.Combine(folder, "Jobs.xml"));
                var loaded = (MediaContentJobVM)typeof(RecodeJobStack).GetMethod("LoadJob", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(stack, new object[] { XDocument.Load(stack.FilePath).Root.Element("Container").Element("Job") });
                Imported(loaded, FileSource(clip));
                loaded.MediaInfo = new MediaInfoFile((PttFileMediaSource)loaded.MediaSource);
                stack.CurrentMode = JobStackMode.Running;
                stack.Items.Add(Container(stack, loaded));
                var task = stack.CurrentTask;
                Assert.True(SpinWait.SpinUntil(() => task.TaskState != TaskState.Running, 120000), "the job does not end");

                Assert.True(task.TaskState == TaskState.Done, task.ErrorMessage);
                Ffmpeg("-i \"" + Path.Combine(folder, "subtitled.mkv") + "\" -map 0:s:0 \"" + Path.Combine(folder, "out.srt") + "\"");
                Assert.Matches(@"00:00:01,5\d\d --> 00:00:02,5\d\d", File.ReadAllText(Path.Combine(folder, "out.srt")));
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }

        // A job that fails as it starts (here: the licence refuses its codecs) ends, and the stack, which starts the job
        // as the job list puts it on the running stack, does not wait forever. (Its removal from the stack runs on the
        // UI thread's dispatcher, which no test runs.)
        [Fact]
        public void AJobThatFailsAsItStartsLetsTheStackReturn()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var app = StartedApp(folder);
            try
            {
                var clip = Path.Combine(folder, "clip.mkv");
                Ffmpeg("-f lavfi -i testsrc=duration=1:size=160x120:rate=10 \"" + clip + "\"");
                var stack = new RecodeJobStack(Path.Combine(folder, "Jobs.xml"));
                stack.Load();
                var container = Container(stack, ImportedJob(stack, clip));
                var adding = new Thread(() => stack.Items.Add(container));
                adding.Start();

                Assert.True(adding.Join(30000), "the stack waits forever for the job's start");
                var failed = stack.CurrentTask;
                Assert.Equal(TaskState.Failed, failed.TaskState);
                // Until the UI thread handles the end, the job (still marked running) is not started again.
                stack.Items.Add(stack.CreateRunnableJobContainer());
                Assert.Same(failed, stack.CurrentTask);
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }

        // A job whose profile writes MP3 under the name the job's own MP3 rule reads (Mp3), with video that no licence
        // limits: the encoder writes MP3, and the job's own licence check refuses it as the licence refuses MP3.
        [Fact]
        public void TheLicenceRefusesAJobWithAnMp3Profile()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var app = StartedApp(folder);
            try
            {
                var clip = Path.Combine(folder, "clip.mkv");
                Ffmpeg("-f lavfi -i testsrc=duration=1:size=160x120:rate=10 -f lavfi -i sine=duration=1 -c:a libvorbis \"" + clip + "\"");
                var job = ImportedJob(new RecodeJobStack(Path.Combine(folder, "Jobs.xml")), clip, profile =>
                {
                    profile.ContainerID.ID = ContainerFormats.MKV;
                    profile.VideoFormatID.ID = VideoEncoding.Mpeg4;
                    profile.Audio.AudioFormatID.ID = AudioEncoding.Mp3;
                });

                Assert.Equal(AudioEncoding.MP3, job.Encoder[job.MediaSource.MainTitle].FirstAudio.Encoding.Value);
                Assert.False(job.CodecsAcceptedByLicense(false));
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }

        // A job with an MP3 profile of a clip without sound: the start check, which refuses MP3 of an enabled audio stream
        // longer than 45 minutes, finds no audio stream and lets the job start.
        [Fact]
        public void AnMp3JobOfAClipWithoutSoundCanStart()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var app = StartedApp(folder);
            try
            {
                var clip = Path.Combine(folder, "clip.mkv");
                Ffmpeg("-f lavfi -i testsrc=duration=1:size=160x120:rate=10 \"" + clip + "\"");
                var job = ImportedJob(new RecodeJobStack(Path.Combine(folder, "Jobs.xml")), clip, profile =>
                {
                    profile.ContainerID.ID = ContainerFormats.MKV;
                    profile.VideoFormatID.ID = VideoEncoding.Mpeg4;
                    profile.Audio.AudioFormatID.ID = AudioEncoding.Mp3;
                });

                Assert.Equal(RecodeCanStart.Yes, job.CanStart());
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }

        // A 16:9 clip turned by 90 degrees (the rotate view's value on its title), with the source's size, a profile that
        // keeps the ratio and an encoder of square pixels: the job's encoder settings give the turned size, 180x320, not one
        // squeezed to the unturned ratio.
        [Fact]
        public void ARotatedClipKeepsItsTurnedShapeUnderAProfileThatKeepsTheRatio()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var app = StartedApp(folder);
            try
            {
                var clip = Path.Combine(folder, "clip.mkv");
                Ffmpeg("-f lavfi -i testsrc=duration=1:size=320x180:rate=10 \"" + clip + "\"");
                var job = ImportedJob(new RecodeJobStack(Path.Combine(folder, "Jobs.xml")), clip, profile =>
                {
                    profile.ResolutionID.ID = Ellemex.Recode.CommonContracts.Encoding.Resolution.Automatic;
                    profile.AspectRatioID.ID = AspectSelection.Apply_Keep_Ratio;
                });
                var title = job.MediaSource.MainTitle;
                title.Rotate = 90;
                var encoder = job.Encoder[title];
                encoder.Video.SquarePixelsOnly.SetValueIfSupported(true);

                encoder.SetEncoderProperties(job.CurrentBaseProfileInfo, title as IStreamContainer);

                Assert.Equal(180, encoder.Video.Width.Value);
                Assert.Equal(320, encoder.Video.Height.Value);
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The program, its licence policy set up as its start sets it up (EllemexApplication.OnStartup), and its
        /// options (kept in the test's folder; Mono has no Windows power calls). The test releases the policy as the
        /// program's end does (EllemexApplication.OnExit): its finalizer ends the process when it was not.
        /// </summary>
        internal static App StartedApp(string folder)
        {
            var app = new App();
            app.ApplicationPolicy.Attach(app);
            app.ApplicationPolicy.Initialize();
            Locator.Options.FilePath = Path.Combine(folder, "Options.xml");
            Locator.Options.GeneralOptions.PreventSleepMode = false;
            return app;
        }

        /// <summary>
        /// The job the file import's list makes for the clip, the import task's own lines: a file transcoder with the
        /// clip as its source, and the media information of the source.
        /// </summary>
        private static MediaContentJobVM ImportedJob(RecodeJobStack stack, string clip, Action<RecodeBaseProfile> changeProfile = null)
        {
            var job = ImportedJob(stack, RecodeJobType.VideoFileTranscodingJob, MediaSourceType.VideoFile, clip, () => FileSource(clip), changeProfile);
            job.MediaInfo = new MediaInfoFile((PttFileMediaSource)job.MediaSource);
            return job;
        }

        /// <summary>The file import task's source of the clip: a file transcoder with the clip as its source.</summary>
        internal static PttFileMediaSource FileSource(string clip)
        {
            var transcoder = ((INMTranscoderManager)new NMTranscoderManagerOutProcClass()).CreateTranscoder("NMT.TranscoderId.File..{3E857FFE-9C32-4BC5-A1A7-016B2C4926EB}");
            TranscodeHelper.AddSourceFile(transcoder, clip);
            return PttFileMediaSource.Create(transcoder, clip);
        }

        /// <summary>
        /// The job an import's list makes on the stack for the source at <paramref name="path"/> (its device's
        /// preselected profile, which <paramref name="changeProfile"/> may change as the profile views do), and the source it
        /// imports handed over (<see cref="Imported"/>).
        /// </summary>
        internal static MediaContentJobVM ImportedJob(RecodeJobStack stack, RecodeJobType jobType, MediaSourceType mediaType, string path, Func<IMediaSource> import, Action<RecodeBaseProfile> changeProfile = null)
        {
            var job = stack.AddStackItem(jobType, mediaType, false);
            job.Job.MediaSourcePath = path;
            stack.EditStackItem(job, -1);
            if (changeProfile != null)
            {
                changeProfile(job.CurrentBaseProfileInfo);
            }
            Imported(job, import());
            return job;
        }

        /// <summary>
        /// The import task's hand-over of the source to the job, then UpdateEncoder's lines: the streams' audio from the
        /// job's profile, the encoder, each title's profile.
        /// </summary>
        internal static void Imported(MediaContentJobVM job, IMediaSource source)
        {
            job.MediaSource = source;

            var profile = job.CurrentBaseProfileInfo;
            source.SetDefaultAudioAttributes(profile, false);
            job.Encoder = EncoderContainer.CreateEncoderContainer(profile, source);
            source.SetEncoderProfile(job.Encoder);
            foreach (var title in source.MediaTitles(true))
            {
                job.Encoder[title].SetEncoderProperties(profile, title as IStreamContainer);
            }
        }

        /// <summary>
        /// The lines by which the rip lists (RipDiscJobListVM.StartJob) put a job on the running stack: marked running,
        /// its item choices kept in the job, in a container of its own, which the caller adds to the stack.
        /// </summary>
        internal static IRunnableJobContainer Container(RecodeJobStack stack, MediaContentJobVM job)
        {
            var container = stack.CreateRunnableJobContainer();
            job.State = RecodeJobState.Running;
            job.JobContainer = container;
            job.SaveMediaSourceSelectionToJob();
            container.Jobs.Add(job);
            return container;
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
            var progress = RunToEnd(transcoder);
            Assert.Equal(NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FINISHED, progress.GetJobState());
            Assert.Equal(1, progress.GetProgress());
        }

        /// <summary>The transcoder's run, watched as the transcoding task watches it, until it ends (two minutes at most).</summary>
        internal static INMTranscoderProgress RunToEnd(INMTranscoder transcoder)
        {
            transcoder.StartTranscoder();
            var progress = transcoder.GetTranscoderProgress();
            var deadline = DateTime.Now.AddMinutes(2);
            while (progress.GetJobState() == NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_RUNNING && DateTime.Now < deadline)
            {
                Thread.Sleep(100);
            }
            return progress;
        }
    }
}
