namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Analytics of the exact detection: how many items the user changed, and how long preparing
    /// and finding the exact images and folders took (ms).
    /// </summary>
    public static class GAForExactDetection
    {
        private const string Screen = "Exact Detection";

        public static void TrackItemChangedCount(int count)
        {
            GAnalyticsHelper.TrackLevelTwoEvent(Screen, "Item Changed Count", "Changed", count);
        }

        public static void TrackPreparingTime(long milliseconds)
        {
            GAnalyticsHelper.TrackLevelTwoEvent(Screen, "Preparing Time", "Timing", (int)milliseconds);
        }

        public static void TrackFindExactImageTime(long milliseconds)
        {
            GAnalyticsHelper.TrackLevelTwoEvent(Screen, "Find Exact Image Time", "Timing", (int)milliseconds);
        }

        public static void TrackFindExactFolderTime(long milliseconds)
        {
            GAnalyticsHelper.TrackLevelTwoEvent(Screen, "Find Exact Folder Time", "Timing", (int)milliseconds);
        }
    }
}
