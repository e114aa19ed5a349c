/*
 * Sends usage analytics through one shared NeGA.TrackerManager, but only when the license grants
 * the analytics limitation and a machine-wide registry value holds a positive DWORD.
 * CanCollectData caches that combined answer the first time it is read. StartGATrack builds a
 * StartupInfo from the caller's values, the license product name and the primary screen size, then
 * queues the tracker start on the WPF dispatcher. The public Track* methods also queue their work
 * on the dispatcher, and all of them end in the two private TrackEvent overloads, which check
 * CanCollectData again before passing the event to the tracker. StopGATrack calls the tracker
 * directly on the calling thread.
 */
using System;
using System.Globalization;
using NorveBex;
using NorveBex.EllemexLicenseWrapper;
using Ellemex.License;

namespace Ellemex.Duplicate.Helper
{
    public static class GAnalyticsHelper
    {
        #region Const
        // Usage Statistics Param

        private const string usageStatisticsPath = @"Software\Ellemex\Ellemex 10\Shared";
        /// <summary>
        /// IsEnableUsageStatistics reads this value name from the key above under
        /// HKEY_LOCAL_MACHINE; the value has to be a DWORD for ReadFromRegistry&lt;Int32&gt; to
        /// accept it.
        /// </summary>
        private const string UsageStatisticskey = "SendUsageStatistics";
        #endregion

        /// <summary>
        /// StartGATrack puts Domain into every StartupInfo it builds.
        /// </summary>
        public static class USBxCOPYTrack
        {
            public const string USBxCOPYTrackingId = "UA-00000000-0";
            public const string Domain = "www.product-site.example";
        }

        /// <summary>
        /// GetCategoryByLevel and the level-specific Track methods choose from these strings; the
        /// private TrackEvent overloads drop any event whose category is null or empty.
        /// </summary>
        public static class EventCategories
        {
            public const string LevelOne = "Level 1";
            public const string LevelTwo = "Level 2";
            public const string LevelThree = "Level 3";
        }

        /// <summary>
        /// Created with the class and never replaced, so StartGATrack, StopGATrack and both
        /// TrackEvent overloads all act on this same tracker.
        /// </summary>
        private static NeGA.TrackerManager trackManager = new NeGA.TrackerManager(); //Host object to manage all the tasks.
        /// <summary>
        /// Null means not yet evaluated; once CanCollectData sets it, the value is kept for the
        /// rest of the process, so later changes to the license or the registry switch have no
        /// effect.
        /// </summary>
        private static bool? canCollectData = null;

        public static bool CanCollectData
        {
            get
            {
                if (canCollectData == null)
                {
                    // EllemexLicenseManager.GetLimitation returns false while no license is
                    // loaded, so reading this before EllemexLicenseManager.Init has set the
                    // license caches false and turns off all tracking for the process.
                    canCollectData = EllemexLicenseManager.Instance.GetLimitation(LicenseLimitationId.LicenseLim_EnableGoogleAnalytics, GetLimitation_Flag.NoAdvertising) && IsEnableUsageStatistics;
                }
                return canCollectData == true;
            }
        }

        public static bool IsEnableUsageStatistics
        {
            get
            {
                int _value;
                // True only when the value exists, is stored as a 32-bit integer and is positive.
                // A DWORD of 1 enables collection, while 0, a missing key or a missing value
                // disables it, and so does a string "1", because it is not boxed as Int32.
                return ReadFromRegistry<Int32>(Microsoft.Win32.Registry.LocalMachine, usageStatisticsPath, UsageStatisticskey, out _value) && _value > 0;
            }
        }
        /// <summary>
        /// Returns true only when the key opens and the stored object is a T; otherwise value stays
        /// default(T). Exceptions, such as denied access, are logged and reported as false instead
        /// of being thrown.
        /// </summary>
        private static bool ReadFromRegistry<T>(Microsoft.Win32.RegistryKey root, string path, string attr, out T value)
        {
            value = default(T);
            try
            {
                using (var key = root.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        var valueObj = key.GetValue(attr);
                        if (valueObj is T)
                        {
                            value = (T)valueObj;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)  
            {
                NorveBex.App.Logger.WriteLine(ex.Message);
                return false;
            }
            return false;

        }

        /// <summary>
        /// Does nothing when collection is disabled or when there is no WPF application or
        /// dispatcher. Otherwise the tracker start runs later on the dispatcher thread, so this
        /// returns before tracking has begun.
        /// </summary>
        public static void StartGATrack(string appName, string appVersion, string clientId, int sessionCount, string trackingId)
        {
            if (!CanCollectData)
                return;
            var primaryScreen = System.Windows.Forms.Screen.PrimaryScreen.Bounds; //The width and height of primary monitor.
            var productName = string.Empty;
            if (EllemexLicenseManager.Instance.ApplicationLicense != null)
            {
                productName = EllemexLicenseManager.Instance.ApplicationLicense.GetProductName();
            }
            int appId = 363;

            // The product name stays empty when no license is loaded. Solution is the primary
            // screen size written as width x height, for example "1920x1080" for a 1920 by 1080
            // monitor.
            var info = new NeGA.StartupInfo
            {
                TrackingId = trackingId,
                ClientId = clientId,
                Domain = USBxCOPYTrack.Domain,
                AppName = appName,
                IntervalInMilliseconds = 1010, 
                AppVersion = appVersion,
                AppID = appId.ToString(),
                OneSessionCount = sessionCount,
                Solution = string.Format(CultureInfo.CurrentCulture, "{0}x{1}", primaryScreen.Width, primaryScreen.Height),
                ProductName = productName
            };

            if (!CanCollectData)
                return;

            if (System.Windows.Application.Current == null || System.Windows.Application.Current.Dispatcher == null)
                return;

            // The StartupInfo is built on the caller's thread, so the screen size and license
            // values are taken at call time; only the tracker start itself is queued.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    trackManager.StartAnalyticsTrack(info);
                }));
        }

        /// <summary>
        /// Unlike StartGATrack, this stops the tracker on the calling thread without going through
        /// the dispatcher.
        /// </summary>
        public static void StopGATrack()
        {
            if (!CanCollectData)
                return;

            trackManager.StopAnalyticsTrack();
        }


        /// <summary>
        /// Splits a chain of actions into consecutive pairs and sends one event per pair, with the
        /// category rising with the pair's position. For {"Home", "Copy", "Done"}, index 1 sends
        /// Level 1 with label "Home" and action "Copy", and index 2 sends Level 2 with label "Copy"
        /// and action "Done". A fourth element and every later one give Level 3 events. A null or
        /// one-element array sends nothing.
        /// </summary>
        public static void TrackEvent(string screen, params string[] actions)
        {
            if (System.Windows.Application.Current == null || System.Windows.Application.Current.Dispatcher == null)
                return;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    if (actions != null && actions.Length > 1)
                    {
                        for (int index = 1; index < actions.Length; index++)
                        {
                            TrackEvent(GetCategoryByLevel(index), actions[index - 1], actions[index], screen);
                        }
                    }
                }));
        }

        /// <summary>
        /// Queues a single Level 1 event; unlike the Level 2 overloads, it does not filter out an
        /// empty action.
        /// </summary>
        public static void TrackLevelOneEvent(string screen, string label, string action)
        {
            if (System.Windows.Application.Current == null || System.Windows.Application.Current.Dispatcher == null)
                return;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TrackEvent(GAnalyticsHelper.EventCategories.LevelOne, label, action, screen);
                }));
        }

        /// <summary>
        /// Same as the overload above, but it goes through the value overload of TrackEvent, which
        /// forwards the integer to the tracker.
        /// </summary>
        public static void TrackLevelOneEvent(string screen, string label, string action, int value)
        {
            if (System.Windows.Application.Current == null || System.Windows.Application.Current.Dispatcher == null)
                return;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TrackEvent(GAnalyticsHelper.EventCategories.LevelOne, label, action, screen, value);
                }));
        }

        /// <summary>
        /// Uses only actions[0] as the label and actions[1] as the action, and ignores any further
        /// elements; fewer than two elements sends nothing.
        /// </summary>
        public static void TrackLevelTwoEvent(string screen, params string[] actions)
        {
            if (System.Windows.Application.Current == null || System.Windows.Application.Current.Dispatcher == null)
                return;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if ((null != actions) && (actions.Length > 1))
                    {
                        TrackEvent(GAnalyticsHelper.EventCategories.LevelTwo, actions[0], actions[1], screen);
                    }
                }));
        }

        /// <summary>
        /// Skipped when action is null or empty; label and screen are passed on without any check.
        /// </summary>
        public static void TrackLevelTwoEvent(string screen, string label, string action, int value)
        {
            if (System.Windows.Application.Current == null || System.Windows.Application.Current.Dispatcher == null)
                return;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if ((null != action) && (action.Length > 0))
                    {
                        TrackEvent(EventCategories.LevelTwo, label, action, screen, value);
                    }
                }));
        }

        public static void TrackLevelTwoEvent(string screen, string label, string action)
        {
            if (System.Windows.Application.Current == null || System.Windows.Application.Current.Dispatcher == null)
                return;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if ((null != action) && (action.Length > 0))
                    {
                        TrackEvent(EventCategories.LevelTwo, label, action, screen);
                    }
                }));
        }

        /// <summary>
        /// Follows the same rules as the params Level 2 overload, but uses the Level 3 category.
        /// </summary>
        public static void TrackLevelThreeEvent(string screen, params string[] actions)
        {
            if (System.Windows.Application.Current == null || System.Windows.Application.Current.Dispatcher == null)
                return;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if ((null != actions) && (actions.Length > 1))
                    {
                        TrackEvent(EventCategories.LevelThree, actions[0], actions[1], screen);
                    }
                }));
        }

        /// <summary>
        /// Maps a pair position to a category: 1 or less gives Level 1, 2 gives Level 2, and 3 or
        /// more gives Level 3.
        /// </summary>
        private static string GetCategoryByLevel(int level)
        {
            if (level >= 3)
            {
                return EventCategories.LevelThree;
            }
            else if (level <= 1)
            {
                return EventCategories.LevelOne;
            }
            else
            {
                return EventCategories.LevelTwo;
            }
        }


        /// <summary>
        /// This is the last gate for events queued by the public methods. Those methods only check
        /// for a dispatcher, so CanCollectData is tested here, on the dispatcher thread, before a
        /// NeGA.TrackEvent is filled in and handed to the shared tracker.
        /// </summary>
        private static void TrackEvent(string category, string label, string action, string screen)
        {
            if (!CanCollectData)
                return;
            if (string.IsNullOrEmpty(category))
                return;

            var trackEvent = new NeGA.TrackEvent
            {
                Screen = screen, 
                Category = category, 
                Label = label, 
                Action = action
            };

            trackManager.TrackItem(trackEvent);
        }

        /// <summary>
        /// The tracker's TrackEvent takes action before label, so those two arguments swap places
        /// compared with this method's parameters.
        /// </summary>
        private static void TrackEvent(string category, string label, string action, string screen, int value)
        {
            if (!CanCollectData)
                return;
            if (string.IsNullOrEmpty(category))
                return;
            trackManager.TrackEvent(category, action, label, screen, value);
        }
    }
}
