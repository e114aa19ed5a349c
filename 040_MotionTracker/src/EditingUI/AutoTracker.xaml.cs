/*
 * A user control with one button that starts and stops face tracking on the current timeline, and
 * keeps the button's style in step with a local tracking flag. Clicks, tracker status events and a
 * one-second auto-start timer all lead into trackerFaceButton_Click, either directly or by raising
 * a click on the button. Loaded subscribes to the tracker-status and file-ready events and reads
 * the starting flag from the view model. Unloaded undoes both subscriptions and cancels any
 * pending timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SelleVan.Editing;
using Timeline = SelleVan.Editing.Timeline;
using MotionTracker.EditingView;
using SelleVan.Movie.Interface;
using SelleVan.Common;
using MotionTracker.MTResources;
using SelleVan.Assets.Interface;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for AutoTracker.xaml
    /// </summary>
    public partial class AutoTracker : UserControl
    {
        /// <summary>
        /// Local view of whether tracking runs; it picks the button style and whether a click
        /// starts or stops tracking.
        /// </summary>
        bool _isTracking;
        /// <summary>
        /// The single pending auto-start timer, or null; each tick compares itself against this to
        /// see whether it has been replaced.
        /// </summary>
        private DispatcherTimer _autoStartTimer;

        public AutoTracker()
        {
            InitializeComponent();

            this.DataContext = EditingViewSolution.EditViewModel.TrackerViewModel;
        }

        /// <summary>
        /// Stops and forgets the pending auto-start, so a manual click, a new file or unloading is
        /// not followed by a second, timer-driven click.
        /// </summary>
        private void CancelPendingAutoStart()
        {
            if (_autoStartTimer != null)
            {
                _autoStartTimer.Stop();
                _autoStartTimer = null;
            }
        }

        private void trackerFaceButton_Click(object sender, RoutedEventArgs e)
        {
            CancelPendingAutoStart();

            // Without a loaded video the click does nothing beyond cancelling the auto-start.
            if(string.IsNullOrEmpty(ProjectManager.Instance.CurVideoName))
            {
                return;
            }
            long duration = EditingViewSolution.EditViewModel.CurrentTimeline.Duration;
            long currentTime = EditingViewSolution.EditViewModel.CurrentTimeline.CurrentTime;
            // Example: with duration 5000 and current time 5000 the playhead counts as not seeked,
            // so tracking starts without flipping _isTracking or the button style.
            bool isTimeNotSeeked = duration == currentTime;
            bool isStartAction = !_isTracking && isTimeNotSeeked;
            if (isStartAction)
            {
                EditingViewSolution.EditViewModel.CurrentTimeline.StartFaceTracking(EditingViewSolution.EditViewModel.TrackerViewModel.MinFaceTrackingBox);
                return;
            }

            // Any other click toggles the flag; IsIdle is cleared here only when turning tracking
            // on, and is never set back.
            _isTracking = !_isTracking;
            if(_isTracking)
            {
                EditingViewSolution.EditViewModel.TrackerViewModel.IsIdle = !_isTracking;
            }

            // With a null sender only the flag and IsIdle change; the style update and the engine
            // call are skipped.
            if(sender != null)
            {
                UpdateTrackerFaceButton();
                if (_isTracking)
                {
                    EditingViewSolution.EditViewModel.CurrentTimeline.StartFaceTracking(EditingViewSolution.EditViewModel.TrackerViewModel.MinFaceTrackingBox);
                }
                else
                {
                    EditingViewSolution.EditViewModel.CurrentTimeline.StopTracking();
                }
            }
        }

        void MotionTrackerChanged(MotionTrackerChangedEventArgs args)
        {
            // Failed and Stop both end tracking on the engine side, so only the flag and the
            // button are reset, without calling StopTracking.
            if (args.Status == MotionTrackerStatus.Failed|| args.Status == MotionTrackerStatus.Stop)
            {
                _isTracking = false;
                UpdateTrackerFaceButton();
            }
            else if (args.Status == MotionTrackerStatus.Start)
            {
                // A Start reported while the control thinks it is idle is replayed as a button
                // click, so the click handler's logic decides what happens.
                if (!_isTracking)
                {
                    StartTrackUI();
                }
            }
        }

        public void StartTrackUI()
        {
            trackerFaceButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            MotionTrackerChangedEvent _trackingEvent = EditingSolution.GetEvent<MotionTrackerChangedEvent>();
            _trackingEvent.Subscribe(MotionTrackerChanged);
            FileReadyEvent readyEvent = EditingSolution.GetEvent<FileReadyEvent>();
            readyEvent.Subscribe(FileReady);

            // Takes the starting state from the view model, so a reloaded control shows the
            // matching button.
            _isTracking = EditingViewSolution.EditViewModel.TrackerViewModel.IsTracking;
            UpdateTrackerFaceButton();
        }

        void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            CancelPendingAutoStart();
            MotionTrackerChangedEvent _trackingEvent = EditingSolution.GetEvent<MotionTrackerChangedEvent>();
            _trackingEvent.Unsubscribe(MotionTrackerChanged);
            FileReadyEvent readyEvent = EditingSolution.GetEvent<FileReadyEvent>();
            readyEvent.Unsubscribe(FileReady);
        }

        void UpdateTrackerFaceButton()
        {
            string resourceKey = this._isTracking ? "StopTrackingButtonStyle" : "StartTrackingFaceButtonStyle";

            // FindResource throws when the key is missing, so the null check only guards against a
            // resource that is not a Style.
            Style style = this.FindResource(resourceKey) as Style;
            if (style != null)
            {
                this.trackerFaceButton.Style = style;
            }
        }

        void FileReady(FileReadyEventArgs args)
        {
            // Auto-start is skipped while a motion-tracker project path is set.
            if (!string.IsNullOrEmpty(EditingSolution.MTProjectPath))
            {
                return;
            }

            if (EditingSolution.Configuration.Editing.IsFaceTrackingAutoStarted && EditingSolution.TrackingMethod == TrackingMethod.FaceTracking)
            {
                CancelPendingAutoStart();

                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(1);
                timer.Tick += (s, arg) =>
                {
                    // A tick from a timer that has been replaced, or one that fires after tracking
                    // began, stops that timer and does nothing else.
                    if (_autoStartTimer != timer || _isTracking)
                    {
                        timer.Stop();
                        return;
                    }

                    //check video import finished or not
                    var previewVM = EditingViewSolution.PreivewView as PreviewViewModel;
                    var currentModel = EditingViewSolution.Current.Movie as Timeline;
                    // Polls once per second until import has finished and the engine timeline is
                    // initialized, then clears the timer and clicks the button once.
                    if (previewVM.ImportFinished && currentModel.EngineTimeline != null && currentModel.EngineTimeline.IsInitialized)
                    {
                        timer.Stop();
                        _autoStartTimer = null;
                        trackerFaceButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    }
                };

                _autoStartTimer = timer;
                timer.Start();
            }
        }
    }
}
