using System;
using NeGA;

namespace Ellemex.Recode.Helper.GoogleAnalytics
{
    /// <summary>
    /// Sends the program's usage events to the analytics library, once the user has allowed data
    /// collection and the session was started.
    /// </summary>
    public sealed class GAnalyticsHelper
    {
        private static readonly GAnalyticsHelper _instance = new GAnalyticsHelper();
        private readonly TrackerManager _tracker = new TrackerManager();

        private GAnalyticsHelper()
        {
        }

        public static GAnalyticsHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Whether the user allowed usage data to be collected.
        /// </summary>
        public bool CanCollectData { get; set; }

        public TrackerManager Tracker
        {
            get { return _tracker; }
        }

        /// <summary>
        /// One event: the level of the operation in the guide ("Level 1" ...), the action, the action
        /// it belongs to, the screen, and two optional custom values.
        /// </summary>
        public void TrackEvent(string level, string action, string parentAction, string screen, string customData = "", string customParser = "")
        {
            if (!CanCollectData)
                return;
            var item = new TrackEvent { Category = level, Action = action, Label = parentAction, Screen = screen };
            if (string.IsNullOrEmpty(customData))
                _tracker.TrackItem(item);
            else
                _tracker.TrackItemCustom(item, customData, customParser);
        }
    }
}
