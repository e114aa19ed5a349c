/*
 * Wraps a TrackerManager so the rest of the app reports sessions, page views, custom dimensions
 * and two event levels through one static entry point. Every call checks the usage-statistics
 * registry setting. Start and stop check it right away, while tracking calls are queued to the WPF
 * dispatcher and check it again when they run.
 */
using System;
using System.Globalization;
using System.Windows;
using NeGA;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Usage statistics of the duplicate finder, sent through the maker's analytics library only
    /// while the user agreed to usage statistics.
    /// </summary>
    public static class GAnalyticsHelper
    {
        private const int AppId = 415;

        private static readonly TrackerManager trackManager = new TrackerManager();

        public static bool CanCollectData
        {
            // Asks RegistryHelper on each access; no value is cached here.
            get { return RegistryHelper.IsEnableUsageStatistics; }
        }

        public static void StartGATrack(string appName, string appVersion, string clientId, int sessionCount, string trackingId)
        {
            if (!CanCollectData)
            {
                return;
            }

            // The primary screen size is sent as WIDTHxHEIGHT, for example 1920x1080.
            System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            trackManager.StartAnalyticsTrack(new StartupInfo
            {
                TrackingId = trackingId,
                ClientId = clientId,
                Domain = "www.product-site.example",
                AppName = appName,
                AppVersion = appVersion,
                AppID = AppId.ToString(CultureInfo.InvariantCulture),
                OneSessionCount = sessionCount,
                Solution = string.Format(CultureInfo.InvariantCulture, "{0}x{1}", rect.Width, rect.Height),
                ProductName = "DuplicateManager"
            });
        }

        public static void StopGATrack()
        {
            if (!CanCollectData)
            {
                return;
            }
            trackManager.StopAnalyticsTrack();
        }

        public static void TrackPageView(string screen, string pageUrl = null)
        {
            Send(() => trackManager.TrackItem(new TrackPageView { Screen = screen, PageUrl = pageUrl }));
        }

        public static void TrackCustomData(CustomDimension dimension, string value)
        {
            // The enum's numeric value becomes the dimension position.
            Send(() => trackManager.TrackItem(new TrackCustomData { Position = (int)dimension, Value = value }));
        }

        public static void TrackLevelOneEvent(string screen, string label, string action, int value = 0)
        {
            // The two event levels differ only in the first argument given to TrackEvent.
            Send(() => trackManager.TrackEvent("Level 1", action, label, screen, value));
        }

        public static void TrackLevelTwoEvent(string screen, string label, string action, int value = 0)
        {
            Send(() => trackManager.TrackEvent("Level 2", action, label, screen, value));
        }

        private static void Send(Action track)
        {
            // With no Application or dispatcher, the event is dropped.
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }
            // BeginInvoke returns at once, so callers on any thread do not wait on the tracker.
            // The setting is checked again when the queued call runs, so an opt-out in between
            // also stops it.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (CanCollectData)
                {
                    track();
                }
            }));
        }
    }
}
