using System;
using System.IO;

namespace BIUCore.DataManager
{
    /// <summary>
    /// The program's shared data: the job manager over the jobs folder under the user's
    /// application data.
    /// </summary>
    public static class DataManager
    {
        private static readonly Lazy<UIJobManager> uiJobManager = new Lazy<UIJobManager>(() =>
            new UIJobManager(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "BackItUp", "Jobs")));

        public static UIJobManager UIJobManagerInstance
        {
            get { return uiJobManager.Value; }
        }
    }
}
