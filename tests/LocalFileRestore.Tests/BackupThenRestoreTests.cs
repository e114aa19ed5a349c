/*
 * Runs real backup jobs through DataManager.UIJobManagerInstance into a temporary folder, then
 * restores the written sets, once through RunnerFactory's runner and once through
 * RestoreSourcesViewModel. RunBackup creates and registers a job, force-starts it, waits for the
 * completion callback and returns the error from the job's end event. The job is kept in a field
 * so that Dispose can unregister it before deleting the temporary root.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using BackItUp.Modules.Restore;
using BIUCore;
using BIUCore.Core;
using BIUCore.Error;
using BIUCore.Models;
using LocalFileRestore;
using LocalFileRestore.Runner;
using Xunit;

namespace LocalFileRestore.Tests
{
    /// <summary>
    /// A backup job run as the backup module starts it (saved, then force-started through the job
    /// manager) writes a backup set that the restore runner restores.
    /// </summary>
    // The program runs one job at a time: a job started while another runs stops it.
    [Collection("Job manager")]
    public class BackupThenRestoreTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own root under the temp
        /// path.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "BackupThenRestore_" + Guid.NewGuid().ToString("N"));
        private BackupJob job;

        public void Dispose()
        {
            // Removes the job from the shared job manager; the field is null when a test failed
            // before RunBackup created it.
            if (job != null)
                DataManager.UIJobManagerInstance.DeleteBackupJob(job);
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        private ErrorCode RunBackup(params string[] sources)
        {
            // The GUID in the job name keeps each job distinct from others the same job manager
            // may still hold.
            job = (BackupJob)Job.CreateNewJob(JobType.Backup);
            job.JobName = "Docs " + Guid.NewGuid().ToString("N");
            job.JobTarget = JobTarget.LocalStorage;
            // The set is written to TargetPath joined with JobName, the folder the tests below
            // check and restore from.
            job.TargetPath = Path.Combine(root, "target");
            job.SourceList = sources.Select(s => new BackupSource { SourcePath = s }).ToList();
            // A code other than OK stops the test before the job is started.
            Assert.Equal(ErrorCode.OK, DataManager.UIJobManagerInstance.AddBackupJob(job));

            // E_FAIL stays if the end event never fires, so a missing event cannot pass as
            // success.
            ErrorCode result = ErrorCode.E_FAIL;
            using (var done = new ManualResetEvent(false))
            {
                // The handler is attached before ForceStart so that an end event raised during the
                // start is not missed.
                job.JobStatus.JobEndEventHandler += (s, e) => result = e.Error;
                DataManager.UIJobManagerInstance.ForceStart(job, () => done.Set());
                // The wait is capped at 30 seconds for the callback passed to ForceStart.
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
            }
            return result;
        }

        [Fact]
        public void FolderBackedUpByAJobIsRestoredAsItWas()
        {
            string source = Path.Combine(root, "pc", "docs");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "first file");
            File.WriteAllBytes(Path.Combine(source, "sub", "b.bin"), new byte[] { 0, 1, 2, 255 });

            Assert.Equal(ErrorCode.E_SUCCESS, RunBackup(source));
            Assert.Equal(UIJobState.Success, job.JobStatus.UIState);
            // The two files, a.txt and sub/b.bin, give a SucceededCount of 2.
            Assert.Equal(2, job.JobStatus.SucceededCount);
            Assert.NotEqual(default(DateTime), job.LastRunTime);

            // The restore reads the set from TargetPath/JobName and writes to a separate restored
            // folder, without decompression.
            var data = new RestoreData
            {
                JobName = job.JobName,
                Version = DataVersion.Rework,
                BackupTarget = Path.Combine(job.TargetPath, job.JobName),
                RootFolderList = new[] { source },
                TargetPath = Path.Combine(root, "restored"),
                CompressLevel = CompressLevel.None
            };
            // RunnerFactory picks the runner type from data.Version.
            BaseRestore runner = RunnerFactory.GetRunner(data);
            JobStatusChangedEventArgs end = null;
            using (var done = new ManualResetEvent(false))
            {
                // The handler is attached before Start so the end event cannot come first.
                runner.RestoreEndEventHandler += (s, e) => { end = e.JobEvt; done.Set(); };
                runner.Start();
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
            }

            Assert.Equal(ErrorCode.E_SUCCESS, end.Error);
            // The restored copy sits under TargetPath at the source path with colons removed and
            // leading separators trimmed; for example, C:\T\pc\docs becomes restored\C\T\pc\docs.
            string restored = Path.Combine(data.TargetPath, source.Replace(":", string.Empty).TrimStart('\\', '/'));
            Assert.Equal("first file", File.ReadAllText(Path.Combine(restored, "a.txt")));
            Assert.Equal(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(Path.Combine(restored, "sub", "b.bin")));
            // Exactly the two backed-up files exist under the restored folder and nothing else.
            Assert.Equal(2, Directory.GetFiles(restored, "*", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void BackupOfAMissingSourceFailsAndWritesNoSet()
        {
            // This source folder is never created.
            ErrorCode result = RunBackup(Path.Combine(root, "gone"));

            Assert.Equal(ErrorCode.SourceFolderNotFound, result);
            Assert.Equal(UIJobState.Failed, job.JobStatus.UIState);
            // The missing folder is the only entry in the job's failed list.
            Assert.Equal(Path.Combine(root, "gone"), job.Error.FailedFileList.Single().FilePath);
            // A failed job leaves no set folder under its target.
            Assert.False(Directory.Exists(Path.Combine(job.TargetPath, job.JobName)));
        }
    
        [Fact]
        public void BackupSetIsRestoredThroughTheRestoreStepToAnotherFolder()
        {
            string source = Path.Combine(root, "pc", "docs");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "a.txt"), "first file");
            Assert.Equal(ErrorCode.E_SUCCESS, RunBackup(source));

            // The set's index, read as 042's Job-format parser reads it (the parser opens files
            // through AlphaFS, whose Win32 calls do not run under Mono).
            string index = Path.Combine(job.TargetPath, job.JobName, job.JobName + ".nbi");
            // The first line is skipped, and the second must open a Job element.
            Assert.StartsWith("<Job ", File.ReadLines(index).ElementAt(1));
            // JobLoader reads the job back from the index, and the restore data below is taken
            // from it instead of from the live job.
            var indexed = (BackupJob)new JobLoader().Load(index);
            // RootFolderList holds one entry per distinct drive root of the sources, and the
            // compression level is the one stored in the set.
            var data = new RestoreData
            {
                FilePath = index,
                JobName = indexed.JobName,
                BackupTarget = indexed.TargetPath,
                BackupArchivePath = Path.GetDirectoryName(index),
                RootFolderList = indexed.SourceList.Select(s => Path.GetPathRoot(s.SourcePath)).Distinct().ToList(),
                CompressLevel = indexed.Option.CompressLevel,
                Version = DataVersion.Rework
            };

            var step = new RestoreSourcesViewModel();
            // Show receives the restore data and an ErrorCode; even with E_CatalogLoad_BadFormat
            // passed, the source root is still expected to be listed.
            step.Show(data, ErrorCode.E_CatalogLoad_BadFormat);
            // Exactly one item is checked, and it is the source's drive root.
            Assert.Equal(Path.GetPathRoot(source), step.Items.Single(i => i.IsChecked).FilePath);
            // With IsOriginalPlace false, the restore goes to TargetFolder instead of the original
            // paths.
            step.IsOriginalPlace = false;
            step.TargetFolder = Path.Combine(root, "restored");
            using (var done = new ManualResetEvent(false))
            {
                // Only a non-null Result releases the wait, since other PropertyChanged
                // notifications may arrive first.
                step.PropertyChanged += (s, e) => { if (e.PropertyName == "Result" && step.Result != null) done.Set(); };
                step.StartCommand.Execute(null);
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
            }

            Assert.Equal(ErrorCode.E_SUCCESS, step.Result.ErrorCode);
            // Progress reaches 1 once the restore ends.
            Assert.Equal(1f, step.Runner.Progress);
            // The same path mapping as the first test, this time under TargetFolder.
            Assert.Equal("first file", File.ReadAllText(Path.Combine(step.TargetFolder, source.Replace(":", string.Empty).TrimStart('\\', '/'), "a.txt")));
        }
    }
}
