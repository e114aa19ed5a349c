/*
 * Drives the motion tracker's tracking panel. Tracker options are held as WPF dependency
 * properties and plain fields, and their setters or change callbacks push each new value on to the
 * preview view, the current timeline, the saved configuration, or the first effect item of the
 * selected track. StartTracking starts a run on the current timeline, or stops the one in
 * progress, and MotionTrackerChanged restores the UI when the engine reports that a run was
 * cancelled or completed. OnLoaded and OnUnLoaded add and remove the file and movie-selection
 * event handlers and the time-editor drag hooks, so these two calls must come in pairs. Every
 * event handler first compares EditingSolution.TrackingMethod with the method passed to the
 * constructor and does nothing while a different method is active.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using MotionTracker.EditingView;
using SelleVan.Common;
using MTResources = MotionTracker.MTResources.Strings;
using SelleVan.Movie.Interface;
using SelleVan.Assets.Interface;
using SelleVan.Editing;

using System.Windows;
using System.Windows.Input;

using System.Windows.Media;
using MotionTracker.MTResources;
using System.Windows.Media.Imaging;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Panel state for one tracking method. It is built with a null parent, and several members
    /// write through EditingViewSolution.EditViewModel.TrackerViewModel, which may or may not be
    /// this same instance.
    /// </summary>
    public class TrackerViewModel : TreeViewItemViewModel
    {
        /// <summary>
        /// command for tracking.
        /// </summary>
        private DelegateCommand<object> _trackingCommand;
        /// <summary>
        /// True between OnValueDragStarted and OnValueDragCompleted. While it is set, the StartTime
        /// and EndTime callbacks skip their own History.Start and Commit, so every value change
        /// made during one drag lands in the single history action the drag opened.
        /// </summary>
        private bool _isPartOfAction;
        /// <summary>
        /// Set only for the duration of FileCleared, so that resetting CurrentTrackerShape to None
        /// there does not reach the preview through OnTrackerShapeChanged.
        /// </summary>
        private bool _isClearing;
        /// <summary>
        /// Tracking method this instance serves. Handlers compare it with
        /// EditingSolution.TrackingMethod to ignore foreign events, and it also decides one-frame
        /// stop behaviour and the flags set in Reset.
        /// </summary>
        private TrackingMethod _trackingMethod;

        #region MyRegion

        /// <summary>
        /// This initial true only lasts until the constructor, which replaces it with the value
        /// stored in the editing configuration.
        /// </summary>
        private bool _isFaceTrackingAutoStarted = true;

        /// <summary>
        /// default is true when tracking finish.
        /// </summary>
        public bool IsFaceTrackingAutoStarted
        {
            get
            {
                return _isFaceTrackingAutoStarted;
            }
            set
            {
                // Every assignment writes the value to configuration and saves it, even when the
                // value is unchanged, so binding this to a control that sets it often causes
                // repeated saves.
                _isFaceTrackingAutoStarted = value;
                EditingSolution.Configuration.Editing.IsFaceTrackingAutoStarted = value;
                EditingSolution.Configuration.Save();
                OnPropertyChanged("IsFaceTrackingAutoStarted");
            }
        }

        #endregion
        /// <summary>
        /// Starts as Rectangle. OnTrackerShapeChanged forwards each change to the preview unless a
        /// file clear is in progress.
        /// </summary>
        public static readonly DependencyProperty CurrentTrackerShapeProperty =
        DependencyProperty.Register("CurrentTrackerShape",
        typeof(TrackerShape), typeof(TrackerViewModel),
        new UIPropertyMetadata(TrackerShape.Rectangle, new PropertyChangedCallback(OnTrackerShapeChanged)));

        /// <summary>
        /// Defaults to 5. Each change is passed to the current timeline through SetTrackerModerate,
        /// so the value applies to whatever timeline is current at that moment.
        /// </summary>
        public static readonly DependencyProperty ModerateProperty =
        DependencyProperty.Register("Moderate",
        typeof(int), typeof(TrackerViewModel),
        new UIPropertyMetadata(5, new PropertyChangedCallback(OnModerateChanged)));


        /// <summary>
        /// OnIsPlayingChanged has an empty body, so changing this raises the dependency property
        /// change and nothing else.
        /// </summary>
        public static readonly DependencyProperty IsPlayingProperty =
        DependencyProperty.Register("IsPlaying",
        typeof(bool), typeof(TrackerViewModel),
        new UIPropertyMetadata(false, new PropertyChangedCallback(OnIsPlayingChanged)));

        public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title",
        typeof(string), typeof(TrackerViewModel),
        new UIPropertyMetadata(""));

        public static readonly DependencyProperty OptionTitleProperty =
        DependencyProperty.Register("OptionTitle",
        typeof(string), typeof(TrackerViewModel),
        new UIPropertyMetadata(""));

        public static readonly DependencyProperty IsTrackerPropertyExpandedProperty =
        DependencyProperty.Register("IsTrackerPropertyExpanded", typeof(bool), typeof(TrackerViewModel),
        new UIPropertyMetadata(true));

        public static readonly DependencyProperty IsTrackingOptionExpandedProperty =
        DependencyProperty.Register("IsTrackingOptionExpanded", typeof(bool), typeof(TrackerViewModel),
        new UIPropertyMetadata(true));

        public static readonly DependencyProperty CanSwitchTrackModeProperty =
        DependencyProperty.Register("CanSwitchTrackMode", typeof(bool), typeof(TrackerViewModel), new UIPropertyMetadata(true));

        public static readonly DependencyProperty IsTextClipArtExpandedProperty =
        DependencyProperty.Register("IsTextClipArtExpanded", typeof(bool), typeof(TrackerViewModel),
        new UIPropertyMetadata(true));

        /// <summary>
        /// The field name differs from the registered name. The property is registered as "IsIdle"
        /// and its CLR wrapper is IsIdle, so bindings must use "IsIdle". It starts true.
        /// </summary>
        public static readonly DependencyProperty IsTrackingProperty =
        DependencyProperty.Register("IsIdle", typeof(bool), typeof(TrackerViewModel),
        new UIPropertyMetadata(true));


        /// <summary>
        /// Defaults to true. OnUseScaleChanged forwards every change to the current timeline's
        /// SetTrackerScale.
        /// </summary>
        public static readonly DependencyProperty IsScaleUsedProperty =
        DependencyProperty.Register("IsScaleUsed", typeof(bool), typeof(TrackerViewModel),
        new UIPropertyMetadata(true, new PropertyChangedCallback(OnUseScaleChanged)));

        public static readonly DependencyProperty AttachmentModeProperty =
        DependencyProperty.Register("AttachmentMode",
        typeof(AttachmentMode), typeof(TrackerViewModel),
       new UIPropertyMetadata(EditingUI.AttachmentMode.Text));

        /// <summary>
        /// Registered as "CurrentTrackingType" with None as default. StartTracking sets it when a
        /// run begins and MotionTrackerChanged puts it back to None when the run ends.
        /// </summary>
        public static readonly DependencyProperty TrackingTypeProperty =
      DependencyProperty.Register("CurrentTrackingType",
      typeof(TrackingType), typeof(TrackerViewModel),
     new UIPropertyMetadata(TrackingType.None));


        /// <summary>
        /// True only while exactly one fixed-area motion tracking track is selected, as set by
        /// HandleMovieSelectedChanged.
        /// </summary>
        public static readonly DependencyProperty IsFixedAreaProperty =
      DependencyProperty.Register("IsFixedArea",
      typeof(bool), typeof(TrackerViewModel),
     new UIPropertyMetadata(false));

        /// <summary>
        /// Start of the selected fixed-area effect, in the same units as the effect item's
        /// StartTime. Its change callback moves that item's start.
        /// </summary>
        public static readonly DependencyProperty StartTimeProperty =
      DependencyProperty.Register("StartTime", typeof(long), typeof(TrackerViewModel),
     new FrameworkPropertyMetadata((long)0,
        new PropertyChangedCallback(OnStartTimeChanged)));

        /// <summary>
        /// End of the selected fixed-area effect, equal to item start plus duration. Its change
        /// callback rewrites the item's duration so the item ends here.
        /// </summary>
        public static readonly DependencyProperty EndTimeProperty =
      DependencyProperty.Register("EndTime", typeof(long), typeof(TrackerViewModel),
     new FrameworkPropertyMetadata((long)0,
        new PropertyChangedCallback(OnEndTimeChanged)));

        /// <summary>
        /// Defaults to 5. The constructor loads the saved value, and changes are sent to the
        /// preview and saved by OnMinFaceTrackingBoxChanged.
        /// </summary>
        public static readonly DependencyProperty MinFaceTrackingBoxProperty =
        DependencyProperty.Register("MinFaceTrackingBox", typeof(int), typeof(TrackerViewModel),
        new FrameworkPropertyMetadata(5,
        new PropertyChangedCallback(OnMinFaceTrackingBoxChanged)));

        public TrackerViewModel(TrackingMethod trackingMethod)
            : base(null)
        {
            // Subscribed at construction rather than in OnLoaded, so tracking status events arrive
            // whether or not the panel is loaded.
            EditingSolution.GetEvent<MotionTrackerChangedEvent>().Subscribe(MotionTrackerChanged);
            OptionTitle = MTResources.Strings.GetString("idsTrackingOptions");
            _isFaceTrackingAutoStarted = EditingSolution.Configuration.Editing.IsFaceTrackingAutoStarted;
            _trackingMethod = trackingMethod;
            // If the saved value differs from the default 5, the change callback fires. Because
            // the new value equals the configuration value, the callback's comparison fails and
            // nothing is written back or saved.
            MinFaceTrackingBox = EditingSolution.Configuration.Editing.MinFaceTrackingBox;
        }

        /// <summary>
        /// curent tracker shape .
        /// </summary>
        public TrackerShape CurrentTrackerShape
        {
            get { return (TrackerShape)GetValue(CurrentTrackerShapeProperty); }
            set { SetValue(CurrentTrackerShapeProperty, value); }
        }

        /// <summary>
        /// change tracker shape
        /// </summary>
        private static void OnTrackerShapeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The sender is always a TrackerViewModel, because the property is registered only on
            // this type.
            if ((sender as TrackerViewModel)._isClearing)
            {
                return;
            }
            // The first argument is true for any shape other than None, and the second passes the
            // shape's underlying integer value.
            EditingViewSolution.PreivewView.UpdateTrackerShape((TrackerShape)e.NewValue != TrackerShape.None, (int)e.NewValue,true);
        }

        public int Moderate
        {
            get 
            {
                return (int)GetValue(ModerateProperty);
            }
            set
            {

                 SetValue(ModerateProperty, value);
            }
        }

        private static void OnModerateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

            // Reads the new value from the event arguments and not from the sender, so the value
            // goes to the current timeline regardless of which instance changed.
            EditingViewSolution.EditViewModel.CurrentTimeline.SetTrackerModerate((int)e.NewValue);

        }

        /// <summary>
        /// Gets or sets a value indicating whether this 
        /// instance is playing.
        /// </summary>
        /// <value><c>true</c> if this instance is playing; otherwise, <c>false</c>.</value>
        public bool IsPlaying
        {
            get
            {
                return (bool)GetValue(IsPlayingProperty);
            }
            set
            {

                SetValue(IsPlayingProperty, value);
            }
        }

        private static void OnIsPlayingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {

                SetValue(TitleProperty, value);
            }
        }
        public string OptionTitle
        {
            get
            {
                return (string)GetValue(OptionTitleProperty);
            }
            set
            {

                SetValue(OptionTitleProperty, value);
            }
        }


        private bool _isRectangle = true;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is rectangle.
        /// </summary>
        /// <value><c>
        /// true</c> if this instance is rectangle; otherwise, <c>false</c>.</value>
        public bool IsRectangle
        {
            get { return _isRectangle; }
            set { _isRectangle = value; }
        }

        private bool _isCircle;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is circle.
        /// </summary>
        /// <value><c>true</c> if this instance is circle; otherwise, <c>false</c>.</value>
        public bool IsCircle
        {
            get { return _isCircle; }
            set { _isCircle = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is tracker property expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is tracker property expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsTrackerPropertyExpanded
        {
            get
            {
                return (bool)GetValue(IsTrackerPropertyExpandedProperty);
            }
            set
            {
                SetValue(IsTrackerPropertyExpandedProperty, value);
                // Expanding this section collapses the text/clip-art and tracking-option sections,
                // giving one open section at a time. Collapsing it changes nothing else.
                if (value == true)
                {
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsTextClipArtExpanded = false;
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsTrackingOptionExpanded = false;
                }

            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is tracking option expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is tracking option expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsTrackingOptionExpanded
        {
            get
            {
                return (bool)GetValue(IsTrackingOptionExpandedProperty);
            }
            set
            {
                SetValue(IsTrackingOptionExpandedProperty, value);

            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can switch track mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can switch track mode; otherwise, <c>false</c>.
        /// </value>
        public bool CanSwitchTrackMode
        {
            get { return (bool)GetValue(CanSwitchTrackModeProperty); }
            set { SetValue(CanSwitchTrackModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is text clip art expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is text clip art expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsTextClipArtExpanded
        {
            get
            {
                return (bool)GetValue(IsTextClipArtExpandedProperty);
            }
            set
            {
                SetValue(IsTextClipArtExpandedProperty, value);
                if (value == true)
                {
                    // Setting the other two sections to false cannot cascade back here, because
                    // only a true value triggers the collapsing.
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsTrackingOptionExpanded =false; 
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsTrackerPropertyExpanded =false;
                }

            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether this instance is tracking.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is tracking; otherwise, <c>false</c>.
        /// </value>
        public bool IsIdle
        {
            get
            {
                return (bool)GetValue(IsTrackingProperty);
            }
            set
            {
                SetValue(IsTrackingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is tracker use scale.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is tracker use scale; otherwise, <c>false</c>.
        /// </value>
        public bool IsScaleUsed
        {
            get
            {
                return (bool)GetValue(IsScaleUsedProperty);
            }
            set
            {
                SetValue(IsScaleUsedProperty, value);
            }
        }

        private static void OnUseScaleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            EditingViewSolution.EditViewModel.CurrentTimeline.SetTrackerScale((bool)e.NewValue);
        }

        /// <summary>
        /// Starts as Auto in this field only. The preview and timeline receive a track mode only
        /// when the setter runs.
        /// </summary>
        TrackMode _trackMode = TrackMode.Auto;

        /// <summary>
        /// Gets or sets the track mode.
        /// </summary>
        /// <value>The track mode.</value>
        public TrackMode TrackMode
        {
            get
            {
                return _trackMode;
            }
            set
            {
                // The setter pushes the value to both the preview view model and the current
                // timeline and raises a change on every assignment, even an unchanged one, which
                // keeps all three in step.
                _trackMode = value;

                (EditingViewSolution.PreivewView as PreviewViewModel).TrackMode = value;
                EditingViewSolution.EditViewModel.CurrentTimeline.TrackMode = value;

                OnPropertyChanged("TrackMode");
            }

        }

        /// <summary>
        /// Gets or sets the attachment mode.
        /// </summary>
        /// <value>The attachment mode.</value>
        public AttachmentMode AttachmentMode
        {
            get
            {
                return (AttachmentMode)GetValue(AttachmentModeProperty);
            }
            set
            {

                SetValue(AttachmentModeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the type of the current tracking.
        /// </summary>
        /// <value>The type of the current tracking.</value>
        public TrackingType CurrentTrackingType
        {
            get
            {
                return (TrackingType)GetValue(TrackingTypeProperty);
            }
            set
            {

                SetValue(TrackingTypeProperty, value);
            }
        }


        #region MyRegion

        public bool IsFixedArea
        {
            get
            {
                return (bool)GetValue(IsFixedAreaProperty);
            }
            set
            {
                SetValue(IsFixedAreaProperty, value);

            }
        }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public long StartTime
        {
            get
            {
                return (long)GetValue(StartTimeProperty);
            }
            internal set
            {
                SetValue(StartTimeProperty, value);

            }

        }

        /// <summary>
        /// Gets or sets the end time
        /// </summary>
        /// <value>The end time.</value>
        public long EndTime
        {
            get
            {
                return (long)GetValue(EndTimeProperty);
            }
            internal set
            {
                SetValue(EndTimeProperty, value);

            }

        }

        /// <summary>
        /// Applies only when exactly one track is selected and that track's first child is an
        /// effect item. It moves the item's start and shortens the duration by the same shift, so
        /// the end stays put. For example, old start 100, new start 150 and duration 400 become
        /// start 150 and duration 350, and the end stays at 500.
        /// </summary>
        private static void OnStartTimeChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            ObservableCollection<TrackViewModel> selectTracks = EditingViewSolution.EditViewModel.CurrentTimeline.SelectTracks;
            if (selectTracks.Count != 1)
            {
                return;
            }

            TrackViewModel track = selectTracks[0];
            if (track.Children.Count <= 0)
            {
                return;
            }
            EffectItemViewModel effectitem = track.Children[0] as EffectItemViewModel;
            if (effectitem == null)
            {
                return;
            }
            // When the item already has this start, as happens when HandleMovieSelectedChanged
            // loads the value from the item, the method returns before any history entry or
            // modified flag is written.
            if (effectitem.StartTime == (long)e.NewValue)
            {
                return;
            }
            TrackerViewModel config = (TrackerViewModel)d;
            if (!config._isPartOfAction)
            {
                EditingViewSolution.Current.History.Start("Fixed Area time");
            }
            effectitem.StartTime = (long)e.NewValue;
            // The shift is measured from the property's old value, not the item's. The two agree
            // when the property was last loaded from this same item.
            effectitem.Duration -= (long)e.NewValue - (long)e.OldValue;
            if (!config._isPartOfAction)
            {
                EditingViewSolution.Current.History.Commit();
            }
            // Set only after an actual change to the item, so the project is marked dirty whether
            // or not the change was recorded inside a drag action.
            ProjectManager.Instance.IsProjectModified = true;
        }

        private static void OnEndTimeChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            ObservableCollection<TrackViewModel> selectTracks = EditingViewSolution.EditViewModel.CurrentTimeline.SelectTracks;
            if (selectTracks.Count != 1)
            {
                return;
            }

            TrackViewModel track = selectTracks[0];
            if (track.Children.Count <= 0)
            {
                return;
            }

            EffectItemViewModel effectitem = track.Children[0] as EffectItemViewModel;
            if (effectitem == null)
            {
                return;
            }
            // The wanted duration is the new end minus the item's current start. For example, end
            // 600 with start 150 gives 450. If the item already has that duration, the method
            // returns before any history entry or modified flag is written.
            if (effectitem.Duration == (long)e.NewValue - effectitem.StartTime)
            {
                return;
            }
            TrackerViewModel config = (TrackerViewModel)d;
            if (!config._isPartOfAction)
            {
                EditingViewSolution.Current.History.Start("Fixed Area time");
            }
            effectitem.Duration = (long)e.NewValue - effectitem.StartTime;
            if (!config._isPartOfAction)
            {
                EditingViewSolution.Current.History.Commit();
            }
            ProjectManager.Instance.IsProjectModified = true;
        }

        #endregion

        /// <summary>
        /// Gets the max time.
        /// </summary>
        /// <value>The max time.</value>
        public long MaxTime
        {
            // Read live from the current timeline. Reset raises a change for it so that bindings
            // fetch it again.
            get
            {
                return EditingViewSolution.EditViewModel.CurrentTimeline.Duration;

            }
        }


        /// <summary>
        /// Gets a value indicating whether this instance is tracking.
        /// </summary>
        /// <value><c>true</c> if this instance is tracking; otherwise, <c>false</c>.</value>
        public bool IsTracking
        {
            get
            {
                // Reflects whether the edit view model reports a run in progress, which is
                // separate from the IsIdle dependency property.
                return EditingViewSolution.EditViewModel.IsTracking;
            }
        }

        /// <summary>
        /// Gets the frame rate.
        /// </summary>
        /// <value>The frame rate.</value>
        public double FrameRate
        {
            get
            {
                // Taken from the current project setting on each read. Reset raises a change so
                // that bindings refresh it.
                return EditingViewSolution.Current.Setting.FrameRate.DoubleValue;
            }
        }


        /// <summary>
        /// Gets or sets the minimum face tracking border.
        /// </summary>
        /// <value>
        /// The minimum face tracking border.
        /// </value>
        public int MinFaceTrackingBox
        {
            get { return (int)GetValue(MinFaceTrackingBoxProperty); }
            internal set { SetValue(MinFaceTrackingBoxProperty, value); }
        }

        private static void OnMinFaceTrackingBoxChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            // Nothing is applied while the preview view is null. A value equal to the saved one is
            // neither resent nor saved, which keeps the constructor's load from writing back.
            if (EditingViewSolution.PreivewView != null &&
                (int)e.NewValue != EditingSolution.Configuration.Editing.MinFaceTrackingBox)
            {
                (EditingViewSolution.PreivewView as PreviewViewModel).MinFaceTrackingBox = (int)e.NewValue;

                EditingSolution.Configuration.Editing.MinFaceTrackingBox = (int)e.NewValue;
                EditingSolution.Configuration.Save();
            }
        }



        #region MyRegion

        /// <summary>
        /// Gets the command for tracking.
        /// </summary>
        /// <value>The command for tracking.</value>
        public ICommand TrackingCommand
        {
            get
            {
                // Created on first access and reused afterwards. The parameter is cast to
                // TrackingType, so the command must be bound with a TrackingType parameter, and
                // its can-execute test always returns true.
                if (_trackingCommand == null)
                {
                    _trackingCommand = new DelegateCommand<object>(param =>
                        {
                            StartTracking((TrackingType)param);
                        },
                    param =>
                    {
                        return true;
                    });
                }
                return _trackingCommand;
            }
        }
        /// <summary>
        /// Takes one of three paths. It returns if the timeline refuses tracking. If idle, it
        /// starts a run of the requested type. If a run is in progress, it stops that run, unless a
        /// stop is already pending or the request is a one-frame step in segment tracking.
        /// </summary>
        public void StartTracking(TrackingType trackingType)
        {
            if (!EditingViewSolution.EditViewModel.CurrentTimeline.CanTacking(true))
            {
                return;
            }
            // When idle, with the playhead at the timeline's end and a direction that is not
            // backward, the request is handed straight to the timeline. CurrentTrackingType,
            // IsIdle and the stop flag are then left unchanged.
            if (!IsTracking &&
                EditingViewSolution.EditViewModel.CurrentTimeline.Duration == EditingViewSolution.EditViewModel.CurrentTimeline.CurrentTime &&
                (trackingType != TrackingType.TrackingBackward &&
                trackingType != TrackingType.TrackingBackwardOneFrame))
            {
                EditingViewSolution.EditViewModel.CurrentTimeline.StartTracking(trackingType);
                return;
            }


            if (!IsTracking)
            {
                // Inside this branch IsTracking is false, so this sets IsIdle to false on the edit
                // view model's tracker panel, marking the panel busy before the run starts.
                EditingViewSolution.EditViewModel.TrackerViewModel.IsIdle = IsTracking;
            }

            // IsTracking is read again from the edit view model instead of being cached, so this
            // branch follows the same state that the previous check saw.
            if (!IsTracking)
            {
                CurrentTrackingType = trackingType;
                _isStopingTracking = false;
                EditingViewSolution.EditViewModel.CurrentTimeline.StartTracking(trackingType);

            }
            else
            {
                //while tracking, we just pause current tracking.
                if (!_isStopingTracking)
                {
                    bool needStop = true;

                    // For segment tracking, a one-frame request does not stop the current run, so
                    // it sets neither _isStopingTracking nor the wait cursor and a later stop
                    // request still stops it.
                    if (_trackingMethod == TrackingMethod.SegmentTracking)
                    {
                        if (trackingType == TrackingType.TrackingBackwardOneFrame ||
                        trackingType == TrackingType.TrackingForwardOneFrame)
                        {
                            needStop = false;
                        }
                    }

                    if (needStop)
                    {
                        // The flag makes StopTracking run once per run. The wait cursor and the
                        // flag stay until MotionTrackerChanged receives a cancel or complete
                        // status, and FileCleared and FileImported also reset the flag.
                        _isStopingTracking = true;
                        Mouse.OverrideCursor = Cursors.Wait;
                        EditingViewSolution.EditViewModel.CurrentTimeline.StopTracking();
                    }
                }
            }
        }

        /// <summary>
        /// while mt engine tracking completed, we process some once setting.
        /// </summary>
        /// <param name="args">The <see cref="SelleVan.Movie.Interface.MotionTrackerChangedEventArgs"/> instance containing the event data.</param>
        private void MotionTrackerChanged(MotionTrackerChangedEventArgs args)
        {
            // Status from a run of another tracking method is ignored, so this instance's cursor,
            // flags and panels are not touched.
            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            //sometimes we break tracking manually and then engine notify complete, it caused a tracking overlap,so add a filter.
            if ((args.Status == MotionTrackerStatus.TrackCanceled || args.Status == MotionTrackerStatus.TrackCompleted))
            {
                // A finished or cancelled run clears the wait cursor and the pending-stop flag,
                // allows track mode switching again, and makes every track on the current timeline
                // editable.
                Mouse.OverrideCursor = null;
                _isStopingTracking = false;
                CanSwitchTrackMode = true;
                foreach (TrackViewModel track in EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks())
                {
                    track.IsTrackEditable = true;
                }

                //when one frame, don't hide tracking panel.
                if (EditingSolution.TrackingMethod != TrackingMethod.SegmentTracking &&
                CurrentTrackingType != TrackingType.TrackingBackwardOneFrame &&
                CurrentTrackingType != TrackingType.TrackingForwardOneFrame)
                {
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsTrackingOptionExpanded = false;
                }
                // Reset after every finished or cancelled run, so StartTracking and this handler
                // see None until the next run sets a type.
                CurrentTrackingType = TrackingType.None;
            }
            else
            {
                // A started status that arrives while the edit view model does not report tracking
                // leads to a full run through StartTracking, which applies the same timeline check
                // and end-of-timeline rule as a user request.
                if (args.Status == MotionTrackerStatus.TrackStarted &&
                    !IsTracking)
                {
                    StartTracking(TrackingType.TrackingAll);
                }
            }
        }

        #endregion

        /// <summary>
        /// handles the actions of loaded.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                // A new command is created on each read. It simply forwards the element passed as
                // its parameter to OnLoaded.
                return new DelegateCommand<object>(OnLoaded);
            }
        }

        /// <summary>
        /// The parameter must be the panel's FrameworkElement, because it is cast directly. Both
        /// editors are optional and are hooked only if FindName returns a ValueEditor.
        /// </summary>
        protected void OnLoaded(
          object sender)
        {
            // Each load adds these three subscriptions, and OnUnLoaded removes them.
            EditingSolution.GetEvent<FileClearedEvent>().Subscribe(FileCleared);
            EditingSolution.GetEvent<FileImportedEvent>().Subscribe(FileImported);
            EditingSolution.GetEvent<MovieSelectedChangedEvent>().Subscribe(HandleMovieSelectedChanged);

            FrameworkElement frameElement = (FrameworkElement)sender;
            ValueEditor startTimeEditor = frameElement.FindName("StartTimeEditor") as ValueEditor;
            ValueEditor endTimeEditor = frameElement.FindName("EndTimeEditor") as ValueEditor;
            if (startTimeEditor != null)
            {
                startTimeEditor.ValueDragStarted += OnValueDragStarted;
                startTimeEditor.ValueDragCompleted += OnValueDragCompleted;
            }
            if (endTimeEditor != null)
            {
                endTimeEditor.ValueDragStarted += OnValueDragStarted;
                 endTimeEditor.ValueDragCompleted += OnValueDragCompleted;
            }

        }


        /// <summary>
        /// handles the actions of unloaded.
        /// </summary>
        public ICommand UnLoadedCommand
        {
            get
            {
                // Like LoadedCommand, this builds a new command each time and forwards the element
                // to OnUnLoaded.
                return new DelegateCommand<object>(OnUnLoaded);
            }
        }

        /// <summary>
        /// handle the action of unloaded
        /// </summary>
        protected void OnUnLoaded(
            object sender)
        {
            // Removes the same handlers that OnLoaded added, using the same element names, so the
            // drag hooks added on load are the ones detached here.
            EditingSolution.GetEvent<FileClearedEvent>().Unsubscribe(FileCleared);
            EditingSolution.GetEvent<FileImportedEvent>().Unsubscribe(FileImported);
            EditingSolution.GetEvent<MovieSelectedChangedEvent>().Unsubscribe(HandleMovieSelectedChanged);

            FrameworkElement frameElement = (FrameworkElement)sender;
            ValueEditor startTimeEditor = frameElement.FindName("StartTimeEditor") as ValueEditor;
            ValueEditor endTimeEditor = frameElement.FindName("EndTimeEditor") as ValueEditor;
            if (startTimeEditor != null)
            {
                startTimeEditor.ValueDragStarted -= OnValueDragStarted;
                startTimeEditor.ValueDragCompleted -= OnValueDragCompleted;
            }
            if (endTimeEditor != null)
            {
                endTimeEditor.ValueDragStarted -= OnValueDragStarted;
                endTimeEditor.ValueDragCompleted -= OnValueDragCompleted;
            }
        }

        /// <summary>
        /// while clear files, we clear configuration at the same time.
        /// </summary>
        /// <param name="args">The <see cref="SelleVan.Assets.Interface.FileClearedEventArgs"/> instance containing the event data.</param>
        private void FileCleared(FileClearedEventArgs args)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }
            // The flag spans the shape reset so OnTrackerShapeChanged skips the preview update. It
            // is cleared again at the end, so later shape changes reach the preview.
            _isClearing = true;
            CurrentTrackerShape = TrackerShape.None;
            _isStopingTracking = false;

            // Setting None still pushes None to the preview, because the TrackAreaAction setter
            // always forwards its value.
            this.TrackAreaAction = TrackAreaAction.None;
            _isClearing = false;
        }

        /// <summary>
        /// when importing files, we show tracker block as default for tracking.
        /// </summary>
        /// <param name="args">The <see cref="SelleVan.Assets.Interface.FileImportedEventArgs"/> instance containing the event data.</param>
        private void FileImported(FileImportedEventArgs args)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            // Because no clear is in progress, this Rectangle shape reaches the preview. Together
            // with AddArea it readies the panel for drawing a new area on the imported file.
            CurrentTrackerShape = TrackerShape.Rectangle;
            this.TrackAreaAction = TrackAreaAction.AddArea;

            // Setting Normal also switches the preview's player mode to PM_PREVIEW through the
            // TrackStep setter.
            TrackStep = TrackStep.Normal;
            VOSObjectImage = null;
            IsPlaying = false;
            IsIdle = true;
            _isStopingTracking = false;
        }

        private void OnValueDragStarted(object sender, RoutedEventArgs e)
        {
            // Opens one history action covering the whole drag, and sets the flag so that the
            // StartTime and EndTime callbacks neither open nor commit their own.
            _isPartOfAction = true;
            EditingViewSolution.Current.History.Start("Fixed Area time");
        }

        private void OnValueDragCompleted(object sender, RoutedEventArgs e)
        {
            // Commits the drag's single action before clearing the flag. Any value change after
            // this point records its own action.
            EditingViewSolution.Current.History.Commit();
            _isPartOfAction = false;
        }

        private void HandleMovieSelectedChanged(MovieSelectedChangedEventArgs args)
        {
            // The work is queued on the dispatcher at Normal priority, so it runs after the
            // current handler has returned and reads the timeline selection as it stands at that
            // time.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                TimelineViewModel timeline = EditingViewSolution.EditViewModel.CurrentTimeline;
                TrackViewModel track = null;


                // The track comes from the first selected item's parent track, or else from the
                // first selected track. When neither selection has entries, the panel is left as
                // it is.
                if (timeline.SelectItems != null &&
                    timeline.SelectItems.Count > 0)
                {
                    track = timeline.SelectItems[0].ParentTrack;
                }
                else if (timeline.SelectTracks != null &&
                    timeline.SelectTracks.Count > 0)
                {
                    track = timeline.SelectTracks[0];
                }

                if (track != null)
                {
                    OptionTitle = MTResources.Strings.GetString("idsTrackingOptions");
                    // With several tracks selected the panel shows a generic title and stays idle.
                    // When the chosen track is a motion tracking track, it also collapses the
                    // option section and leaves fixed-area mode.
                    if (timeline.SelectTracks.Count > 1)
                    {
                        IsIdle = true;

                        Title = MTResources.Strings.GetString("EditingUI.MultipleTrackers");
                        if (track is MotionTrackingTrackViewModel)
                        {
                            IsTrackingOptionExpanded = false;
                            IsFixedArea = false;//when multiple track


                        }
                    }
                    else if (timeline.SelectTracks.Count == 1)
                    {
                        // The title is written to the edit view model's tracker panel, while the
                        // other values are set on this instance.
                        EditingViewSolution.EditViewModel.TrackerViewModel.Title = track.Name;
                        IsIdle = true;
                        track.IsHighLight = false;
                        if (track is MotionTrackingTrackViewModel)
                        {

                            // For a fixed-area track, the option title, shape and time range are
                            // taken from the track. The times come from its first effect item, so
                            // start 200 and duration 300 give EndTime 500. Both change callbacks
                            // then find the item already matching and return without writing
                            // history.
                            if (track.IsFixedArea)
                            {
                                OptionTitle = MTResources.Strings.GetString("EditingUI.AreaOption");
                                IsFixedArea = true;

                                CurrentTrackerShape = (TrackerShape)track.DataModel.DefaultShape;
                                if (track.Children.Count > 0)
                                {
                                    EffectItemViewModel effectItem = track.Children[0] as EffectItemViewModel;
                                    if (effectItem != null)
                                    {
                                        StartTime = effectItem.StartTime;
                                        EndTime = effectItem.StartTime + effectItem.Duration;
                                    }
                                }
                            }
                            else
                            {
                                IsFixedArea = false;
                            }
                            // These reflect the track's geometry, scale flag and moderate value.
                            // Setting IsScaleUsed and Moderate to new values also sends them to
                            // the timeline through their change callbacks.
                            IsCircle = (track as MotionTrackingTrackViewModel).TrackerShape == TLGeometry.Circle;
                            IsRectangle = (track as MotionTrackingTrackViewModel).TrackerShape == TLGeometry.Rectangle;
                            IsScaleUsed = (track as MotionTrackingTrackViewModel).IsTrackerScaleUsed;
                            Moderate = (track as MotionTrackingTrackViewModel).TrackerModerate;
                            return;
                        }
                        else
                        {
                            // Any selected track that is not a motion tracking track is handled as
                            // a segment tracking track, and only its moderate value is shown.
                            Moderate = (track as SegmentTrackingTrackViewModel).TrackerModerate;

                        }



                    }
                }




            }), System.Windows.Threading.DispatcherPriority.Normal);

        }

        /// <summary>
        /// Starts as AddArea, so a fresh panel is ready to draw a tracking area.
        /// </summary>
        TrackAreaAction _trackAreaAction = TrackAreaAction.AddArea;

        /// <summary>
        /// Gets or sets the track area action.
        /// </summary>
        /// <value>The track area action.</value>
        public TrackAreaAction TrackAreaAction
        {
            get { return _trackAreaAction; }
            set
            {
                // A change notification is raised only when the value differs, but the value is
                // always pushed to the preview, so the preview is brought back in step even on a
                // repeated value.
                if (_trackAreaAction != value)
                {
                    _trackAreaAction = value;
                    OnPropertyChanged("TrackAreaAction");
                }
                (EditingViewSolution.PreivewView as PreviewViewModel).TrackAreaAction = value;
            }
        }

        bool _canAddEffect;

        /// <summary>
        /// Gets or sets a value indicating whether this instance can add effect.
        /// </summary>
        /// <value><c>true</c> if this instance can add effect; otherwise, <c>false</c>.</value>
        public bool CanAddEffect
        {
            get { return _canAddEffect; }
            set
            {
                // Raises a change on every assignment, including an unchanged one.
                _canAddEffect = value;
                OnPropertyChanged("CanAddEffect");
            }
        }

        bool _canFinishEditing;

        /// <summary>
        /// Gets or sets a value indicating whether this instance can finish editing.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can finish editing; otherwise, <c>false</c>.
        /// </value>
        public bool CanFinishEditing
        {
            get { return _canFinishEditing; }
            set
            {
                // Like CanAddEffect, this notifies on every set without comparing values.
                _canFinishEditing = value;
                OnPropertyChanged("CanFinishEditing");
            }
        }

        bool _isSegmentEditing;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is area editing.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is area editing; otherwise, <c>false</c>.
        /// </value>
        public bool IsSegmentEditing
        {
            get { return _isSegmentEditing; }
            set
            {
                // Notifies only on a real change. Reset sets this to true only for segment
                // tracking.
                if (_isSegmentEditing != value)
                {
                    _isSegmentEditing = value;
                    OnPropertyChanged("IsSegmentEditing");
                }
            }
        }

        bool _vosNotEditable;

        /// <summary>
        /// Gets or sets a value indicating whether [contour not editable].
        /// </summary>
        /// <value>
        /// <c>true</c> if [contour not editable]; otherwise, <c>false</c>.
        /// </value>
        public bool VOSNotEditable
        {
            get { return _vosNotEditable; }
            set
            {
                // Notifies only on a real change. Reset sets it back to false.
                if (_vosNotEditable != value)
                {
                    _vosNotEditable = value;
                    OnPropertyChanged("VOSNotEditable");
                }
            }
        }

        TrackStep _trackStep;
        /// <summary>
        /// True from the moment StartTracking asks the timeline to stop until a cancel or complete
        /// status arrives, or until the file is cleared or imported. While it is set, further stop
        /// requests are ignored.
        /// </summary>
        bool _isStopingTracking;

        /// <summary>
        /// Gets or sets the track step.
        /// </summary>
        /// <value>The track step.</value>
        public TrackStep TrackStep
        {
            get { return _trackStep; }
            set
            {
                // Each assignment is sent to the current movie's timeline and sets the preview's
                // player mode: Normal maps to PM_PREVIEW and every other step maps to PM_EDIT.
                _trackStep = value;
                (EditingViewSolution.Current.Movie as Timeline).TrackStep = value;
                (EditingViewSolution.PreivewView as PreviewViewModel).SetVOSPlayerMode(_trackStep == TrackStep.Normal ? MFEditing.PlayerMode.PM_PREVIEW : MFEditing.PlayerMode.PM_EDIT);
                OnPropertyChanged("TrackStep");
            }

        }

        BitmapSource _vosObjectImage;

        /// <summary>
        /// Gets or sets the VOS object image.
        /// </summary>
        /// <value>The VOS object image.</value>
        public BitmapSource VOSObjectImage
        {
            get { return _vosObjectImage; }
            set
            {
                // Notifies only when a different image object is assigned. Assigning null clears
                // the displayed image.
                if (_vosObjectImage != value)
                {
                    _vosObjectImage = value;
                    OnPropertyChanged("VOSObjectImage");
                }

            }
        }

        /// <summary>
        /// Returns the panel to its starting state for the current tracking method: area adding,
        /// normal step, no image, idle, and no effect or finish actions. MaxTime and FrameRate are
        /// computed on read, so their change notifications are raised here to refresh bindings.
        /// </summary>
        public void Reset()
        {
            this.TrackAreaAction = TrackAreaAction.AddArea;

            TrackStep = TrackStep.Normal;
            VOSObjectImage = null;
            IsIdle = true;

            // Mode switching is allowed for every method except VOS tracking. For VOS tracking it
            // is allowed only once an MT project path is set.
            CanSwitchTrackMode = _trackingMethod != TrackingMethod.VOSTracking || !string.IsNullOrEmpty(EditingSolution.MTProjectPath);
            VOSNotEditable = false;
            CanAddEffect = false;
            CanFinishEditing = false;
            IsSegmentEditing = _trackingMethod == TrackingMethod.SegmentTracking;


            OnPropertyChanged("MaxTime");
            OnPropertyChanged("FrameRate");
        }

        /// <summary>
        /// Refreshes the VOS object image.
        /// </summary>
        /// <param name="imageData">The image data.</param>
        public void RefreshVOSObjectImage(MFEditing.ImageData imageData)
        {
            // Each size field is cast to int. Either dimension being zero returns early and leaves
            // the previous image in place.
            int width = (int)imageData.width;
            int height = (int)imageData.height;
            int stride = (int)imageData.stride;
            double dpiX = 96;
            double dpiY = 96;
            if (width == 0 || height == 0)
            {
                return;
            }

            // The pixels are read as Bgra32 at 96 dpi, 4 bytes per pixel, with stride giving the
            // bytes per row. A 100-pixel-wide image therefore needs a stride of at least 400.
            VOSObjectImage = BitmapSource.Create(width, height, dpiX, dpiY, PixelFormats.Bgra32, null, imageData.pData, stride);
        }

        public void EmptyVOSObjectImage()
        {
            // Clears the image only when one exists, so nothing is notified when the image is
            // already empty.
            if (VOSObjectImage != null)
            {
                VOSObjectImage = null;

            }
        }

    }
}
