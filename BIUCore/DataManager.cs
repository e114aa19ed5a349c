using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BIUCore.Cloud;
using Utilities.Service;

namespace BIUCore
{
    /// <summary>
    /// The program's shared data: the job manager over the jobs folder under the user's
    /// application data (which starts the scheduled jobs), and the user's cloud account.
    /// </summary>
    public static class DataManager
    {
        private static readonly Lazy<UIJobManager> uiJobManager = new Lazy<UIJobManager>(() =>
        {
            var manager = new UIJobManager(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "BackItUp", "Jobs"));
            // The schedule: every minute the jobs whose run has come are started.
            SchedulerService.Instance.ScheduleTask(60000, 60000, new KeyValuePair<Guid, Action<CancellationToken>>(Guid.NewGuid(), token => manager.StartDueJobs(DateTime.Now)), CancellationToken.None);
            return manager;
        });

        private static readonly IMyCloud myCloud = new MyCloud();

        private static readonly RestorePointManager restorePointManager = new RestorePointManager();

        /// <summary>The restore points and backup data of the jobs.</summary>
        public static RestorePointManager RestorePointManager
        {
            get { return restorePointManager; }
        }

        /// <summary>The user's account at the maker's cloud.</summary>
        public static IMyCloud MyCloudInstance
        {
            get { return myCloud; }
        }

        /// <summary>Throws unless the user's account is at the maker's cloud, whose user and subscription types the caller reads.</summary>
        public static void ThrowIfNotEllemexCloudStorage()
        {
            if (!(myCloud is MyCloud))
                throw new InvalidOperationException("The account is not at the maker's cloud storage.");
        }

        public static UIJobManager UIJobManagerInstance
        {
            get { return uiJobManager.Value; }
        }
    }
}
