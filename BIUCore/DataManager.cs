using System;
using System.IO;
using BIUCore.Cloud;

namespace BIUCore
{
    /// <summary>
    /// The program's shared data: the job manager over the jobs folder under the user's
    /// application data, and the user's cloud account.
    /// </summary>
    public static class DataManager
    {
        private static readonly Lazy<UIJobManager> uiJobManager = new Lazy<UIJobManager>(() =>
            new UIJobManager(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "BackItUp", "Jobs")));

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
