/*
 * Sends usage events to an analytics tracker through one shared TrackerManager, and only while
 * CanCollectData holds. StartGATrack and StopGATrack open and close the tracking session. The
 * Track* methods post their work to the WPF dispatcher and end in TrackEventInner or the private
 * four-string TrackEvent, which check consent again before handing an event to the tracker. Events
 * carry a category of "Level 1" to "Level 3", a label, an action and a screen name. A list of
 * actions is turned into one event per consecutive pair.
 */
using NeGA;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace DorleRex.Helper
{
    public static class GAnalyticsHelper
    {
        /// <summary>
        /// 不依赖网络是否连接，在配置文件明确同意获取用户统计数据时返回true
        /// </summary>
        public static bool CanCollectData
        {
            get
            {
                // Read on every call rather than cached, so a change to either setting applies to
                // the next event.
                return LicenseHelper.CanOpenWebLink && RegistryHelper.IsEnableUsageStatistics;
            }
        }

        #region 程序启动时开始记录数据

        private static bool? canCollectData = null;
        /// <summary>
        /// Single tracker shared by every method here, from StartGATrack to StopGATrack.
        /// </summary>
        private static TrackerManager trackManager = new TrackerManager();

        /// <summary>
        /// Does nothing unless collection is allowed at call time. Fills a StartupInfo with the
        /// caller's identifiers and fixed product values, then starts the tracker.
        /// </summary>
        public static void StartGATrack(string appName, string appVersion, string clientId, int sessionCount, string trackingId)
        {
            if (!CanCollectData)
            {
                return;
            }

            // Resolution is taken from the primary screen's pixel bounds, e.g. "1920x1080", not
            // from the application's own window.
            System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            //for: [559327] - [公有云主干][Release][NSR] 统计的数据中Solution参数是程序中记录的，实际应该是显示器分辨率
            
            string productName = "DorleRex";

            int appId = 330;

            var startupInfo = new StartupInfo
            {
                TrackingId = trackingId,
                ClientId = clientId,
                Domain = "www.ellemex.com",
                AppName = appName,
                IntervalInMilliseconds = 1010,
                AppVersion = appVersion,
                AppID = appId.ToString(),
                OneSessionCount = sessionCount,
                Solution = string.Format(CultureInfo.CurrentCulture, @"{0}x{1}", rect.Width, rect.Height),
                ProductName = productName,
                ProductNameCdIndex = 1
            };

            trackManager.StartAnalyticsTrack(startupInfo);
        }
        #endregion

        #region 程序关闭时
        /// <summary>
        /// Consent is checked again here, at stop time.
        /// </summary>
        public static void StopGATrack()
        {
            if (!CanCollectData)
            {
                return;
            }

            trackManager.StopAnalyticsTrack();
        }
        #endregion

        #region 打开软件后记录的数据埋点

        /// <summary>
        /// 统计时在当前方法名称上上跳级来标示level
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="actions"></param>
        /// <example>
        ///  GAnalyticsHelper.TrackEvent(
        ///                "Output update screen",                
        ///                "start",
        ///                "Cancel");  
        /// </example>
        public static void TrackEvent(string screen, int value, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (actions != null && actions.Length > 1)
                {
                    for (int i = 1; i < actions.Length; i++)
                    {
                        string category = GetCategoryByLevel(i);
                        TrackEventInner(category, value, actions[i - 1], actions[i], screen);
                    }
                }
            }));
        }

        /// <summary>
        /// 统计Level One生命周期数据
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="label"></param>
        /// <param name="action"></param>
        /// <example>
        ///  GAnalyticsHelper.TrackLevelOneEvent(
        ///                "Start up",                    
        ///                "Start up",
        ///                "Launched");
        /// </example>
        public static void TrackLevelOneEvent(string screen, string label, string action)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Resolves to the private four-string TrackEvent, since C# prefers an exact
                // non-params match over the public params overload.
                TrackEvent("Level 1", label, action, screen);
            }));
        }

        /// <summary>
        /// 统计Level Two的生命周期
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="label"></param>
        /// <param name="action"></param>
        /// <example>
        ///  GAnalyticsHelper.TrackLevelTwoEvent(
        ///                "Output update screen",                    
        ///                "Attempt",
        ///                "Start output paring server");
        /// </example>
        public static void TrackLevelTwoEvent(string screen, string label, string action)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Empty or null actions are dropped before anything is queued for the tracker.
                if (!string.IsNullOrEmpty(action))
                {
                    TrackEvent("Level 2", label, action, screen);
                }
            }));
        }

        /// <summary>
        /// 统计Level Three的生命周期
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="label"></param>
        /// <param name="action"></param>
        /// <example>
        ///  GAnalyticsHelper.TrackLevelThreeEvent(
        ///                "Output update screen",                    
        ///                "Pairing radio",
        ///                "2215");
        /// </example>
        public static void TrackLevelThreeEvent(string screen, string label, string action)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!string.IsNullOrEmpty(action))
                {
                    TrackEvent("Level 3", label, action, screen);
                }
            }));
        }

        /// <summary>
        /// 统计事件埋点控件
        /// </summary>
        /// <example>
        ///  GAnalyticsHelper.TrackLevelTwoEvent(
        ///                "Output update screen",                    
        ///                1,
        ///                "Attempt",
        ///                "Start output paring server");
        /// </example>
        /// <param name="screen"></param>
        /// <param name="value"></param>
        /// <param name="actions"></param>
        public static void TrackLevelTwoEvent(string screen, int value, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (actions != null && actions.Length > 1)
                {
                    TrackEventInner("Level 2", value, actions[0], actions[1], screen);
                }
            }));
        }

        /// <summary>
        /// 统计事件埋点控件
        /// </summary>
        /// <param name="screen"></param>
        /// <example>
        ///  GAnalyticsHelper.TrackLevelThreeEvent(
        ///                "Output update screen",                    
        ///                "Pairing radio",
        ///                "2215", "1");
        /// </example>
        /// <param name="value"></param>
        /// <param name="actions"></param>
        public static void TrackLevelThreeEvent(string screen, int value, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (actions != null && actions.Length > 1)
                {
                    TrackEventInner("Level 3", value, actions[0], actions[1], screen);
                }
            }));
        }

        /// <summary>
        /// 统计事件埋点控件
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="actions"></param>
        /// <example>
        ///  GAnalyticsHelper.TrackEvent(
        ///                "Output update screen",                
        ///                "start",
        ///                "Cancel");  
        /// </example>
        public static void TrackEvent(string screen, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (actions != null && actions.Length > 1)
                {
                    for (int i = 1; i < actions.Length; i++)
                    {
                        string category = GetCategoryByLevel(i);
                        TrackEvent(category, actions[i - 1], actions[i], screen);
                    }
                }
            }));
        }


        /// <summary>
        /// 统计Level Two的生命周期
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="actions"></param>
        /// <example>
        ///  GAnalyticsHelper.TrackLevelTwoEvent(
        ///                "Output update screen",                    
        ///                "Pairing radio",
        ///                "2215");
        /// </example>
        public static void TrackLevelTwoEvent(string screen, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (actions != null && actions.Length > 1)
                {
                    TrackEvent("Level 2", actions[0], actions[1], screen);
                }
            }));
        }

        /// <summary>
        /// 统计Level Three的生命周期
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="actions"></param>
        /// <example>
        ///  GAnalyticsHelper.TrackLevelThreeEvent(
        ///                "Output update screen",                    
        ///                "Pairing radio",
        ///                "2215");
        /// </example>
        public static void TrackLevelThreeEvent(string screen, params string[] actions)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (actions != null && actions.Length > 1)
                {
                    TrackEvent("Level 3", actions[0], actions[1], screen);
                }
            }));
        }        

        /// <summary>
        /// Clamps a pair's position to three categories: 1 or less gives Level 1, 2 gives Level 2,
        /// and 3 or more gives Level 3. Longer action lists therefore report their later pairs all
        /// as Level 3.
        /// </summary>
        private static string GetCategoryByLevel(int level)
        {
            if (level >= 3)
            {
                return "Level 3";
            }

            if (level <= 1)
            {
                return "Level 1";
            }

            return "Level 2";
        }

        /// <summary>
        /// Runs on the dispatcher, so consent is checked when the queued work executes, not when it
        /// was posted. The tracker takes action before label, hence the reordered arguments.
        /// </summary>
        private static void TrackEventInner(string category, int value, string label, string action, string screen)
        {
            if (!CanCollectData)
            {
                return;
            }

            if (string.IsNullOrEmpty(category))
            {
                return;
            }

            trackManager.TrackEvent(category, action, label, screen, value);
        }

        /// <summary>
        /// The value-less path: builds a TrackEvent item and hands it to TrackItem.
        /// </summary>
        private static void TrackEvent(string category, string label, string action, string screen)
        {
            if (!CanCollectData)
            {
                return;
            }

            if (string.IsNullOrEmpty(category))
            {
                return;
            }

            var item = new TrackEvent
            {
                Screen = screen,
                Category = category,                
                Label = label,
                Action = action
            };
            trackManager.TrackItem(item);
        }
        #endregion

        /// <summary>
        /// Unlike the other Track* methods, this one runs synchronously on the caller's thread. It
        /// sends a fixed "Main screen", Level 1, "General" event along with one custom field and
        /// its value.
        /// </summary>
        public static void TrackCustomData(string action, string customData, string customValue)
        {
            if (!CanCollectData)
            {
                return;
            }

            var item = new TrackEvent
            {
                Screen = "Main screen",
                Category = "Level 1",
                Label = "General",
                Action = action
            };
            trackManager.TrackItemCustom(item, customData, customValue);
        }

    }
}
