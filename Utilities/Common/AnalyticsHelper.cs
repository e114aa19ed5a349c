// Stands in for the maker's usage analytics service: nothing is sent; each event is written to the
// program's debug log.
using BackItUp.NLogger;

namespace Utilities.Common
{
    /// <summary>
    /// Tracks the program's usage events.
    /// </summary>
    public static class AnalyticsHelper
    {
        /// <summary>The program's screens, as page views name them.</summary>
        public enum Screens
        {
            Home,
            BackupTaskSelection,
            DiscInfo,
            EraseDisc,
            FileBackupList,
            FileBackupOptions,
            FileBackupSchedule,
            FileBackupSourceCustomizeSelection,
            FileBackupSourceSelection,
            MobileBackup,
            MobileBackupInstallation,
            OnlineStorageSignIn,
            SignIn,
            SyncFolderSelection,
            SyncList,
            SyncSchedule,
            WebUpgrade
        }

        public static void TrackEvent(string category, string action)
        {
            LogHelper.DefaultLogger.DebugFormat("Analytics event {0}/{1}", category, action);
        }

        /// <summary>The actions of the events, by what they report.</summary>
        public static class Events
        {
            /// <summary>A copy job to the named online storage was chosen.</summary>
            public static string GetSelectOnlineStorageCopyJob(string onlineStorageName)
            {
                return "Select " + onlineStorageName + " Copy Job";
            }
        }

        public static void TrackEvent(string category, string action, string label)
        {
            LogHelper.DefaultLogger.DebugFormat("Analytics event {0}/{1}/{2}", category, action, label);
        }

        public static void TrackEvent(string category, string action, string label, int value)
        {
            LogHelper.DefaultLogger.DebugFormat("Analytics event {0}/{1}/{2}: {3}", category, action, label, value);
        }

        public static void TrackPageView(Screens screen)
        {
            LogHelper.DefaultLogger.DebugFormat("Analytics page view {0}", screen);
        }

        public static void TrackErrorEvent(string category, string action, int errorCode)
        {
            LogHelper.DefaultLogger.DebugFormat("Analytics error event {0}/{1}: {2}", category, action, errorCode);
        }
    }
}
