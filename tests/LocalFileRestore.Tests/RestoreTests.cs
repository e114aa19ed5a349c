/*
 * Restores hand-made backup sets with the runner RunnerFactory picks, and checks how each restore
 * ends. MakeBackupSet writes every source file into a data folder at the place Stored maps it to,
 * and returns RestoreData for that set. RunToEnd starts a runner and waits for its end event.
 * Tests change the RestoreData or the file system in between to cover restore to the original
 * place, a missing set, a partly failed restore and the choice of runner.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using BIUCore.Error;
using BIUCore.Models;
using LocalFileRestore;
using LocalFileRestore.Runner;
using Xunit;

namespace LocalFileRestore.Tests
{
    // The program runs one job at a time: a job started while another runs stops it.
    [Collection("Job manager")]
    public class RestoreTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "LocalFileRestoreTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        // Where the backup engine keeps an original path in a backup set's data folder.
        private static string Stored(string folder, string originalPath)
        {
            // The colon is dropped and leading separators are trimmed so the original path nests
            // under folder; Path.Combine would otherwise return a rooted second argument
            // unchanged. For example, C:\x\a.txt becomes folder\C\x\a.txt.
            return Path.Combine(folder, originalPath.Replace(":", string.Empty).TrimStart('\\', '/'));
        }

        // A backup set of the current engine, read as the Job-format index parser reads it (the
        // parsers themselves open files through AlphaFS, whose Win32 calls do not run under Mono):
        // the index beside its data folder, one root folder per source drive.
        private RestoreData MakeBackupSet(params string[] sources)
        {
            string data = Path.Combine(root, "target");
            foreach (string source in sources)
            {
                string stored = Stored(data, source);
                // The parent folders of the stored copy are created first.
                Directory.CreateDirectory(Path.GetDirectoryName(stored));
                // The content names the file, which the assertions use to tell a restored copy
                // from any other file.
                File.WriteAllText(stored, "content of " + Path.GetFileName(source));
            }
            // Only the first source's path root goes into RootFolderList, since all sources here
            // share the temp folder's root; TargetPath stays unset.
            return new RestoreData
            {
                JobName = "Documents",
                Version = DataVersion.Rework,
                BackupTarget = data,
                BackupArchivePath = Path.Combine(root, "set"),
                RootFolderList = new[] { Path.GetPathRoot(sources[0]) },
                CompressLevel = CompressLevel.None
            };
        }

        private static JobStatusChangedEventArgs RunToEnd(BaseRestore runner)
        {
            JobStatusChangedEventArgs end = null;
            using (var done = new ManualResetEvent(false))
            {
                runner.RestoreEndEventHandler += (s, e) => { end = e.JobEvt; done.Set(); };
                // Start returns true when the run began; the end handler is attached beforehand so
                // the event cannot be missed.
                Assert.True(runner.Start());
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
            }
            return end;
        }

        [Fact]
        public void RestoreWithoutTargetGoesBackToTheOriginalPlaceAndOverwrites()
        {
            string source = Path.Combine(root, "pc", "a.txt");
            RestoreData data = MakeBackupSet(source);
            data.RootFolderList = new[] { Path.GetDirectoryName(source) };
            Directory.CreateDirectory(Path.GetDirectoryName(source));
            // The file on disk now differs from the backed-up copy, so matching content afterwards
            // proves it was overwritten.
            File.WriteAllText(source, "changed since the backup");

            JobStatusChangedEventArgs end = RunToEnd(RunnerFactory.GetRunner(data));

            Assert.Equal(ErrorCode.E_SUCCESS, end.Error);
            Assert.Equal("content of a.txt", File.ReadAllText(source));
        }

        [Fact]
        public void RestoreOfAMissingBackupSetEndsWithError()
        {
            RestoreData data = MakeBackupSet(Path.Combine(root, "pc", "a.txt"));
            // Deleting the data folder leaves the RestoreData pointing at a set that no longer
            // exists.
            Directory.Delete(Path.Combine(root, "target"), true);
            data.TargetPath = Path.Combine(root, "restored");

            JobStatusChangedEventArgs end = RunToEnd(RunnerFactory.GetRunner(data));

            Assert.NotEqual(ErrorCode.E_SUCCESS, end.Error);
            // The failed run must not leave a target folder behind.
            Assert.False(Directory.Exists(data.TargetPath));
        }

        [Fact]
        public void FileThatCannotBeWrittenIsListedAndTheRestoreIsPartial()
        {
            string good = Path.Combine(root, "pc", "a.txt");
            string bad = Path.Combine(root, "pc2", "b.txt");
            RestoreData data = MakeBackupSet(good, bad);
            data.TargetPath = Path.Combine(root, "restored");
            // A file stands where the folder of b.txt must be made.
            Directory.CreateDirectory(Path.GetDirectoryName(Stored(data.TargetPath, Path.GetDirectoryName(bad))));
            // The folder b.txt needs is blocked by a file, so only b.txt's write fails.
            File.WriteAllText(Stored(data.TargetPath, Path.GetDirectoryName(bad)), "in the way");

            JobStatusChangedEventArgs end = RunToEnd(RunnerFactory.GetRunner(data));

            // One failed file out of two gives PartialSuccess, not a failure.
            Assert.Equal(ErrorCode.PartialSuccess, end.Error);
            // The failed list records the target path that could not be written, not the source
            // path.
            Assert.Equal(Stored(data.TargetPath, bad), end.Job.Error.FailedFileList.Single().FilePath);
            // The other file is restored regardless of the failure.
            Assert.True(File.Exists(Stored(data.TargetPath, good)));
        }

        [Fact]
        public void RunnerIsPickedByDataVersion()
        {
            Assert.IsType<NbiDataRestore>(RunnerFactory.GetRunner(new RestoreData { Version = DataVersion.BackupCatalog }));
            Assert.IsType<OldDataRestore>(RunnerFactory.GetRunner(new RestoreData { Version = DataVersion.OldStructFormat }));
            Assert.IsType<DriveRestore>(RunnerFactory.GetRunner(new RestoreData { Version = DataVersion.DriveBackup }));
            // Current and a null RestoreData both give no runner, so callers must check the result
            // for null.
            Assert.Null(RunnerFactory.GetRunner(new RestoreData { Version = DataVersion.Current }));
            Assert.Null(RunnerFactory.GetRunner(null));
        }
    }
}
