using System;
using System.IO;
using System.Linq;
using System.Threading;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Modules.Restore;
using BIUCore;
using BIUCore.Core;
using BIUCore.Error;
using BIUCore.Models;
using LocalFileRestore;
using Microsoft.Practices.Prism.Regions;
using Utilities.Common;
using Xunit;

namespace BackItUp.Infrastructure.Tests
{
    /// <summary>
    /// A copy job keeps its backup set under its ID: renamed after its run, its restore still finds the set.
    /// </summary>
    // The program runs one job at a time: a job started while another runs stops it.
    [Collection("Job manager")]
    public class RenamedCopyJobRestoreTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "RenamedCopyJob_" + Guid.NewGuid().ToString("N"));
        private BackupJob job;

        public void Dispose()
        {
            if (job != null)
                DataManager.UIJobManagerInstance.DeleteBackupJob(job);
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        [Fact]
        public void RenamedCopyJobIsRestoredFromItsSet()
        {
            // A copy backup of one file, saved as the wizard saves it and run.
            string source = Path.Combine(root, "docs");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "a.txt"), "first file");
            job = (BackupJob)Job.CreateNewJob(JobType.Backup);
            job.JobName = "Docs " + Guid.NewGuid().ToString("N");
            job.JobTarget = JobTarget.LocalStorage;
            job.ExtendJobTarget.IsCopyBackup = true;
            job.TargetPath = Path.Combine(root, "target");
            job.SourceList.Add(new BackupSource { SourcePath = source });
            Assert.Equal(ErrorCode.OK, DataManager.UIJobManagerInstance.AddBackupJob(job));
            using (var done = new ManualResetEvent(false))
            {
                DataManager.UIJobManagerInstance.ForceStart(job, () => done.Set());
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
            }
            Assert.Equal(UIJobState.Success, job.JobStatus.UIState);

            // Renamed and saved, as the wizard saves an edited job.
            job.JobName = "Renamed " + Guid.NewGuid().ToString("N");
            Assert.True(DataManager.UIJobManagerInstance.UpdateJob(job));

            // The restore step, navigated to with the job as 012's ViewController does.
            var parameters = new NavigationParameters();
            parameters.Add(StringConstant.PARAM_KEY_RESTORE_JOBUTILITY, job);
            var region = new Region("MainRegion") { Context = parameters };
            var step = new RestoreSourcesViewModel();
            step.OnNavigatedTo(new NavigationContext(region.NavigationService, new Uri("RestoreSourcesViewEX", UriKind.Relative)));

            // The set's index it names, read as 042's Job-format parser reads it (the parser opens files
            // through AlphaFS, whose Win32 calls do not run under Mono).
            var indexed = (BackupJob)new JobLoader().Load(step.BackupSetFile);
            var data = new RestoreData
            {
                FilePath = step.BackupSetFile,
                JobName = indexed.JobName,
                BackupTarget = indexed.TargetPath,
                BackupArchivePath = Path.GetDirectoryName(step.BackupSetFile),
                RootFolderList = indexed.SourceList.Select(s => Path.GetPathRoot(s.SourcePath)).Distinct().ToList(),
                CompressLevel = indexed.Option.CompressLevel,
                Version = DataVersion.Rework
            };
            step.Show(data, ErrorCode.E_CatalogLoad_BadFormat);
            step.IsOriginalPlace = false;
            step.TargetFolder = Path.Combine(root, "restored");
            using (var done = new ManualResetEvent(false))
            {
                step.PropertyChanged += (s, e) => { if (e.PropertyName == "Result" && step.Result != null) done.Set(); };
                step.StartCommand.Execute(null);
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
            }

            Assert.Equal(ErrorCode.E_SUCCESS, step.Result.ErrorCode);
            Assert.Equal("first file", File.ReadAllText(Path.Combine(step.TargetFolder, source.Replace(":", string.Empty).TrimStart('\\', '/'), "a.txt")));
        }
    }
}
