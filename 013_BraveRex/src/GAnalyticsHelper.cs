/*
 * Sends usage statistics through the NeGA TrackerManager, checking CanCollectData on every call.
 * StartGATrack opens a session with client, tracking and screen details, and StopGATrack ends it.
 * Events are queued onto the WPF dispatcher and checked against CanCollectData again when they
 * run.
 */
using System;
using System.Globalization;
using System.Windows;
using BraveRex.Helper;
using NeGA;

namespace BraveRex
{
    /// <summary>
    /// Usage statistics of the tagger, sent through the maker's analytics library only while the
    /// licence allows web links and the user agreed to usage statistics.
    /// </summary>
    public static class GAnalyticsHelper
    {
        private const int AppId = 343;

        /// <summary>
        /// One shared tracker for the whole process; the start, the stop and all events go through
        /// it.
        /// </summary>
        private static readonly TrackerManager trackManager = new TrackerManager();

        public static bool CanCollectData
        {
            get { return BraveRexHelper.CanOpenWebLink && RegistryHelper.IsEnableUsageStatistics; }
        }

        public static void StartGATrack(string appName, string appVersion, string clientId, int sessionCount, string trackingId)
        {
            if (!CanCollectData)
            {
                return;
            }

            // Primary screen size in pixels, sent in the Solution field in the form "1920x1080".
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
                ProductName = "BraveRex"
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

        public static void TrackLevelOneEvent(string screen, string label, string action)
        {
            // Level One events are sent even when the action is empty.
            Track("Level 1", screen, label, action);
        }

        /// <summary>An empty action is not sent.</summary>
        public static void TrackLevelTwoEvent(string screen, string label, string action)
        {
            if (!string.IsNullOrEmpty(action))
            {
                Track("Level 2", screen, label, action);
            }
        }

        private static void Track(string category, string screen, string label, string action)
        {
            // Without a running application or dispatcher, the event is dropped.
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }
            // BeginInvoke queues the send and returns at once, so callers on any thread never wait
            // for the tracker.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Checked again when the queued send runs, so a setting turned off after queueing
                // still blocks the event.
                if (CanCollectData)
                {
                    // The tracker takes the action before the label and screen, unlike this
                    // method's parameter order.
                    trackManager.TrackEvent(category, action, label, screen, 0);
                }
            }));
        }
    }
}
