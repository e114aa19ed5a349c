/*
 * Sends usage events through a TrackerManager shared by the whole process. Whether anything is
 * sent is decided on the first read of CanCollectData, from a license check and a registry
 * setting, and cached. StartGATrack hands the manager a StartupInfo and StopGATrack stops it. The
 * public Track methods return early when there is no Application or Dispatcher; otherwise they
 * queue work on the dispatcher that turns action lists into "Level 1" to "Level 3" categories.
 * That work calls the private TrackEvent or TrackEventInner, which drop the event while collection
 * is off.
 */
using NeGA;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Threading;

namespace CalmeVan
{
    public static class GAnalyticsHelper
    {
        static bool? canCollectData;
        public static bool CanCollectData
        {
            get
            {
                if (!canCollectData.HasValue)
                {
                    // Evaluated once per process, so a later change to the registry setting is not
                    // seen. The && skips the registry read when the license check fails.
                    canCollectData = TorsaLia.EllemexLicenseWrap.License_Check(364, 547) && RegistryHelper.IsEnableUsageStatistics;
                }
                return canCollectData.Value;
            }
        }

        //创建跟踪器
        static TrackerManager trackManager = new TrackerManager();
        /// <summary>
        /// 开始GA跟踪
        /// </summary>
        public static void StartGATrack(string appName, string appVersion, string clientId, int sessionCount, string trackingId)
        {
            // Nothing is started while collection is off, matching the same guard in StopGATrack
            // and the private senders.
            if (!CanCollectData)
                return;

            // The primary screen size is reported as width "x" height, for example "1920x1080".
            var screenBounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            string prodectName = "CalmeVan";
            int appId = 364;

            StartupInfo startupInfo = new StartupInfo
            {
                TrackingId = trackingId,
                ClientId = clientId,
                Domain = "www.vendor.example",
                AppName = appName,
                IntervalInMilliseconds = 1010,          // 1010毫秒扫描发送一次
                AppVersion = appVersion,
                AppID = appId.ToString(),
                OneSessionCount = sessionCount,
                Solution = string.Format(CultureInfo.CurrentCulture, "{0}x{1}", screenBounds.Width, screenBounds.Height),
                ProductName = prodectName,
                ProductNameCdIndex = 1,
            };
            trackManager.StartAnalyticsTrack(startupInfo);
        }

        /// <summary>
        /// 终止GA跟踪，必须调用该函数，否则最后缓存的数据丢失
        /// </summary>
        public static void StopGATrack()
        {
            if (!CanCollectData)
                return;

            trackManager.StopAnalyticsTrack();
        }


        /// <summary>
        /// tid=UA-xxxxxx-Y&  //跟踪ID URI相关属性的字段
        /// cid=555&          //匿名客户端ID 唯一标识客户端
        /// t=event&          //事件类型
        /// ec=video&         //Event Category.  screenName\level1,level2,level3的值
        /// ea=play&          //Event Action. Label\level的值
        /// el=holiday&       //Event label
        /// ev=300            //Event value
        /// </summary>
        static public void TrackEvent(string screen, int value, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
                return;

            // Queuing on the dispatcher keeps the caller from waiting on tracking. Calls queued at
            // the same priority run in the order they were made.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Actions are paired neighbour by neighbour, each pair taking the category for its
                // index. For [a, b, c], the calls are (Level 1, label a, action b) and (Level 2,
                // label b, action c); a fourth action would add Level 3 for c and d. Fewer than
                // two actions send nothing.
                if (null != actions && actions.Length > 1)
                {
                    for (int i = 1; i < actions.Length; ++i )
                    {
                        var c = GetCategoryByLevel(i);
                        TrackEventInner(c, value, actions[i-1], actions[i], screen);
                    }
                }
            }));
        }

        static public void TrackLevelOneEvent(string screen, string label, string action)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
                return;

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Unlike the Level 2 and Level 3 variants, an empty or null action is still passed
                // on here.
                TrackEvent(/* level = */"Level 1", label, action, screen);
            }));
        }
        static public void TrackLevelTwoEvent(string screen, string label, string action)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
                return;

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // A null or empty action sends nothing.
                if(null==action || action.Length ==0)
                return;
                TrackEvent(/* level = */"Level 2", label, action, screen);
            }));
        }
        static public void TrackLevelThreeEvent(string screen, string label, string action)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
                return;

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (null == action || action.Length == 0)
                    return;
                TrackEvent(/* level = */"Level 3", label, action, screen);
            }));
        }

        static public void TrackLevelTwoEvent(string screen, int value, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
                return;

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Only the first two actions are used, as label and action. Fewer than two send
                // nothing, and any extras are ignored.
                if (null != actions && actions.Length > 1)
                    TrackEventInner(/* level = */"Level 2", value, actions[0], actions[1], screen);
            }));
        }

        static public void TrackLevelThreeEvent(string screen, int value, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
                return;

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (null != actions && actions.Length > 1)
                    TrackEventInner(/* level = */ "Level 3", value, actions[0], actions[1], screen);
            }));
        }

        /// <summary>
        /// Uses the same neighbour pairing as the overload that takes a value, but sends through
        /// the private TrackEvent without a value.
        /// </summary>
        static public void TrackEvent(string screen, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
                return;

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (null != actions && actions.Length > 1)
                {
                    for (int i = 1; i < actions.Length; ++i)
                    {
                        var c = GetCategoryByLevel(i);
                        TrackEvent(c, actions[i-1], actions[i],screen);
                    }
                }
            }));
        }

        static public void TrackLevelTwoEvent(string screen, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
                return;

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Only actions[0] and actions[1] are sent, under "Level 2". Fewer than two actions
                // send nothing.
                if (null != actions && actions.Length > 1)
                    TrackEvent(/* level = */"Level 2", actions[0], actions[1], screen);
            }));
        }

        static public void TrackLevelThreeEvent(string screen, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
                return;

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (null != actions && actions.Length > 1)
                    TrackEvent(/* level = */"Level 3", actions[0], actions[1], screen);
            }));
        }

        /// <summary>
        /// Maps a pair index to a category. For example, 0 or 1 gives "Level 1", 2 gives "Level 2",
        /// and 3 or more gives "Level 3".
        /// </summary>
        static string GetCategoryByLevel(int level)
        {
            if (level >= 3)
                return "Level 3";
            if (level <= 1)
                return "Level 1";
            return "Level 2";
        }

        /// <summary>
        /// The manager receives the action before the label, the reverse of this method's parameter
        /// order.
        /// </summary>
        static void TrackEventInner(string category, int value, string label, string action, string screen)
        {
            if (!CanCollectData)
                return;

            if (string.IsNullOrEmpty(category))
                return;
            trackManager.TrackEvent(category, action, label, screen, value);
        }

        /// <summary>
        /// Builds a TrackEvent item with no value and queues it with the manager's TrackItem.
        /// </summary>
        static void TrackEvent(string category, string label, string action,string screen)
        {
            if (!CanCollectData)
                return;

            if (string.IsNullOrEmpty(category))
                return;
            TrackEvent trackEvent = new TrackEvent
            {
                Screen = screen,
                Category = category,
                Label = label,
                Action = action
            };
            trackManager.TrackItem(trackEvent);
        }

        /// <summary>
        /// Runs directly on the calling thread, without the Application or Dispatcher check the
        /// other public methods make. The screen, category and label are fixed, and only the action
        /// and the custom pair come from the caller.
        /// </summary>
        static public void TrackCustomData(string action, string customData, string customValue)
        {
            if (!CanCollectData)
                return;

            TrackEvent trackEvent = new TrackEvent()
            {
                Screen = "Main screen",
                Category = "Level 1",
                Label = "General",
                Action = action
            };
            trackManager.TrackItemCustom(trackEvent, customData, customValue);
        }
    }
}
