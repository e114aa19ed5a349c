/*
 * Holds shared application plumbing: Prism composite events, a static AppSolution that owns the
 * single event aggregator, cached configuration objects and main-window access, and an analytics
 * wrapper with its client-id source. Any code publishes or subscribes by calling
 * AppSolution.GetEvent with an event type. Because the aggregator is one static instance, all
 * callers meet on the same event objects. GAnalyticsHelper checks CanCollectData before sending
 * anything through its one tracker manager, and it logs exceptions rather than rethrowing them.
 */
using System;
using System.Windows;
using System.Drawing;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using Microsoft.Practices.Prism.Events;
using SelleVan.Common;
using SelleVan.Resource;
using System.Threading;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Globalization;

namespace SelleVan.Common
{
    public class DropFilesFinishedEvent : CompositeWpfEvent<EventArgs>
    {

    }
    public class ApplyThemeFinishedEvent : CompositeWpfEvent<EventArgs>
    {

    }
    public class GotoExportPageFinishedEvent : CompositeWpfEvent<EventArgs>
    {

    }
    public class ExportFinishedEvent : CompositeWpfEvent<EventArgs>
    {

    }

    public class NotifyCloseModelessDialogEvent : CompositeWpfEvent<EventArgs>
    {

    }

    public class NotifySwitchPageEvent : CompositeWpfEvent<NotifySwitchPageEventArgs>
    {

    }
    /// <summary>
    /// Payload for NotifySwitchPageEvent. The page numbers are plain ints passed through as given,
    /// and no range is checked here.
    /// </summary>
    public class NotifySwitchPageEventArgs : EventArgs
    {
        public int OldPage;
        public int NewPage;
        public NotifySwitchPageEventArgs(int oldPage, int newPage)
        {
            OldPage = oldPage;
            NewPage = newPage;
        }
    }

    public class Ellemex365CheckFinishedEvent : CompositeWpfEvent<EventArgs>
    {

    }

    public static class AppSolution
    {
        #region Events

        /// <summary>
        /// EventAggregator.GetEvent returns the same event object for a given type on every call. A
        /// publisher and a subscriber in different places therefore share that object.
        /// </summary>
        static readonly IEventAggregator eventAggregator = new EventAggregator();

        public static TEventType GetEvent<TEventType>()
            where TEventType : EventBase
        {
            return eventAggregator.GetEvent<TEventType>();
        }

        #endregion

        #region Fields


        /// <summary>
        /// These are plain public statics. Whichever code last assigns them decides what every
        /// other reader sees.
        /// </summary>
        public static DropZoneProjectType CurrentDropZoneProjectType = DropZoneProjectType.None;
        
        public static CmdType cmdType = CmdType.UnknownCmd;

        public static VideoType videoType = VideoType.Unknown;

        private static Configuration configuration;

        /// <summary>
        /// The user data config
        /// </summary>
        private static UserDataConfig userDataConfig;

        public static Guid themeid = Guid.Empty;

        public static string introText; // intro overlay title text.
        public static string outroText; // outro overlay text.       

        #endregion
        #region properties
        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        public static Configuration Configuration
        {
            get
            {
                // Loaded once and then cached for later reads. If Load returned null, the next
                // access would call it again.
                if (configuration == null)
                {
                    configuration = Configuration.Load();
                }
                return configuration;
            }
        }

        /// <summary>
        /// Gets the global configuration.
        /// </summary>
        /// <value>The Global Configuration.</value>
        public static UserDataConfig UserDataConfig
        {
            get
            {
                if (userDataConfig == null)
                {
                    userDataConfig = UserDataConfig.Load();
                }

                return userDataConfig;
            }
        }

        private static EncodingConfig encodingConfig;

        /// <summary>
        /// Gets the encoder limits (loaded from EncConfig.xml on first access).
        /// </summary>
        public static EncodingConfig EncodingConfig
        {
            get
            {
                if (encodingConfig == null)
                {
                    encodingConfig = new EncodingConfig();
                }
                return encodingConfig;
            }
        }
        #endregion

        #region method
        public static IntPtr MainWindowHandle
        {
            get
            {
                // Handle is IntPtr.Zero until the main window's native window has been created.
                // Callers that run before the window is shown get a zero handle.
                WindowInteropHelper helper = new WindowInteropHelper(Application.Current.MainWindow);

                return helper.Handle;
            }
        }

        public static Window MainWindow
        {
            get
            {
                return Application.Current.MainWindow;
            }
        }

        #endregion

        public static void SetRemainMemory(int mb)
        {
            DirectShowBuilder.SetRemainMemory(mb);
        }

        public static void NotifyExportPageReady()
        {
            // These events carry no data, so EventArgs.Empty is published. Subscribers only learn
            // that the step has finished.
            AppSolution.GetEvent<GotoExportPageFinishedEvent>().Publish(EventArgs.Empty);
        }

        public static void NotifyExportFinished()
        {
            AppSolution.GetEvent<ExportFinishedEvent>().Publish(EventArgs.Empty);
        }
    }

    /// <summary>
    /// Singleton wrapper around one NeGA.TrackerManager. Each public method first checks
    /// CanCollectData and returns early when it is false. Each one also traces any exception
    /// instead of letting it reach the caller.
    /// </summary>
    public class GAnalyticsHelper
    {
        NeGA.TrackerManager trackerManager;
        /// <summary>
        /// Null until CanCollectData is first read. After that the decision is fixed for this
        /// instance, and later changes to the license limit or the registry setting are not seen.
        /// </summary>
        bool? canCollectData;

        public const string CustomDataScreen = "User data";

        public const int CustomDataPosition = 1;

        private GAnalyticsHelper()
        {
            trackerManager = new NeGA.TrackerManager();
        }

        public static GAnalyticsHelper Instance
        {
            get
            {
                return instance;
            }
        }

        public bool CanCollectData
        {
            get
            {
                if (!canCollectData.HasValue)
                {
                    // Both conditions must hold. The license limitation lookup must return a
                    // positive number, and usage statistics must be enabled according to
                    // RegistryHelper.
                    canCollectData = (LicenseHelper.GetLimitation((Ellemex.License.LicenseLimitationId)547, 2) > 0) && RegistryHelper.IsEnableUsageStatistics;
                }
                return (bool)canCollectData;
            }
        }

        public void StartGATrack(string appName, string appVersion)
        {
            try
            {
                if (!CanCollectData)
                    return;

                // The screen size is sent as text such as "1920x1080", built from the primary
                // screen's bounds.
                System.Drawing.Rectangle resolution = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

                int appId = 409;

                NeGA.StartupInfo startInfo = new NeGA.StartupInfo
                {
                    TrackingId = "UA-XXXXXXXX-X",
                    ClientId = EllemexVideoTrack.GetClientId(),
                    Domain = "www.vendor.example",
                    AppName = appName,
                    AppVersion = appVersion,
                    AppID = appId.ToString(),
                    OneSessionCount = EllemexVideoTrack.GetSessionCount(),
                    Solution = string.Format(CultureInfo.CurrentCulture, "{0}x{1}", resolution.Width, resolution.Height),
                    ProductName = LicenseHelper.GetProductName()

                };
                trackerManager.StartAnalyticsTrack(startInfo);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// The Motion Tracker's form (040): the program's own application id and its UI language;
        /// the version reported is the running program's.
        /// </summary>
        public void StartGATrack(string appId, string appName, string language)
        {
            try
            {
                if (!CanCollectData)
                    return;

                System.Drawing.Rectangle resolution = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                // GetEntryAssembly returns null when the process was not started from a managed
                // executable. In that case the executing assembly's version is reported instead.
                System.Reflection.Assembly program = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly();

                NeGA.StartupInfo startInfo = new NeGA.StartupInfo
                {
                    TrackingId = "UA-XXXXXXXX-X",
                    ClientId = EllemexVideoTrack.GetClientId(),
                    Domain = "www.vendor.example",
                    AppName = appName,
                    AppVersion = program.GetName().Version.ToString(),
                    AppID = appId,
                    OneSessionCount = EllemexVideoTrack.GetSessionCount(),
                    Solution = string.Format(CultureInfo.CurrentCulture, "{0}x{1}", resolution.Width, resolution.Height),
                    ProductName = LicenseHelper.GetProductName(),
                    Language = language
                };
                trackerManager.StartAnalyticsTrack(startInfo);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        public void StopGATrack()
        {
            try
            {
                if (!CanCollectData)
                    return;

                trackerManager.StopAnalyticsTrack();
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        public void TrackEvent(string category, string action)
        {
            // Passes an empty label. The next overload also uses that label as the screen.
            TrackEvent(category, action, string.Empty);
        }

        /// <summary>
        /// Tracks a named value (sent as custom data "name=value").
        /// </summary>
        public void TrackParameter(string name, string value)
        {
            // Example: name "mode" and value "fast" become the custom data "mode=fast". It is sent
            // at CustomDataPosition under CustomDataScreen.
            TrackCustomData(name + "=" + value);
        }

        public void TrackEvent(string category, string action, string label)
        {
            // The label doubles as the screen name. For example, TrackEvent("Export", "Start",
            // "MP4") reports screen "MP4".
            TrackEvent(category, action, label, label);
        }

        /// <summary>
        /// Tracks the specified event.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="action">The action.</param>
        /// <param name="label">The label.</param>
        /// <param name="screen">The screen.</param>
        /// <param name="value">The value.</param>
        public void TrackEvent(string category, string action, string label, string screen, int value)
        {
            try
            {
                if (!CanCollectData)
                    return;
                // Events without a category are dropped silently, as in the other event overloads.
                if (string.IsNullOrEmpty(category))
                    return;
                trackerManager.TrackEvent(category, action, label, screen, value);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }
        public void WaitForExit()
        {
            try
            {
                if (!CanCollectData)
                    return;
                // Polls the tracker queue every 10 ms until it is empty or more than 2000 ms of
                // TickCount have passed. After that the loop stops regardless of the count. A
                // final 10 ms sleep follows the loop.
                var timeoutTick = System.Environment.TickCount;
                while (trackerManager.QueuedItemCount > 0)
                {
                    if (System.Environment.TickCount - timeoutTick > 2000) //time is bigger than 2 second
                        break;
                    Thread.Sleep(10);
                }

                Thread.Sleep(10);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        public void TrackCustomEvent(string category, string action, string label, string screen, string customData, string customParser)
        {
            try
            {
                if (!CanCollectData)
                    return;
                if (string.IsNullOrEmpty(category))
                    return;
                NeGA.TrackEvent item = new NeGA.TrackEvent
                {
                    Category = category,
                    Label = label,
                    Action = action,
                    Screen = screen
                };
                // Unlike TrackEvent, the item goes through TrackItemCustom along with the caller's
                // custom data and parser strings.
                trackerManager.TrackItemCustom(item, customData, customParser);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        public void TrackEvent(string category, string action, string label, string screen)
        {
            try
            {
                if (!CanCollectData)
                    return;
                if (string.IsNullOrEmpty(category))
                    return;
                NeGA.TrackEvent item = new NeGA.TrackEvent
                                           {
                                               Category = category,
                                               Label = label,
                                               Action = action,
                                               Screen = screen
                                           };
                trackerManager.TrackItem(item);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// Tracks the page view.
        /// </summary>
        /// <param name="screen">The screen.</param>
        /// <param name="path">The path.</param>
        public void TrackPageView(string screen, string path)
        {
            try
            {
                if (!CanCollectData)
                    return;
                if (string.IsNullOrEmpty(screen))
                    return;
                // An empty screen drops the page view. The path may be empty and is passed on as
                // the page URL.
                NeGA.TrackPageView item = new NeGA.TrackPageView { Screen = screen, PageUrl = path };
                trackerManager.TrackItem(item);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// Tracks user data.
        /// </summary>
        /// <param name="value">The value.</param>
        public void TrackCustomData(string value)
        {
            try
            {
                if (!CanCollectData)
                    return;
                // Every custom value is sent at the same position and screen, so TrackParameter
                // values share one slot.
                NeGA.TrackCustomData item = new NeGA.TrackCustomData { Position = CustomDataPosition, Screen = CustomDataScreen, Value = value };
                trackerManager.TrackItem(item);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }
        /// <summary>
        /// Created during type initialization, so the tracker manager exists before Instance is
        /// first read. The private constructor prevents any other instance.
        /// </summary>
        static GAnalyticsHelper instance = new GAnalyticsHelper();
    }

    /// <summary>
    /// Supplies the client id and the fixed session count that both StartGATrack overloads put into
    /// the startup info.
    /// </summary>
    public class EllemexVideoTrack
    {
        public const string TrackingId = "UA-XXXXXXXX-X";
        public const string Domain = "www.vendor.example";
        public const int SessionCount = 450;

        public static string GetClientId()
        {
            // The id is kept in the user data config. When it is empty, a new GUID string is
            // stored and saved, so later runs send the same id. The static field is overwritten on
            // every call rather than serving as a cache.
            ClientId = AppSolution.UserDataConfig.UserData.ClientId;
            if (ClientId == string.Empty || ClientId == "")
            {
                AppSolution.UserDataConfig.UserData.ClientId = System.Guid.NewGuid().ToString(); ;
                AppSolution.UserDataConfig.Save();
                ClientId = AppSolution.UserDataConfig.UserData.ClientId;
            }

            return ClientId;
        }

        public static int GetSessionCount()
        {
            return SessionCount;
        }

        static string ClientId = string.Empty;
    }    
}
