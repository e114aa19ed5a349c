/*
 * Sends usage analytics through a shared TrackerManager, but only when both the license limitation
 * and the registry usage-statistics setting allow it. StartGATrack must run first: it configures
 * the tracker and subscribes to indexed-folder changes in the local media library. The public
 * TrackEvent and TrackLevel overloads post their work to the WPF dispatcher. There they fill in a
 * missing screen name from the current view model and turn consecutive action pairs into
 * level-categorised events. TrackPageView and TrackCustomData send straight to the tracker, and
 * every path that reaches the tracker checks CanCollectData first.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using Ellemex.License;
using Ellemex.Library;
using NeGA;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Provides Google Analytics Helper.
    /// </summary>
    public static class GAnalyticsHelper
    {

        #region Fields

        /// <summary>
        /// Caches the collection decision: null until CanCollectData is first read, then fixed,
        /// because nothing in this class resets it.
        /// </summary>
        private static bool? canCollectData = null;

        /// <summary>
        /// Single tracker instance used by every method here, from start and stop through to each
        /// event, page view and custom-data item.
        /// </summary>
        private static TrackerManager trackManager = new TrackerManager();

        #endregion

        #region Properties

        /// <summary>
        /// Gets can Collect Data. 
        /// </summary>
        /// <value>Can Collect Data.</value>
        public static bool CanCollectData
        {
            get
            {
                // The license and registry checks run only on the first read, so changes to either
                // setting after that have no effect while the process runs.
                if (!canCollectData.HasValue)
                {
                    canCollectData = LicenseHelper.GetLimitation(LicenseLimitationId.EnableGA, GetLimitation_Flag.UseCache)
                        && RegistryHelper.IsEnableUsageStatistics;
                }

                // The nullable field is compared with true so that the property returns a plain
                // bool.
                return canCollectData == true;
            }
        }

        #endregion

        #region StartGATrack

        /// <summary>
        /// StartGATrack is used to start Google Analytics Track.
        /// </summary>
        /// <param name="appName">The App Name.</param>
        /// <param name="appVersion">App Version.</param>
        /// <param name="clientId">Client Id.</param>
        /// <param name="sessionCount">Session Count.</param>
        /// <param name="trackingId">Tracking Id.</param>
        public static void StartGATrack(string appName, string appVersion, string clientId, 
            int sessionCount, string trackingId)
        {
            // When collection is off the tracker is never started and no folder-change handler is
            // attached, so later tracking calls have nothing to report.
            if (!CanCollectData)
            {
                return;
            }

            // Bounds of the primary screen, reported below as "WIDTHxHEIGHT"; a 1920 by 1080
            // screen gives "1920x1080".
            var r = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

            // ProductNameCdIndex is 3 only when trackingId exactly equals the literal compared
            // below, and 1 for any other tracking id.
            var startupInfo = new NeGA.StartupInfo
            {
                TrackingId = trackingId,
                ClientId = clientId,
                Domain = "www.vendor.example",
                AppName = appName,
                IntervalInMilliseconds = 1010,
                AppVersion = appVersion,
                AppID = 413.ToString(CultureInfo.InvariantCulture),
                OneSessionCount = sessionCount,
                Solution = string.Format(CultureInfo.CurrentCulture, "{0}x{1}", r.Width, r.Height),
                ProductName = LicenseHelper.GetProductName(),
                ProductNameCdIndex = "UA-XXXXXXXX-X" == trackingId ? 3 : 1
            };

            // The tracker is started before the library handler is attached, so folder events that
            // arrive afterwards can be sent.
            trackManager.StartAnalyticsTrack(startupInfo);

            // If no local library is available, import tracking is simply not wired up and
            // analytics still runs.
            var libraryAdapter = Ellemex.MediaLibrary.MediaLibraries.LocalLibrary;
            if (null != libraryAdapter)
            {
                libraryAdapter.IndexedFoldersChanged += libraryAdapter_IndexedFoldersChanged;
            }
        }

        /// <summary>
        /// Reports a watch-folder import when indexed folders change, as one multi-level event
        /// through the public TrackEvent with "Option Dialog" as the screen.
        /// </summary>
        private static void libraryAdapter_IndexedFoldersChanged(object sender, Ellemex.Framework.MediaLibrary.FolderManagement.IndexedFoldersChangedEventArgs e)
        {
            // Ignores results that have no new folders, so a change that only removes folders is
            // never reported.
            if (null != e.Result && null != e.Result.NewFolders && e.Result.NewFolders.Count > 0)
            {
                // Only the first new folder is inspected, so if several folders are added at once
                // the rest do not affect the event.
                if (e.Result.NewFolders.FirstOrDefault().ScannedMediaKinds.Contains(Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Video))
                {
                    // The kind strings are checked in the order "video", "video/movie",
                    // "video/tvshow" and the first match wins; if none match, a video folder
                    // produces no event.
                    if (e.Result.NewFolders.FirstOrDefault().ScannedMediaKindsStrings.Contains("video"))
                    {
                        // Five strings select the params overload with "Option Dialog" as the
                        // screen, giving three events: Level 1 (General→Import), Level 2
                        // (Import→"Import from watch folder & set type") and Level 3 ending in
                        // "Import my video from watch folder".
                        TrackEvent("Option Dialog", "General", "Import", "Import from watch folder & set type",
                            string.Format(CultureInfo.InvariantCulture, "Import {0} from watch folder", "my video"));
                    }
                    else if (e.Result.NewFolders.FirstOrDefault().ScannedMediaKindsStrings.Contains("video/movie"))
                    {
                        TrackEvent("Option Dialog", "General", "Import", "Import from watch folder & set type",
                        string.Format(CultureInfo.InvariantCulture, "Import {0} from watch folder", "movie"));
                    }
                    else if (e.Result.NewFolders.FirstOrDefault().ScannedMediaKindsStrings.Contains("video/tvshow"))
                    {
                        TrackEvent("Option Dialog", "General", "Import", "Import from watch folder & set type",
                        string.Format(CultureInfo.InvariantCulture, "Import {0} from watch folder", "tv shows"));
                    }
                }
                else
                {
                    // Non-video folders send three actions, which gives two events: Level 1
                    // (General→Import) and Level 2 (Import→"Import from watch folder & set type").
                    TrackEvent("Option Dialog", new[] { "General", "Import", "Import from watch folder & set type" });
                }
            }
        }

        #endregion

        #region StopGATrack

        /// <summary>
        /// StopGATrack is used to stop Google Analytics Track.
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

        #region TrackEvent

        /// <summary>
        /// TrackEvent is used to track Event.
        /// </summary>
        /// <param name="screen">Screen.</param>
        /// <param name="value">Value.</param>
        /// <param name="actions">The array of action name.</param>
        public static void TrackEvent(string screen, int value, params string[] actions)
        {
            // Without a WPF application or dispatcher the call does nothing, so tracking from a
            // non-WPF host is silently skipped.
            if (null == Application.Current || null == Application.Current.Dispatcher)
            {
                return;
            }

            // The work runs later on the UI thread, so the caller returns before any event is
            // sent, and the view model is read on the thread that owns it.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Null, empty or "Happend Screen" means the screen name is worked out from the
                // current view model; any other value is used unchanged.
                if (String.IsNullOrEmpty(screen) || screen == "Happend Screen")
                {
                    if (CompositionHelper.Default != null && CompositionHelper.Default.Container != null)
                    {
                        var res = CompositionHelper.Default.Container.GetExportedValueOrDefault<IMainViewModel>();
                        if (res != null)
                        {
                            var viewModel = res.CurrentViewModel;
                            if (null != viewModel)
                            {
                                // The screen becomes the text after the last dot of the view
                                // model's ToString(), with "Tags" replaced by "Find" and then
                                // "ViewModel" by "View"; "A.B.TagsViewModel" becomes "FindView".
                                var arr = viewModel.ToString().Split('.');
                                if (arr != null && arr.Count() > 0)
                                {
                                    screen = arr.ElementAt(arr.Count() - 1);
                                    if (screen.Contains("Tags"))
                                    {
                                        screen = screen.Replace("Tags", "Find");
                                    }
                                    if (screen.Contains("ViewModel"))
                                    {
                                        screen = screen.Replace("ViewModel", "View");
                                    }
                                }
                            }
                        }
                    }
                }

                // At least two actions are needed. Each adjacent pair becomes one event, with the
                // loop index as level: actions a,b,c,d give Level 1 (a,b), Level 2 (b,c) and Level
                // 3 (c,d).
                if (actions != null && actions.Length > 1)
                {
                    for (int i = 1; i < actions.Length; i++)
                    {
                        // The earlier action of each pair is passed as the label and the later one
                        // as the action, with the same value for every pair.
                        TrackEventInner(GetCategoryByLevel(i), value, actions[i - 1], actions[i], screen);
                    }
                }
            }));
        }

        /// <summary>
        /// TrackLevelTwoEvent is used to track Event.
        /// </summary>
        /// <param name="screen">Screen.</param>
        /// <param name="value">Value.</param>
        /// <param name="actions">The array of action name.</param>
        public static void TrackLevelTwoEvent(string screen, int value, params string[] actions)
        {
            if (null == Application.Current || null == Application.Current.Dispatcher)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (String.IsNullOrEmpty(screen) || screen == "Happend Screen")
                {
                    if (CompositionHelper.Default != null && CompositionHelper.Default.Container != null)
                    {
                        var res = CompositionHelper.Default.Container.GetExportedValueOrDefault<IMainViewModel>();
                        if (res != null)
                        {
                            var viewModel = res.CurrentViewModel;
                            if (null != viewModel)
                            {
                                var arr = viewModel.ToString().Split('.');
                                if (arr != null && arr.Count() > 0)
                                {
                                    screen = arr.ElementAt(arr.Count() - 1);
                                    if (screen.Contains("Tags"))
                                    {
                                        screen = screen.Replace("Tags", "Find");
                                    }
                                    if (screen.Contains("ViewModel"))
                                    {
                                        screen = screen.Replace("ViewModel", "View");
                                    }
                                }
                            }
                        }
                    }
                }

                if (actions != null && actions.Length > 1)
                {
                    // Only the first two actions are used and they are always categorised "Level
                    // 2"; any further actions are ignored.
                    TrackEventInner(GetCategoryByLevel(2), value, actions[0], actions[1], screen);
                }
            }));
        }

        /// <summary>
        /// TrackLevelThreeEvent is used to track Event.
        /// </summary>
        /// <param name="screen">Screen.</param>
        /// <param name="value">Value.</param>
        /// <param name="actions">The array of action name.</param>
        public static void TrackLevelThreeEvent(string screen, int value, params string[] actions)
        {
            if (null == Application.Current || null == Application.Current.Dispatcher)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (String.IsNullOrEmpty(screen) || screen == "Happend Screen")
                {
                    if (CompositionHelper.Default != null && CompositionHelper.Default.Container != null)
                    {
                        var res = CompositionHelper.Default.Container.GetExportedValueOrDefault<IMainViewModel>();
                        if (res != null)
                        {
                            var viewModel = res.CurrentViewModel;
                            if (null != viewModel)
                            {
                                var arr = viewModel.ToString().Split('.');
                                if (arr != null && arr.Count() > 0)
                                {
                                    screen = arr.ElementAt(arr.Count() - 1);
                                    if (screen.Contains("Tags"))
                                    {
                                        screen = screen.Replace("Tags", "Find");
                                    }
                                    if (screen.Contains("ViewModel"))
                                    {
                                        screen = screen.Replace("ViewModel", "View");
                                    }
                                }
                            }
                        }
                    }
                }

                if (actions != null && actions.Length > 1)
                {
                    // Like the level-two variant, but the first pair is always categorised "Level
                    // 3".
                    TrackEventInner(GetCategoryByLevel(3), value, actions[0], actions[1], screen);
                }
            }));
        }
        #endregion

        #region TrackEvent

        /// <summary>
        /// TrackEvent is used to track Event.
        /// </summary>
        /// <param name="screen">Screen.</param>
        /// <param name="actions">The array of action name.</param>
        public static void TrackEvent(string screen, params string[] actions)
        {
            if (null == Application.Current || null == Application.Current.Dispatcher)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (String.IsNullOrEmpty(screen) || screen == "Happend Screen")
                {
                    if (CompositionHelper.Default != null && CompositionHelper.Default.Container != null)
                    {
                        var res = CompositionHelper.Default.Container.GetExportedValueOrDefault<IMainViewModel>();
                        if (res != null)
                        {
                            var viewModel = res.CurrentViewModel;
                            if (null != viewModel)
                            {
                                var arr = viewModel.ToString().Split('.');
                                if (arr != null && arr.Count() > 0)
                                {
                                    screen = arr.ElementAt(arr.Count() - 1);
                                    if (screen.Contains("Tags"))
                                    {
                                        screen = screen.Replace("Tags", "Find");
                                    }
                                    if (screen.Contains("ViewModel"))
                                    {
                                        screen = screen.Replace("ViewModel", "View");
                                    }
                                }
                            }
                        }
                    }
                }

                if (actions != null && actions.Length > 1)
                {
                    for (int i = 1; i < actions.Length; i++)
                    {
                        // With four string arguments, overload resolution picks the private
                        // four-string TrackEvent in normal form rather than this params method
                        // again, so there is no recursion.
                        TrackEvent(GetCategoryByLevel(i), actions[i - 1], actions[i], screen);
                    }
                }
            }));
        }

        /// <summary>
        /// TrackLevelTwoEvent is used to track Event.
        /// </summary>
        /// <param name="screen">Screen.</param>
        /// <param name="actions">The array of action name.</param>
        public static void TrackLevelTwoEvent(string screen, params string[] actions)
        {
            if (null == Application.Current || null == Application.Current.Dispatcher)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (String.IsNullOrEmpty(screen) || screen == "Happend Screen")
                {
                    if (CompositionHelper.Default != null && CompositionHelper.Default.Container != null)
                    {
                        var res = CompositionHelper.Default.Container.GetExportedValueOrDefault<IMainViewModel>();
                        if (res != null)
                        {
                            var viewModel = res.CurrentViewModel;
                            if (null != viewModel)
                            {
                                var arr = viewModel.ToString().Split('.');
                                if (arr != null && arr.Count() > 0)
                                {
                                    screen = arr.ElementAt(arr.Count() - 1);
                                    if (screen.Contains("Tags"))
                                    {
                                        screen = screen.Replace("Tags", "Find");
                                    }
                                    if (screen.Contains("ViewModel"))
                                    {
                                        screen = screen.Replace("ViewModel", "View");
                                    }
                                }
                            }
                        }
                    }
                }

                if (actions != null && actions.Length > 1)
                {
                    // Sends one "Level 2" event made from the first two actions, with no value,
                    // through the private TrackEvent.
                    TrackEvent(GetCategoryByLevel(2), actions[0], actions[1], screen);
                }
            }));
        }

        /// <summary>
        /// TrackLevelThreeEvent is used to track Event.
        /// </summary>
        /// <param name="screen">Screen.</param>
        /// <param name="actions">The array of action name.</param>
        public static void TrackLevelThreeEvent(string screen, params string[] actions)
        {
            if (null == Application.Current || null == Application.Current.Dispatcher)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (String.IsNullOrEmpty(screen) || screen == "Happend Screen")
                {
                    if (CompositionHelper.Default != null && CompositionHelper.Default.Container != null)
                    {
                        var res = CompositionHelper.Default.Container.GetExportedValueOrDefault<IMainViewModel>();
                        if (res != null)
                        {
                            var viewModel = res.CurrentViewModel;
                            if (null != viewModel)
                            {
                                var arr = viewModel.ToString().Split('.');
                                if (arr != null && arr.Count() > 0)
                                {
                                    screen = arr.ElementAt(arr.Count() - 1);
                                    if (screen.Contains("Tags"))
                                    {
                                        screen = screen.Replace("Tags", "Find");
                                    }
                                    if (screen.Contains("ViewModel"))
                                    {
                                        screen = screen.Replace("ViewModel", "View");
                                    }
                                }
                            }
                        }
                    }
                }

                if (actions != null && actions.Length > 1)
                {
                    // Sends one "Level 3" event made from the first two actions, with no value.
                    TrackEvent(GetCategoryByLevel(3), actions[0], actions[1], screen);
                }
            }));
        }
        #endregion

        /// <summary>
        /// GetCategoryByLevel is used to get category string value corresponding by level.
        /// </summary>
        /// <param name="level">Level.</param>
        /// <returns>Category by level string.</returns>
        static string GetCategoryByLevel(int level)
        {
            // Clamps the level to 1 through 3: loop index 4 or 5 from a long action list still
            // maps to "Level 3", and 0 or a negative maps to "Level 1".
            if (level >= 3)
            {
                return "Level 3";
            }
            else if (level <= 1)
            {
                return "Level 1";
            }

            return "Level 2";
        }

        /// <summary>
        /// TrackEventInner is used to track Event.
        /// </summary>
        /// <param name="category">The Category of Event.</param>
        /// <param name="label">The label of Event.</param>
        /// <param name="action">The action of Event.</param>
        /// <param name="screen"> The Screen of Event.</param>
        /// <param name="value">The value of Event.</param>
        static void TrackEventInner(string category, int value, string label, string action, string screen)
        {
            // The collection check is repeated here because the dispatcher work can run when
            // collection is off, and it stops before anything reaches the tracker.
            if (!CanCollectData)
            {
                return;
            }

            // An event without a category is dropped.
            if (string.IsNullOrEmpty(category))
            {
                return;
            }

            // The tracker receives action before label, so the order differs from this method's
            // own parameter order.
            trackManager.TrackEvent(category, action, label, screen, value);
        }

        /// <summary>
        /// TrackEvent is used to track Event.
        /// </summary>
        /// <param name="category">The Category of Event.</param>
        /// <param name="label">The label of Event.</param>
        /// <param name="action">The action of Event.</param>
        /// <param name="screen"> The Screen of Event.</param>
        static void TrackEvent(string category, string label, string action, string screen)
        {
            if (!CanCollectData)
            {
                return;
            }

            if (string.IsNullOrEmpty(category))
            {
                return;
            }

            // Builds a value-less event item, which the tracker queues through TrackItem rather
            // than through its TrackEvent method.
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
        /// TrackPageView is used to track PageView.
        /// </summary>
        /// <param name="title">Page Title.</param>
        /// <param name="path">Page Path.</param>
        public static void TrackPageView(string title, string path)
        {
            if (!CanCollectData)
            {
                return;
            }

            // A page view needs a title, which is sent as the screen; the path may be null or
            // empty.
            if (string.IsNullOrEmpty(title))
            {
                return;
            }

            trackManager.TrackItem(new NeGA.TrackPageView
            {
                Screen = title,
                PageUrl = path
            });
        }

        /// <summary>
        /// TrackCustomData is used to track CustomData.
        /// </summary>
        /// <param name="dimension">The Dimension.</param>
        /// <param name="value">The value.</param>
        public static void TrackCustomData(CustomDimension dimension, int value)
        {
            // Invariant formatting keeps the text independent of the user's culture; 42 becomes
            // "42" and then follows the string overload's rules.
            TrackCustomData(dimension, string.Format(CultureInfo.InvariantCulture, "{0}", value));
        }

        /// <summary>
        /// TrackCustomData is used to track CustomData.
        /// </summary>
        /// <param name="dimension">The Dimension of Custom Data.</param>
        /// <param name="value">The value.</param>
        public static void TrackCustomData(CustomDimension dimension, string value)
        {
            if (!CanCollectData)
            {
                return;
            }

            var d = (int)dimension;
            // Only dimension numbers 1 through 20 are sent; an enum value outside that range is
            // silently dropped.
            if (d < 1 || d > 20)
            {
                return;
            }

            // Custom data is always reported under the fixed screen "UserData", with the dimension
            // number as its position.
            trackManager.TrackItem(new NeGA.TrackCustomData
            {
                Position = (uint)d,
                Screen = "UserData",
                Value = value
            });
        }
    }
}
