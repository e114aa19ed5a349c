/*
 * Wraps a LiveGuide instance behind a lazily created singleton and maps the current content view
 * to a ContextScreen value. Start enables the guide for the main window with the application name,
 * assembly version, UI language and product name. It then registers a UI callback that reports
 * false and clears the started flag, and replays the last recorded selection. Select records a
 * selection every time but forwards it to the guide only while started, so a selection made before
 * Start can still be replayed once Start runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using NeGuide;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Sdk.Helper.MediaLibraryBrowsing;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    public class LiveGuideHelper
    {
        /// <summary>
        /// Never use
        /// </summary>
        public LiveGuideHelper() { }

        /// <summary>
        /// Select stores levelOne followed by five zeros here, and two empty strings in
        /// lastMessages; Start replays them only when exactly these counts are present.
        /// </summary>
        private IList<int> lastLevels = new List<int>();
        private IList<string> lastMessages = new List<string>();
        /// <summary>
        /// Created with the helper, so every instance owns its own guide object.
        /// </summary>
        private NeGuide.LiveGuide liveGuide = new NeGuide.LiveGuide();

        /// <summary>
        /// Gets a static instance of this type.
        /// </summary>
        /// <value>The instance.</value>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static LiveGuideHelper Instance
        {
            get
            {
                if (LiveGuideHelper.instance == null)
                {
                    LiveGuideHelper.instance = new LiveGuideHelper();
                }

                return LiveGuideHelper.instance;
            }
        }

        public string ContentType
        {
            get;
            set;
        }

        /// <summary>
        /// Resolves IMainViewModel from the composition container on each call and maps the current
        /// content type string to a screen. Slideshow is matched on PlayToContentType and only when
        /// none of the content types above matched. With no current content view model, or an
        /// unlisted type, the result is ContextScreen.None.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static ContextScreen GetContextScreen()
        {
            ContextScreen result = ContextScreen.None;

            var viewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();

            if (viewModel.CurrentContentViewModel != null)
            {
                if (viewModel.CurrentContentViewModel.CurrentContentType == "ContentType.Image")
                {
                    result = ContextScreen.PhotoScreen;
                }
                else if (viewModel.CurrentContentViewModel.CurrentContentType == "ContentType.Video")
                {
                    result = ContextScreen.VideoScreen;
                }
                else if (viewModel.CurrentContentViewModel.CurrentContentType == "ContentType.Music")
                {
                    result = ContextScreen.MusicScreen;
                }
                else if (viewModel.CurrentContentViewModel.CurrentContentType == "ContentType.Movie")
                {
                    result = ContextScreen.MoviesScreen;
                }
                else if (viewModel.CurrentContentViewModel.CurrentContentType == "ContentType.TVShow")
                {
                    result = ContextScreen.TVShowsScreen;
                }
                else if (viewModel.CurrentContentViewModel.PlayToContentType == "ContentType.Slideshow")
                {
                    result = ContextScreen.SlideshowScreen;
                }
            }

            return result;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Start(Action<bool> callback)
        {
            // An empty version is used when reading the assembly version fails, and the failure is
            // traced.
            string appVersion = "";
            try
            {
                appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            // Without a running application or main window nothing is enabled and started stays
            // unchanged, so later Select calls only record.
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                // The window handle reaches the guide as a uint.
                int hwnd = new WindowInteropHelper(Application.Current.MainWindow).Handle.ToInt32();
                string productName = LicenseHelper.GetProductName();
                liveGuide.EnableEllemexGuide(StringLoader.ApplicationName, appVersion, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, (uint)hwnd, productName);

                // Whenever the guide invokes this callback, the caller is told false and the
                // helper is marked stopped, so later selections are only recorded.
                liveGuide.SetUICallback(new NeGuide.LiveGuide.UiCallback(
                        delegate
                        {
                            callback(false);
                            this.started = false;
                        }));

                // started is set before the replay so that the replayed Select reaches the guide.
                started = true;
                // These counts are met only after an earlier Select, whose stored values are
                // replayed here.
                if (this.lastLevels.Count == 6 && this.lastMessages.Count == 2)
                {
                    this.Select(
                        this.lastLevels[0],
                        this.lastLevels[1],
                        this.lastLevels[2],
                        this.lastLevels[3],
                        this.lastLevels[4],
                        this.lastLevels[5],
                        this.lastMessages[0],
                        this.lastMessages[1]);
                }
            }
        }

        private bool started = false;

        /// <summary>
        /// Deactivates the guide and clears started; the recorded selection is kept for a later
        /// Start.
        /// </summary>
        public void Stop()
        {
            liveGuide.InactiveEllemexGuide();
            started = false;
        }

        /// <summary>
        /// Records its replay data before checking started. The full arguments reach the guide only
        /// while started and are otherwise dropped.
        /// </summary>
        public void Select(int levelOne, int levelTwo, int levelThree, int levelFour, int contextScreen, int contextError = 0, string message = "", string error = "")
        {
            this.lastLevels.Clear();
            this.lastLevels.Add(levelOne);
            this.lastLevels.Add(0);
            this.lastLevels.Add(0);
            this.lastLevels.Add(0);
            this.lastLevels.Add(0);
            this.lastLevels.Add(0);

            this.lastMessages.Clear();
            this.lastMessages.Add(string.Empty);
            this.lastMessages.Add(string.Empty);
            if (!started)
            {
                return;
            }
            liveGuide.Select(levelOne, levelTwo, levelThree, levelFour, contextScreen, contextError, message, error);
        }

        /// <summary>
        /// The singleton shell
        /// </summary>
        private static LiveGuideHelper instance;
    }
}
