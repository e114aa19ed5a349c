using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using BackItUp.Infrastructure.Extensions;
using BackItUp.Infrastructure.Models;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Modules.Home.RegionVIews;
using BIUCore;
using BIUCore.Error;
using BIUCore.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Utilities.Common;
using Xunit;

namespace BackItUp.Infrastructure.Tests
{
    /// <summary>
    /// Home's backup now: the job chosen in the home list reaches its action view, whose backup now runs it.
    /// </summary>
    // The program runs one job at a time: a job started while another runs stops it.
    [Collection("Job manager")]
    public class HomeBackupNowTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "HomeBackupNow_" + Guid.NewGuid().ToString("N"));
        private BackupJob job;

        public void Dispose()
        {
            if (job != null)
            {
                DataManager.UIJobManagerInstance.DeleteBackupJob(job);
                UIJobController.Instance.UpdateUIJobs();
            }
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        [Fact]
        public void BackupNowOnAJobOfTheHomeListBacksItUp()
        {
            // The program's parts as its bootstrapper composes them (the job items find the event aggregator through the locator).
            var container = new CompositionContainer(new AggregateCatalog(new AssemblyCatalog(typeof(EventAggregator).Assembly), new TypeCatalog(typeof(HomeBackupActionViewModel))));
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(container));

            // A copy backup of one file, saved as the wizard saves it, then listed on Home.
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
            UIJobController.Instance.UpdateUIJobs();
            UIJobItem item = UIJobController.Instance.UiJobs.Single(i => i.InnerJobUtility == job);

            // Chosen in the list: HomeViewModel navigates the action region to the backup action view with the job.
            var parameters = new NavigationParameters();
            parameters.Update(StringConstant.PARAM_KEY_HOME_SELECTEDUIJOB, item);
            var region = new Region("HomeActionRegion") { Context = parameters };
            var action = container.GetExportedValue<HomeBackupActionViewModel>();
            action.OnNavigatedTo(new NavigationContext(region.NavigationService, new Uri("HomeBackupActionView", UriKind.Relative)));

            using (var done = new ManualResetEvent(false))
            {
                job.JobStatus.JobEndEventHandler += (s, e) => done.Set();
                action.BackupNowCommand.Execute(null);
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
            }
            Assert.Equal(UIJobState.Success, job.JobStatus.UIState);
            string copy = Directory.GetFiles(job.GetTargetFolderPath(), "a.txt", SearchOption.AllDirectories).Single();
            Assert.Equal("first file", File.ReadAllText(copy));
        }
    }
}
