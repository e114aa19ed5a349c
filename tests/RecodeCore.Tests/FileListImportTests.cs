using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.MediaInfo;
using Ellemex.Recode.ViewModels;
using FFMpegCore;
using Xunit;

namespace RecodeCore.Tests
{
    [Collection("RecodeCore's App")]
    public class FileListImportTests
    {
        // Two clips that the file list's scan finds (ImportMedia's ThreadedPathScanner) become two jobs with their sources
        // and targets, and one runs to an output. The list can't be made under Mono: MainVMBase's constructor calls
        // Dispatcher.BeginInvoke(Delegate, params object[]), which Mono's WindowsBase throws NotImplementedException for;
        // and past a shim for that, the list's import state (IsImporting, ImportProgress, through DispatcherHelper), its
        // FileImportTask and the job's UpdateEncoder call Dispatcher.Invoke(Action), which Mono's WindowsBase lacks (the
        // calling method fails as a whole; no shim in a test can add the method). So the list's lines are not run here:
        // the scan is, and on its result the test runs copies of the list's lines, typed out below: StartImport's loop
        // (each file a job on the stack, importing, its source path set; the job's target is then its file's name),
        // SetJobViewModelProperties' target and profile lines (the target moved into the list's folder, the list's
        // profile set on the job before its source is read) and FileImportTask's lines (the file source; the encoder
        // made from the profile, UpdateEncoder's lines as TrimJobTests.Imported copies them). The hand-overs between
        // those lines are not copied, and no test reaches them: StartImport's hand-over of the scan's jobs to
        // ImportViewModels (which hands them on to ImportViewModel and the FileImportTask), and the import limit's break
        // (the files past the limit left out).
        [Fact]
        public void TwoScannedClipsBecomeJobsWithTheirSourcesAndTargetsAndOneRunsToAnOutput()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var media = Path.Combine(folder, "media");
            var listFolder = Path.Combine(folder, "out");
            Directory.CreateDirectory(media);
            var app = TrimJobTests.StartedApp(folder);
            try
            {
                foreach (var seconds in new[] { 2, 1 })
                {
                    TrimJobTests.Ffmpeg("-f lavfi -i testsrc=duration=" + seconds + ":size=160x120:rate=10 -f lavfi -i sine=duration=" + seconds + " -c:a libvorbis \"" + Path.Combine(media, "clip" + seconds + ".mkv") + "\"");
                }
                PathScanFinishedArgs found = null;
                var scanned = new ManualResetEvent(false);
                var scanner = new ThreadedPathScanner();
                scanner.OnFinish += (sender, e) => { found = e; scanned.Set(); };
                scanner.Scan(MediaSourceType.AVMMediaFile, new[] { media }, null, AddingStrategy.Replace);
                Assert.True(scanned.WaitOne(30000), "the scan does not end");

                var stack = new RecodeJobStack(Path.Combine(folder, "Jobs.xml"));
                var jobs = found.FoundPaths.Select(path =>
                {
                    var job = stack.AddStackItem(RecodeJobType.VideoFileTranscodingJob, found.MediaType, found.DeleteSourceWhenNotNeeded);
                    job.State = RecodeJobState.Importing;
                    job.Job.MediaSourcePath = path;
                    stack.EditStackItem(job, -1);
                    return job;
                }).ToArray();
                // The list's profile, taken from the first job (Initialize), with codecs the licence allows.
                var listProfile = new RecodeBaseProfile(true);
                listProfile.CopyFrom(jobs[0].CurrentBaseProfileInfo, true, true);
                listProfile.ContainerID.ID = ContainerFormats.MKV;
                listProfile.VideoFormatID.ID = VideoEncoding.Mpeg4;
                listProfile.Audio.AudioFormatID.ID = AudioEncoding.MPEG;
                foreach (var job in jobs)
                {
                    job.CurrentTargetPath = Path.Combine(listFolder, Path.GetFileName(job.CurrentTargetPath));
                    job.CurrentBaseProfileInfo = listProfile;
                }
                foreach (var job in jobs)
                {
                    var source = TrimJobTests.FileSource(job.Job.MediaSourcePath);
                    job.Job.UniqueMediaID = job.Job.MediaSourcePath;
                    TrimJobTests.Imported(job, source);
                    job.MediaInfo = new MediaInfoFile(source);
                }

                Assert.Equal(jobs, stack.ActiveJobs.Items.ToArray());
                Assert.Equal(new[] { "clip1", "clip2" }, jobs.Select(job => Path.GetFileNameWithoutExtension(job.Job.MediaSourcePath)).OrderBy(name => name).ToArray());
                foreach (var job in jobs)
                {
                    var name = Path.GetFileNameWithoutExtension(job.Job.MediaSourcePath);
                    Assert.InRange(job.MediaSource.Duration, name == "clip2" ? 1900 : 900, name == "clip2" ? 2100 : 1100);
                    Assert.Equal(Path.Combine(listFolder, name), job.CurrentTargetPath);
                }

                var first = jobs.Single(job => job.Job.MediaSourcePath.EndsWith("clip2.mkv"));
                stack.CurrentMode = JobStackMode.Running;
                stack.Items.Add(TrimJobTests.Container(stack, first));
                var task = stack.CurrentTask;
                Assert.True(SpinWait.SpinUntil(() => task.TaskState != TaskState.Running, 120000), "the job does not end");

                Assert.True(task.TaskState == TaskState.Done, task.ErrorMessage);
                Assert.InRange(FFProbe.Analyse(Path.Combine(listFolder, "clip2.mkv")).Duration.TotalSeconds, 1.8, 2.2);
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }
    }
}
