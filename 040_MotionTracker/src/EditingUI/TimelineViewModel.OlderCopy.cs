/*
 * Presents a Timeline model to a WPF view as a tree of track and item view models, and routes
 * commands, selection, clipboard, zoom and cursor state between that view, the model and the
 * editing event bus. The constructor mirrors the model's tracks into Children and subscribes to
 * model and bus events, and Dispose removes the track, model, bus and file-watcher subscriptions
 * again. Commands are registered each time LoadedCommand runs and unregistered on UnLoadedCommand;
 * the UI helpers and named parts found on load exist only between those two calls. Edits are
 * wrapped in UndoHistory Start/Commit pairs whose callback notifies the editing solution. Zoom,
 * cursor time and the mark range are properties whose setters or change callbacks push values back
 * into the model and publish bus events.
 */
namespace MotionTracker.EditingUI
{
    using MotionTracker.MTResources;
    using MotionTracker.EditingView;
    using NEEPro;
    using SelleVan.AssetsManager;
    using SelleVan.Common;
    using SelleVan.Editing;
    using SelleVan.Editing.Extensions;
    using SelleVan.Editing.Extensions.AdvMode;
    using SelleVan.Editing.Interface;
    using SelleVan.EffectProperties.Interface;
    using SelleVan.Preview.Interface;
    using SelleVan.Utilities.UndoRedo;
    using SelleVan.Assets.Interface;
    using SelleVan.MovieOption.Interface;
    using SelleVan.Movie.Interface;
    using MFEditing;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Documents;
    using System.Windows.Threading;
    using System.Windows.Input;
    using PlacementMode = System.Windows.Controls.Primitives.PlacementMode;

    public partial class TimelineViewModel : TreeViewItemViewModel, IMagneticObject<long>, IMovieView
    {
        /// <summary>
        /// Items currently selected on the timeline. The selection helpers (SetSelector,
        /// AddSelector, ClearAllSelectors) maintain it, and many command predicates treat its first
        /// entry as the representative item.
        /// </summary>
        private ObservableCollection<VisualItemViewModel> _selectItems;
        /// <summary>
        /// Tracks currently selected. Changes publish MovieSelectedChangedEvent through
        /// SelectTracks_CollectionChanged. The first entry is the master when effect properties are
        /// mirrored, and the target of StartMotionTracking.
        /// </summary>
        private ObservableCollection<TrackViewModel> _selectTracks;
        /// <summary>
        /// Clipboard for item copy and cut. It is keyed by the track view model the items came
        /// from, and each list holds clones whose StartTime was rebased so the leftmost copied item
        /// starts at 0. PasteVisualItems clones these again, so one copy can be pasted many times.
        /// </summary>
        private Dictionary<TrackViewModel, List<VisualItem>> _copyItems;
        /// <summary>
        /// Clipboard for keyframe copy and cut, filled from the selected effect item's
        /// GetSelectedKeyFrames. IsPasteItemsEnable reads it only when _copyFormat is Keyframes.
        /// </summary>
        private Dictionary<EffectItem, IList<KeyFrame>> _copyKeyframes;

        /// <summary>
        /// Sets defaults, wraps each existing model track in a view model, then subscribes to model
        /// and bus events. The track loop runs before the CollectionChanged subscription, so tracks
        /// present now are added once here, and later tracks arrive through
        /// TimelineViewModel_CollectionChanged.
        /// </summary>
        public TimelineViewModel(Timeline timeline)
            : base(null)
        {
            _height = TrackHeight.LargeTrackHeight;
            _uiEnabled = true;
            // Starts at -1 until AddNarrationItem stores a real recording offset.
            _timelinePosBeforeAudioRecording = -1;
            _isMagnetSelected = true;

            // Holds the previous cursor value. OnCurrentTimeChanged overwrites it on every change,
            // so -1 is seen only before the first change.
            preCurrentTime = -1;
            _autoTrackChildren = new ObservableCollection<TreeViewItemViewModel>();

            _model = timeline;
            // Timeline_LoadCompleted removes this handler itself after the first load, which makes
            // this a one-shot subscription.
            _model.ProjectLoadCompleted += Timeline_LoadCompleted;
            #region Initialize Properties

            // The selection and clipboard collections are created before any handler is attached,
            // so the null checks further down find them set.
            _selectItems = new ObservableCollection<VisualItemViewModel>();
            _selectTracks = new ObservableCollection<TrackViewModel>();
            _copyItems = new Dictionary<TrackViewModel, List<VisualItem>>();
            _copyKeyframes = new Dictionary<EffectItem, IList<KeyFrame>>();

            #endregion Initialize Properties

            #region Initialize tracksVM

            TrackViewModel tkVM;

            // Each model track gets one TrackViewModel, appended in model order so Children index
            // i matches ReadOnlyTracks index i. The CollectionChanged handler relies on that
            // alignment when it inserts and removes by index.
            foreach (var track in timeline.ReadOnlyTracks)
            {
                tkVM = ViewModelCreater.CreateTrackViewModel(track, this);
                this.Children.Add(tkVM);
            }
            timeline.ReadOnlyTracks.CollectionChanged += TimelineViewModel_CollectionChanged;
            #endregion //Initialize tracksVM

            // TrackHeight is the height that TimelineViewModel_CollectionChanged gives new track
            // view models, and it is separate from Height. The Height setter writes to the model
            // only when the values differ, so copying timeline.Height here leaves an equal model
            // value untouched.
            TrackHeight = TrackHeight.LargeTrackHeight;
            Height = timeline.Height;

            timeline.PropertyChanged += timeline_PropertyChanged;
            timeline.TimelineChanged += timeline_TimelineChanged;
            timeline.OutOfLimitationObjectsHandler += timeline_OutOfLimitationObjects;
            // Bus subscriptions. Dispose removes each of these with a matching Unsubscribe.
            EditingSolution.GetEvent<EditingStatusChangedEvent>().Subscribe(HistoryPropertyChanged);
            EditingSolution.GetEvent<TimelineActionEvent>().Subscribe(HandleTimelineActionEvent, true);
            EditingSolution.GetEvent<PlaybackTimeChangedEvent>().Subscribe(HandlePlaybackTimeChangedAction);
            EditingSolution.GetEvent<MovieOptionChangedEvent>().Subscribe(HandleMovieOptionChangedEvent);
            EditingSolution.GetEvent<AssetDeleteEvent>().Subscribe(HandleAssetDeleteEvent);
            EditingSolution.GetEvent<AssetChangedEvent>().Subscribe(HandleAssetChangedEvent);
            EditingSolution.GetEvent<PropertyValueChangeEvent>().Subscribe(HandlePropertyChangedEvent);
            EditingSolution.GetEvent<MotionTrackerChangedEvent>().Subscribe(MotionTrackerChanged);
            EditingSolution.GetEvent<LibraryLoadedEvent>().Subscribe(LibraryLoadedFinished);
            EditingSolution.GetEvent<FileImportedEvent>().Subscribe(FileImported);

            if (_selectItems != null)
            {
                _selectItems.CollectionChanged += SelectItems_CollectionChanged;
            }
            if (_selectTracks != null)
            {
                _selectTracks.CollectionChanged += SelectTracks_CollectionChanged;
            }

            //register to listen to the media file changed event
            FileWatcher.Instance.FileChanged += OnMediaFileChanged;

            // Seeds AutoTrackChildren with a default track built by the model. FileImported
            // repeats the same check and also raises a change notification for the collection.
            if (AutoTrackChildren.Count == 0)
            {
                AutoTrackChildren.Add(ViewModelCreater.CreateTrackViewModel(_model.CreateAutoModeDefaultTrack(), this));
            }
        }

        /// <summary>
        /// Only refreshes the main window's export button. When the main window is not a
        /// MainWindow, the cast yields null and nothing happens.
        /// </summary>
        private void LibraryLoadedFinished(LibraryLoadedEventArgs obj)
        {
            var window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.UpdateExportButtonStatus();
            }
        }

        /// <summary>
        /// Resets the editor for a newly imported file. It ensures the auto-mode track exists,
        /// moves the cursor to 0, selects the first track and switches to auto tracking mode. It
        /// then zooms fully out, and when there is no project path or no mark range yet, it sets
        /// the marks to span the whole timeline.
        /// </summary>
        private void FileImported(FileImportedEventArgs args)
        {
            if (AutoTrackChildren.Count == 0)
            {
                AutoTrackChildren.Add(ViewModelCreater.CreateTrackViewModel(_model.CreateAutoModeDefaultTrack(), this));
                OnPropertyChanged("AutoTrackChildren");
            }
            // Cleared before CurrentTime is set, so that OnCurrentTimeChanged publishes
            // MovieTimeShowChangedEvent for this jump to 0. That event is suppressed while
            // _playingSeek is true.
            _playingSeek = false;
            this.CurrentTime = 0;
            this.SelectTracks.Clear();
            this.ClearAllSelectors();
            if (Children.Count >0 && (Children[0] is TrackViewModel))
                ((Children[0] as TrackViewModel).IsSelected) = true;

            EditingView.EditingViewSolution.EditViewModel.TrackerViewModel.TrackMode = TrackMode.Auto;
            // MinZoom is the lowest zoom-bar exponent, so this shows the widest view. With the
            // default MinZoom of -10, Zoom becomes 2^-10.
            ZoomBarValue = MinZoom;
            // MarkIn is written before MarkOut, so it is clamped against the old MarkOut. MarkOut
            // is then held to at least MarkIn + 1, so a timeline with Duration 0 ends up with
            // MarkOut = 1.
            if (String.IsNullOrEmpty(EditingSolution.MTProjectPath) || (MarkIn == 0 && MarkOut == 0))
            {
                this.MarkIn = 0;
                this.MarkOut = this.Duration;
            }

            var window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.UpdateExportButtonStatus();
            }
        }

        /// <summary>
        /// A new DelegateCommand is built on every read. Its parameter goes to OnTimelineLoaded,
        /// which expects the timeline FrameworkElement and looks up its named parts.
        /// </summary>
        public ICommand LoadedCommand
        {
            get { return new DelegateCommand<Object>((Object sender) => OnTimelineLoaded(sender)); }
        }

        /// <summary>
        /// Counterpart of LoadedCommand. It hands its parameter to OnTimelineUnLoaded, which
        /// unregisters the commands and detaches the UI helpers.
        /// </summary>
        public ICommand UnLoadedCommand
        {
            get { return new DelegateCommand<Object>((Object sender) => OnTimelineUnLoaded(sender)); }
        }

        #region IDisposeable members

        /// <summary>
        /// Disposes the track view models, then detaches the handlers on the selection collections,
        /// the model, the event bus and the file watcher, and empties both clipboards. The base
        /// class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Walking backwards keeps RemoveAt from shifting children that have not been
                // visited yet. Each child is disposed before it leaves the collection.
                for (var i = this.Children.Count - 1; i >= 0; i--)
                {
                    this.Children[i].Dispose();
                    this.Children.RemoveAt(i);
                }

                if (_selectItems != null)
                {
                    _selectItems.CollectionChanged -= SelectItems_CollectionChanged;
                    ClearAllSelectors();
                }
                if (_selectTracks != null)
                {
                    _selectTracks.CollectionChanged -= SelectTracks_CollectionChanged;
                }

                if (_model != null)
                {
                    _model.PropertyChanged -= timeline_PropertyChanged;
                    _model.TimelineChanged -= timeline_TimelineChanged;
                    _model.OutOfLimitationObjectsHandler -= timeline_OutOfLimitationObjects;
                    _model.ReadOnlyTracks.CollectionChanged -= TimelineViewModel_CollectionChanged;
                }

                EditingSolution.GetEvent<EditingStatusChangedEvent>().Unsubscribe(HistoryPropertyChanged);
                EditingSolution.GetEvent<TimelineActionEvent>().Unsubscribe(HandleTimelineActionEvent);
                EditingSolution.GetEvent<PlaybackTimeChangedEvent>().Unsubscribe(HandlePlaybackTimeChangedAction);
                EditingSolution.GetEvent<MovieOptionChangedEvent>().Unsubscribe(HandleMovieOptionChangedEvent);
                EditingSolution.GetEvent<AssetDeleteEvent>().Unsubscribe(HandleAssetDeleteEvent);
                EditingSolution.GetEvent<AssetChangedEvent>().Unsubscribe(HandleAssetChangedEvent);
                EditingSolution.GetEvent<PropertyValueChangeEvent>().Unsubscribe(HandlePropertyChangedEvent);
                EditingSolution.GetEvent<MotionTrackerChangedEvent>().Unsubscribe(MotionTrackerChanged);
                EditingSolution.GetEvent<LibraryLoadedEvent>().Unsubscribe(LibraryLoadedFinished);
                EditingSolution.GetEvent<FileImportedEvent>().Unsubscribe(FileImported);

                FileWatcher.Instance.FileChanged -= OnMediaFileChanged;

                this._copyItems.Clear();
                this._copyKeyframes.Clear();
            }

            base.Dispose(disposing);
        }

        #endregion IDisposeable members

        #region Model changed handlers

        /// <summary>
        /// Handles the end of a tracking run, successful or failed; other statuses are ignored. In
        /// auto mode it stops the face tracker, collects the model's result rectangle and switches
        /// to manual mode. In every mode it clears the tracking flag, re-enables OK, refreshes
        /// export and re-queries the remove-track commands. After a track-all run it also seeks the
        /// preview back to MotionTrackStartTime.
        /// </summary>
        private void MotionTrackerChanged(MotionTrackerChangedEventArgs args)
        {
            if (args.Status == MotionTrackerStatus.TrackerFinish || args.Status == MotionTrackerStatus.TrackFail)
            {
                if (EditingViewSolution.EditViewModel.TrackerViewModel.TrackMode == TrackMode.Auto)
                {
                    _model.StopAutoTracking(TrackerType.FaceTracker);
                    // A result with zero or negative width or height leaves the preview's track
                    // area as it was.
                    TLRect autoTrackingRect = _model.AutoTrackingDone();
                    EditingViewSolution.EditViewModel.TrackerViewModel.TrackMode = TrackMode.Manual;

                    if (autoTrackingRect.width > 0 && autoTrackingRect.height > 0)
                    {
                        EditingViewSolution.PreivewView.SetTrackArea(autoTrackingRect);
                    }

                    EditingViewSolution.EditViewModel.TrackerViewModel.IsIdle = true;
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsPlaying = false;
                }

                EditingViewSolution.EditViewModel.IsTracking = false;
                var window = Application.Current.MainWindow as MainWindow;
                if (window != null)
                {
                    window.EnableOKButton(true);
                    window.UpdateExportButtonStatus();
                }
                UpdateRemoveTrackCommandStatus();

                // jump back to MotionTrackingStartTime after all tracks are tracked
                if (this.TrackingType == TrackingType.TrackingAll)
                {
                    EditingViewSolution.PreivewView.Seek(MotionTrackStartTime, false);
                }
            }
        }

        /// <summary>
        /// Re-evaluates CanExecute for the three track-removal commands. Their predicate reads the
        /// model's CanRemoveTrack, so call this after anything that changes the track set or the
        /// tracking state.
        /// </summary>
        private void UpdateRemoveTrackCommandStatus()
        {
            TimelineCommands.RemoveTrackCommand.RaiseCanExecuteChanged();
            TimelineCommands.RemoveSelectedTracksCommand.RaiseCanExecuteChanged();
            TimelineCommands.RemoveAllTracksCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs once, after the project finishes loading. It unsubscribes itself, selects the first
        /// track and restores the mark range. A non-zero engine MarkOut is converted, together with
        /// MarkIn, from engine durations into frame counts at the current frame rate; a zero
        /// MarkOut resets the range to 0..Duration.
        /// </summary>
        private void Timeline_LoadCompleted(object sender, EventArgs e)
        {
            _model.ProjectLoadCompleted -= Timeline_LoadCompleted;
            ClearAllSelectors();

            if (Children.Count > 0)
            {
                if (Children[0] is TrackViewModel)
                    (Children[0] as TrackViewModel).IsSelected = true;
            }

            if (_model.EngineTimeline.MarkOut != 0)
            {
                MarkIn = RefTime.DurationToFrameCount(_model.EngineTimeline.MarkIn, FrameRate);
                MarkOut = RefTime.DurationToFrameCount(_model.EngineTimeline.MarkOut, FrameRate);
            }
            else
            {
                this.MarkIn = 0;
                this.MarkOut = this.Duration;
            }

            var window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.UpdateExportButtonStatus();
            }
        }

        /// <summary>
        /// Only the step from UndoStarted to UndoCompleted refreshes the selection commands; every
        /// other status pair is ignored here.
        /// </summary>
        private void HistoryPropertyChanged(EditingStatusChangedEventArgs e)
        {
            if (e.OldStatus == EditingStatus.UndoStarted && e.NewStatus == EditingStatus.UndoCompleted)
            {
                UpdateSelectionCommands();
            }
        }

        /// <summary>
        /// Keeps Children index-aligned with the model's ReadOnlyTracks. Add and Replace build a
        /// view model for e.NewItems[0] with the current TrackHeight and insert it at
        /// NewStartingIndex. Remove and Replace dispose and drop the child at OldStartingIndex,
        /// Reset disposes every child, and Move is only logged. A Children notification follows
        /// every action.
        /// </summary>
        private void TimelineViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        TrackViewModel trackViewModel = ViewModelCreater.CreateTrackViewModel(e.NewItems[0] as Track, this);
                        trackViewModel.Height = TrackHeight;

                        this.Children.Insert(e.NewStartingIndex, trackViewModel);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        // The bounds check skips the removal when Children has no child at that
                        // index, instead of letting RemoveAt throw.
                        if (e.OldStartingIndex < this.Children.Count)
                        {
                            this.Children[e.OldStartingIndex].Dispose();
                            this.Children.RemoveAt(e.OldStartingIndex);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    for (int i = Children.Count - 1; i >= 0; i--)
                    {
                        this.Children[i].Dispose();
                        this.Children.RemoveAt(i);
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems.Count > 0)
                    {
                        if (e.OldStartingIndex < this.Children.Count)
                        {
                            this.Children[e.OldStartingIndex].Dispose();
                            this.Children.RemoveAt(e.OldStartingIndex);
                        }
                    }
                    if (e.NewItems.Count > 0)
                    {
                        TrackViewModel trackViewModel = ViewModelCreater.CreateTrackViewModel(e.NewItems[0] as Track, this);
                        trackViewModel.Height = TrackHeight;

                        this.Children.Insert(e.NewStartingIndex, trackViewModel);
                    }
                    break;

                case NotifyCollectionChangedAction.Move:
                    NVTrace.ErrorOutput("[TimeLineViewModel] TimelineTracks NotifyCollectionChangedAction.Move");
                    break;
            }

            this.OnPropertyChanged("Children");
        }

        /// <summary>
        /// Forwards every model property name as a change of this view model, so a binding to a
        /// property here with the same name as a model property refreshes. Height is also copied
        /// back from the model. A change of DurationWithInvisilbleItems clamps the cursor and
        /// refreshes the zoom bar, but only once TimelineEventHelper exists.
        /// </summary>
        private void timeline_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);

            if (string.Equals(e.PropertyName, "Height"))
            {
                // The Height setter writes to the model only when the values differ, so copying
                // the model height back here does not set off another round through this handler.
                this.Height = _model.Height;
            }
            if (string.Equals(e.PropertyName, "DurationWithInvisilbleItems"))
            {
                if (TimelineEventHelper != null)
                {
                    // GetScrollViewerTime turns the full duration into the last time the scroll
                    // viewer can show. A cursor beyond that time is moved back to it before the
                    // zoom bar is recomputed.
                    long viewEndTime = TimeLineConstant.GetScrollViewerTime(DurationWithInvisilbleItems, this.FrameRate);
                    if (viewEndTime < this.CurrentTime)
                    {
                        this.CurrentTime = viewEndTime;
                    }
                    TimelineEventHelper.UpdateZoomBar();
                }
            }
        }

        private static void timeline_OutOfLimitationObjects(object sender, EventArgs e)
        {
            StackPanel info = new StackPanel { Orientation = Orientation.Vertical };
            info.Children.Add(new TextBlock { Text = Strings.GetString("Vision.OutOfMemoryCaption"), FontSize = 14, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            info.Children.Add(new TextBlock { Text = Strings.GetString("Vision.OutOfMemoryMessage"), Margin = new Thickness(0, 20, 0, 0), TextWrapping = TextWrapping.Wrap });
        }

        /// <summary>
        /// Model changes replayed by undo or redo are ignored. A speed change refreshes the main
        /// playback unless a speed change is in progress (_isSpeedChanging). UpdateInfoLifeTime
        /// pauses playback first and then refreshes it.
        /// </summary>
        private void timeline_TimelineChanged(object sender, TimelineChangedEventArgs e)
        {
            if (UndoHistory.IsInUndoRedo)
                return;

            switch (e.Type)
            {
                case TimelineChangeAction.Speed:
                    if (!_isSpeedChanging)
                    {
                        EditingViewSolution.PreivewView.MainPlayback.Refresh();
                    }
                    break;
                case TimelineChangeAction.UpdateInfoLifeTime:
                    EditingViewSolution.PreivewView.MainPlayback.Pause();
                    EditingViewSolution.PreivewView.MainPlayback.Refresh();
                    break;
                default:
                    break;
            }
        }

        #endregion Model changed handlers

        #region Property changed handlers

        /// <summary>
        /// Keeps the cursor at the same moment when the frame rate changes. The frame count at the
        /// old rate becomes a duration through FrameCountToDuration, and goes back into a frame
        /// count at the new rate through DurationToFrameCount.
        /// </summary>
        private void UpdateCurrentTime(double oldFrameRate, double newFrameRate)
        {
            long currentTime = RefTime.FrameCountToDuration(this.CurrentTime, oldFrameRate);
            this.CurrentTime = RefTime.DurationToFrameCount(currentTime, newFrameRate);
        }

        /// <summary>
        /// Steps the zoom-bar exponent down by one, floored at MinZoom. With MinZoom -10, -4
        /// becomes -5. From -9.5 the step would reach -10.5, so the value becomes -10.
        /// </summary>
        public void DecreaseZoom()
        {
            double val = ZoomBarValue - 1 > MinZoom ? ZoomBarValue - 1 : MinZoom;
            ZoomBarValue = val;
        }

        /// <summary>
        /// Changes only the tool box's selection. The tool command predicates read
        /// _toolGroup.SelectedTool back, and _toolGroup is set in OnTimelineLoaded and cleared on
        /// unload.
        /// </summary>
        private void UpdateToolGroupStatus(ToolButtonValue selectedValue)
        {
            _toolGroup.SelectedTool = selectedValue;
        }

        /// <summary>
        /// Steps the zoom-bar exponent up by one, capped at 0, where Zoom is 2^0 = 1. From -3 it
        /// goes to -2. From -0.5 the step would reach 0.5, so it stops at 0.
        /// </summary>
        public void IncreaseZoom()
        {
            double val = ZoomBarValue + 1 > 0.0 ? 0.0 : ZoomBarValue + 1;
            ZoomBarValue = val;
        }

        /// <summary>
        /// Treats the parameter as a fraction of the zoom bar's range, parsed with the invariant
        /// culture. The value is MinZoom + (0 - MinZoom) * fraction, clamped to [MinZoom, 0]. With
        /// MinZoom -10, "0.5" gives -5 (Zoom 1/32) and "1.5" gives 5, which is clamped to 0. Text
        /// that does not parse leaves the zoom as it was, and the parameter must be non-null
        /// because ToString is called on it.
        /// </summary>
        private void SetZoom(object value)
        {
            double result;
            if (double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                const double max = 0;
                double min = MinZoom;

                double zoomBarValue = min + (max - min) * result;
                zoomBarValue = Math.Min(max, Math.Max(min, zoomBarValue));

                ZoomBarValue = zoomBarValue;
            }
        }

        #endregion Property changed handlers

        #region Command handlers

        /// <summary>
        /// Registers this instance's handlers for the shared TimelineCommands, each keyed by this
        /// object's hash code and paired with a CanExecute predicate. It runs on every
        /// OnTimelineLoaded call, before the _isLoaded check, and UnRegisterCommand undoes it on
        /// unload. Several handlers call RaiseCanExecuteChanged on related commands after acting;
        /// for example, copy and cut refresh Paste.
        /// </summary>
        private void RegisterCommand()
        {
            TimelineCommands.RemoveEmptyTrackCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => RemoveEmptyTrack(),
                        param => IsCanRemoveEmptyTrack)
                    );
            // The parameter must be the TrackViewModel to remove. Any other parameter skips the
            // removal but still refreshes the removal commands.
            TimelineCommands.RemoveTrackCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Remove tracker");

                            if (param is TrackViewModel)
                            {
                                RemoveTrack((param as TrackViewModel).DataModel);
                            }
                            UpdateRemoveTrackCommandStatus();
                        },
                        param => IsCanRemoveTrack)
                    );

            // Removes every selected track as one undo unit. It then makes the first remaining
            // track the selected track and the only entry of SelectTracks, refreshes the export
            // button and re-queries the removal commands.
            TimelineCommands.RemoveSelectedTracksCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            UndoHistory.Start("Remove selected tracks", EditingViewSolution.OnTimelineChanged);
                            _model.RemoveSelectedTracks();
                            UndoHistory.Commit();
                            if (Children.Count > 0)
                            {
                                if (Children[0] is TrackViewModel)
                                    (Children[0] as TrackViewModel).IsSelected = true;
                                SelectTracks.Clear();
                                SelectTracks.Add((Children[0] as TrackViewModel));
                            }

                            var window = Application.Current.MainWindow as MainWindow;
                            if (window != null)
                            {
                                window.UpdateExportButtonStatus();
                            }
                            UpdateRemoveTrackCommandStatus();
                        },
                        param => IsCanRemoveTrack)
                    );

            // Same flow as removing the selected tracks, but for all tracks. The first child track
            // is reselected if Children is not empty after the removal.
            TimelineCommands.RemoveAllTracksCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            UndoHistory.Start("Remove all tracks", EditingViewSolution.OnTimelineChanged);
                            _model.RemoveAllTracks();
                            UndoHistory.Commit();
                            if (Children.Count > 0)
                            {
                                if (Children[0] is TrackViewModel)
                                    (Children[0] as TrackViewModel).IsSelected = true;
                                SelectTracks.Clear();
                                SelectTracks.Add((Children[0] as TrackViewModel));
                            }
                            var window = Application.Current.MainWindow as MainWindow;
                            if (window != null)
                            {
                                window.UpdateExportButtonStatus();
                            }

                            UpdateRemoveTrackCommandStatus();
                        },
                        param => IsCanRemoveTrack)
                    );

            // Toggles the configuration flag for automatic black-bar removal. No CanExecute
            // predicate is given for it.
            TimelineCommands.RidBlackBarsForApplyNewClipsCommand.RegisterOnlyCommand(this.GetHashCode(),
                new DelegateCommand<Object>(param => { EditingSolution.Configuration.Editing.IsAutoRemoveBlackBar = !EditingSolution.Configuration.Editing.IsAutoRemoveBlackBar; }));

            // Acts only when the parameter is a VisualItem model, and is enabled under the
            // IsTrimEnable selection rule.
            TimelineCommands.PreTrimCommand.RegisterOnlyCommand(
                    this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            if (param is VisualItem)
                            {
                                TrimItem(param as VisualItem);
                            }
                        },
                        param => IsTrimEnable
                        )
                    );

            // Re-queries its own CanExecute after acting, because IsUnGroupEnable reads the first
            // selected item's GroupType, which UnGroupInternal has just cleared.
            TimelineCommands.UnGroupCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            UnGroup(param as VisualItem);
                            TimelineCommands.UnGroupCommand.RaiseCanExecuteChanged();
                        },
                        param => IsUnGroupEnable())
                    );

            // Copy fills the clipboard and then re-queries Paste, whose predicate reads the
            // clipboard.
            TimelineCommands.CopyItemsCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            CopyItems();
                            TimelineCommands.PasteItemsCommand.RaiseCanExecuteChanged();
                        },
                        param => IsCopyItemsEnable
                        )
                );

            // Accepts a TrackOperateMode parameter and falls back to ReplaceMode for anything
            // else. Paste and Delete below default the same way.
            TimelineCommands.CutItemsCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            if (param is TrackOperateMode)
                            {
                                CutItems((TrackOperateMode)param);
                            }
                            else
                            {
                                CutItems(TrackOperateMode.ReplaceMode);
                            }
                            TimelineCommands.PasteItemsCommand.RaiseCanExecuteChanged();
                        },
                        param => IsCutItemsEnable
                        )
                );

            TimelineCommands.PasteItemsCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            if (param is TrackOperateMode)
                            {
                                PasteItems((TrackOperateMode)param);
                            }
                            else
                            {
                                PasteItems(TrackOperateMode.ReplaceMode);
                            }
                        },
                        param => IsPasteItemsEnable
                        )
                );

            TimelineCommands.DeleteItemsCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            if (param is TrackOperateMode)
                            {
                                DeleteItems((TrackOperateMode)param);
                            }
                            else
                            {
                                DeleteItems(TrackOperateMode.ReplaceMode);
                            }
                            GAnalyticsHelper.Instance.TrackEvent("Level 3", "Delete track result");
                        },
                        param => IsCanDeleteItems
                        )
                );

            // Select-all is enabled while any item of a visible track is unselected, and
            // select-nothing while any is selected. Both predicates rebuild GetAllItems on every
            // query.
            TimelineCommands.SelectAllCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => SelectAllItems(),
                        param =>
                        {
                            return GetAllItems().Any(item => !item.IsSelected);
                        })
                    );
            TimelineCommands.SelectNothingCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => ClearAllSelectors(),
                        param =>
                        {
                            return GetAllItems().Any(item => item.IsSelected);
                        })
                    );

            // Each tool command is disabled while its own tool is already selected. These
            // predicates read _toolGroup, which is set only between load and unload.
            TimelineCommands.SelectCutterCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => UpdateToolGroupStatus(ToolButtonValue.Cutter),
                        param => _toolGroup.SelectedTool != ToolButtonValue.Cutter));
            TimelineCommands.SelectSlipCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => UpdateToolGroupStatus(ToolButtonValue.Slip),
                        param => _toolGroup.SelectedTool != ToolButtonValue.Slip));
            TimelineCommands.SelectRollCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => UpdateToolGroupStatus(ToolButtonValue.Roll),
                        param => _toolGroup.SelectedTool != ToolButtonValue.Roll));
            TimelineCommands.SelectStandardToolCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => UpdateToolGroupStatus(ToolButtonValue.MultiLineEdit),
                        param => _toolGroup.SelectedTool != ToolButtonValue.MultiLineEdit));
            TimelineCommands.SelectRectangularMarqueeCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => UpdateToolGroupStatus(ToolButtonValue.RectangularMarquee),
                        param => _toolGroup.SelectedTool != ToolButtonValue.RectangularMarquee));

            // A bool parameter sets the magnet to that value; any other parameter toggles it.
            TimelineCommands.SelectMagnetCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<Object>(
                        param =>
                        {
                            if (param is bool)
                                IsMagnetSelected = (bool)param;
                            else
                                IsMagnetSelected = !IsMagnetSelected;

                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            GC.Collect();
                        },
                        param => true));

            // Switching the timeline view is possible only after OnTimelineLoaded has run, that
            // is, while _isLoaded is set.
            TimelineCommands.SwitchTimelineViewCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => SwitchTimelineView(),
                        param => _isLoaded));
            // Zoom in and zoom out are enabled while the zoom-bar exponent is below 0 or above
            // MinZoom, matching the caps in IncreaseZoom and DecreaseZoom.
            TimelineCommands.ZoomInCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => IncreaseZoom(),
                        param => IsCanZoomIn));
            TimelineCommands.ZoomOutCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => DecreaseZoom(),
                        param => IsCanZoomOut));

            TimelineCommands.SetZoomCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => SetZoom(param),
                        param => true));

            // Delegates to TimelineEventHelper, which is null before load and after unload.
            TimelineCommands.FullScaleCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => this.TimelineEventHelper.ZoomToView(),
                        param => true));

            // The parameter's text must be a TrackHeight member name; Enum.Parse throws
            // ArgumentException for any other text. The parsed value becomes the default
            // TrackHeight and is applied to all video and audio tracks.
            TimelineCommands.ChangeTrackHeightCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            if (param != null)
                            {
                                string heightStr = param.ToString();
                                TrackHeight = ((TrackHeight)Enum.Parse(typeof(TrackHeight), heightStr));
                                ChangeTrackHeight(TrackHeight);
                            }
                        },
                        param => true));

            // Adds an effect track only in manual tracking mode. The selection is cleared before
            // the model adds the track. After the undo unit is committed, the preview takes
            // _model.SelectEffectTrack's default rectangle and shape, so that property must refer
            // to the track just added.
            TimelineCommands.AddTrackCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            if (EditingViewSolution.EditViewModel.TrackerViewModel.TrackMode == TrackMode.Manual)
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Add tracker");

                                UndoHistory.Start("Add effect track", EditingViewSolution.OnTimelineChanged);
                                ClearAllSelectors();
                                _model.AddNewEffectTrack(true);
                                UpdateRemoveTrackCommandStatus();
                                UndoHistory.Commit();

                                EditingViewSolution.PreivewView.SetTrackArea(_model.SelectEffectTrack.DefaultRect);
                                EditingViewSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = _model.SelectEffectTrack.DefaultShape;
                            }
                        },
                        param => true));

            // Opens the fixed-area button's context menu below the button when both exist and the
            // menu is closed. FixedAreaContextMenu_SizeChanged then centres the menu horizontally.
            TimelineCommands.ExpandFixedAreaCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            if (_fixedAreaButton != null && _fixedAreaButton.ContextMenu != null && !_fixedAreaButton.ContextMenu.IsOpen)
                            {
                                _fixedAreaButton.ContextMenu.PlacementTarget = _fixedAreaButton;
                                _fixedAreaButton.ContextMenu.Placement = PlacementMode.Bottom;
                                ContextMenuService.SetPlacement(_fixedAreaButton, PlacementMode.Bottom);
                                _fixedAreaButton.ContextMenu.IsOpen = true;
                            }
                        },
                        param => true));

            // After the dialog is confirmed, one undo unit clears the selection and resets the
            // preview's track area to an empty TLRect. The rectangle the preview reports back,
            // together with the dialog's shape and its start and end times, defines the fixed area
            // that is added.
            TimelineCommands.AddFixedAreaCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            FixedAreaDialog dialog = new FixedAreaDialog();
                            if (dialog.ShowDialog() == true)
                            {
                                UndoHistory.Start("Add fixed area", EditingViewSolution.OnTimelineChanged);
                                ClearAllSelectors();
                                EditingViewSolution.PreivewView.SetTrackArea(new TLRect());

                                TLRect rect = EditingViewSolution.PreivewView.GetTrackArea();

                                _model.AddFixedArea(dialog.CurrentTrackerShape, rect, dialog.StartTime, dialog.EndTime);
                                UpdateRemoveTrackCommandStatus();
                                UndoHistory.Commit();
                            }
                        },
                        param => true));

            // Sets MarkIn at the cursor, then scrolls horizontally to the mark's position. That
            // position is turned into a UI width at the current Zoom and rounded with
            // GetRoundUIWidthFromUIWidth. The scroll reads MarkIn back after the setter's
            // clamping, so it follows the stored mark.
            TimelineCommands.MarkInCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            MarkIn = CurrentTime;
                            double rectifyOffset = TimeLineConstant.GetRoundUIWidthFromUIWidth(this.Zoom, TimeLineConstant.ConvertTimeToUIWidth(this.Zoom, MarkIn));
                            TimelineEventHelper.ScrollTimelineHorizontal(rectifyOffset);
                        },
                        param => true));

            // Same as MarkIn, but MarkOut is held to at least MarkIn + 1 before the scroll reads
            // it.
            TimelineCommands.MarkOutCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            MarkOut = CurrentTime;
                            double rectifyOffset = TimeLineConstant.GetRoundUIWidthFromUIWidth(this.Zoom, TimeLineConstant.ConvertTimeToUIWidth(this.Zoom, MarkOut));
                            TimelineEventHelper.ScrollTimelineHorizontal(rectifyOffset);
                        },
                        param => true));

            TimelineCommands.TrackDownCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                        },
                        param => true));

            TimelineCommands.TrackUpCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                        },
                        param => true));

            // The nudge commands move the selection by 1 to the left or right; MoveSelectItemsLeft
            // and MoveSelectItemsRight hold the gap rules.
            TimelineCommands.MoveLeftCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => MoveSelectItemsLeft(),
                        param => true));
            TimelineCommands.MoveRightCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => MoveSelectItemsRight(),
                        param => true));
            // Adds every item on the same track that starts before the single selected item; a
            // linked video and audio pair counts as single, as GetOnlySelectedItem decides.
            // Nothing happens when the selection is not single.
            TimelineCommands.SelectLeftSideCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            VisualItemViewModel oneSelected = GetOnlySelectedItem();
                            if (oneSelected != null)
                            {
                                foreach (VisualItemViewModel item in oneSelected.ParentTrack.Children)
                                {
                                    if (item.StartTime < oneSelected.StartTime)
                                        AddSelector(item);
                                }
                            }
                        },
                        param => true));
            // Mirror of select-left. It adds items on the same track that start after the selected
            // one.
            TimelineCommands.SelectRightSideCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            VisualItemViewModel oneSelected = GetOnlySelectedItem();
                            if (oneSelected != null)
                            {
                                foreach (VisualItemViewModel item in oneSelected.ParentTrack.Children)
                                {
                                    if (item.StartTime > oneSelected.StartTime)
                                        AddSelector(item);
                                }
                            }
                        },
                        param => true));
            // Adds items from the tracks before the selected item's track, in GetAllTracks order,
            // that cover its start or its end point, both inclusive. With the selection at 10..20,
            // an item at 5..12 covers 10 and an item at 18..30 covers 20, so both are added. An
            // item at 12..18 lies strictly inside and covers neither, so it is not. The flag turns
            // true at the selected track, so that track and every later one are excluded.
            TimelineCommands.SelectUpSideCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            VisualItemViewModel oneSelected = GetOnlySelectedItem();
                            if (oneSelected != null)
                            {
                                var selectedTrack = oneSelected.ParentTrack;

                                var allTracks = GetAllTracks();
                                bool selected = false;
                                for(int i = 0; i < allTracks.Count;i++)
                                {
                                    if (allTracks[i] == selectedTrack)
                                    {
                                        selected = true;
                                    }
                                    if (!selected)
                                    {
                                        foreach(VisualItemViewModel item in allTracks[i].Children)
                                        {
                                            if ((item.StartTime <= oneSelected.StartTime && item.StartTime + item.Duration >= oneSelected.StartTime) ||
                                                (item.StartTime <= oneSelected.StartTime + oneSelected.Duration && item.StartTime + item.Duration >= oneSelected.StartTime + oneSelected.Duration))
                                            {
                                                AddSelector(item);
                                            }
                                        }
                                    }
                                }
                            }
                        },
                        param => true));
            // Uses the same overlap rule as select-up, but scanning starts at the selected track.
            // That track and every later one in GetAllTracks order are scanned, including the
            // items on the selected track itself.
            TimelineCommands.SelectDownSideCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param =>
                        {
                            VisualItemViewModel oneSelected = GetOnlySelectedItem();
                            if (oneSelected != null)
                            {
                                var selectedTrack = oneSelected.ParentTrack;

                                var allTracks = GetAllTracks();
                                bool selected = false;
                                for (int i = 0; i < allTracks.Count; i++)
                                {
                                    if (allTracks[i] == selectedTrack)
                                    {
                                        selected = true;
                                    }
                                    if (selected)
                                    {
                                        foreach (VisualItemViewModel item in allTracks[i].Children)
                                        {
                                            if ((item.StartTime <= oneSelected.StartTime && item.StartTime + item.Duration >= oneSelected.StartTime) ||
                                                (item.StartTime <= oneSelected.StartTime + oneSelected.Duration && item.StartTime + item.Duration >= oneSelected.StartTime + oneSelected.Duration))
                                            {
                                                AddSelector(item);
                                            }
                                        }
                                    }
                                }
                            }
                        },
                        param => true));

            // The remaining commands each pair an action with a predicate method defined further
            // down in this class.
            TimelineCommands.SetTransitionForAllClipsCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => SetTransitionForAll(),
                        param => IsCanSetTransitionForAll()));

            TimelineCommands.FadeInCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => DoSelectedAudioFadeIn(),
                        param => IsCanDoSelectedAudioFadeIn()));

            TimelineCommands.FadeOutCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => DoSelectedAudioFadeOut(),
                        param => IsCanDoSelectedAudioFadeOut()));

            TimelineCommands.DelecteAllEffectsCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => DeleteAllEffects(),
                        param => IsCanDeleteAllEffects()));

            TimelineCommands.ShowWaveFormCommand.RegisterOnlyCommand(this.GetHashCode(),
                    new DelegateCommand<object>(
                        param => ShowAudioWaveForm(),
                        param => CanSetAudioWaveForm()));
        }

        /// <summary>
        /// Removes this instance's handlers from the shared commands, using the same hash-code key
        /// that RegisterCommand used.
        /// </summary>
        private void UnRegisterCommand()
        {
            TimelineCommands.RemoveEmptyTrackCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.UndoRidBlackBarsCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.RidBlackBarsMasterCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.RidBlackBarsCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.PreTrimCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.UnGroupCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.CopyItemsCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.CutItemsCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.PasteItemsCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.DeleteItemsCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.SelectAllCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SelectNothingCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.SetMarkInCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SetMarkOutCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.SelectCutterCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SelectSlipCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SelectRollCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SelectStandardToolCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SelectRectangularMarqueeCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SelectMagnetCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SwitchTimelineViewCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.ZoomInCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.ZoomOutCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SetZoomCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.FullScaleCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.ChangeTrackHeightCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.AddTrackCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.AddMarkerCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.RemoveMarkerCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.RemoveCurrentTimeMarkerCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.ClearAllMarkersCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.GoToNextMarkerCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.GoToPrevMarkerCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.RenameMarkerCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.EnableWorkSpaceCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.AddOrRemoveMarkerCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.TrackDownCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.TrackUpCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.MoveLeftCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.MoveRightCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SelectLeftSideCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SelectRightSideCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SelectUpSideCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.SelectDownSideCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.SetTransitionForAllClipsCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.FadeInCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.FadeOutCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.DelecteAllEffectsCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.ShowWaveFormCommand.UnregisterCommand(this.GetHashCode());

            TimelineCommands.FitSlideshowToMusicCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.FitMusicToSlideshowCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.RemoveAllBeatRhythmMarkersCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.ReadjustToRhythmCommand.UnregisterCommand(this.GetHashCode());
            TimelineCommands.AddNewRhythmMarkerCommand.UnregisterCommand(this.GetHashCode());
        }

        /// <summary>
        /// Ungroups as one undo unit, then publishes UpdateInfoLifeTime. HandleTimelineActionEvent
        /// answers that by redrawing the waveform once the timeline helper exists.
        /// </summary>
        private void UnGroup(VisualItem unGroupItem)
        {
            this.UndoHistory.Start("Undo_Unit_UnGroup", EditingViewSolution.OnTimelineChanged);

            UnGroupInternal(unGroupItem);

            this.UndoHistory.Commit();

            EditingSolution.GetEvent<TimelineActionEvent>().Publish(new TimelineActionEventArgs(TimelineAction.UpdateInfoLifeTime));
        }

        /// <summary>
        /// Clears the group of every item, on any child track, that shares the given item's
        /// GroupID, the item itself included. An item whose GroupType is None is left alone. Each
        /// track's children are copied before iterating. Every child must be a TrackViewModel
        /// holding VisualItemViewModels, or the casts throw. Items that lose their group also lose
        /// their menu actions.
        /// </summary>
        internal void UnGroupInternal(VisualItem unGroupedItem)
        {
            if (unGroupedItem == null)
            {
                return;
            }
            Guid groupID = unGroupedItem.GroupID;
            if (unGroupedItem.GroupType != ItemGroupType.None)
            {
                foreach (var track in this.Children)
                {
                    foreach (VisualItemViewModel itemVM in new List<TreeViewItemViewModel>(((TrackViewModel)track).Children))
                    {
                        if (itemVM.GroupID == groupID)
                        {
                            itemVM.GroupType = ItemGroupType.None;
                            itemVM.GroupID = Guid.Empty;

                            if (itemVM.MenuActions != null)
                            {
                                itemVM.MenuActions.Clear();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ungroup is offered when at least two items are selected and the first selected item is a
        /// group master.
        /// </summary>
        private bool IsUnGroupEnable()
        {
            if (SelectItems.Count < 2)
            {
                return false;
            }

            if (SelectItems[0].GroupType == ItemGroupType.Master)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the item that counts as the single selection. That is the only selected item,
        /// or, with exactly two selected, the video item when the other is the audio item linked to
        /// it. Every other selection, including two unlinked items, returns null.
        /// </summary>
        public VisualItemViewModel GetOnlySelectedItem()
        {
            if (SelectItems.Count == 1)
            {
                return SelectItems[0];
            }

            if (SelectItems.Count == 2)
            {
                VideoItemViewModel videoItemVM = null;
                AudioItemViewModel audioItemVM = null;

                foreach (VisualItemViewModel selectItemVM in SelectItems)
                {
                    if (videoItemVM == null)
                    {
                        videoItemVM = selectItemVM as VideoItemViewModel;
                    }
                    if (audioItemVM == null)
                    {
                        audioItemVM = selectItemVM as AudioItemViewModel;
                    }
                }

                if (videoItemVM != null && audioItemVM != null && videoItemVM.LinkedItem == audioItemVM)
                {
                    return videoItemVM;
                }
            }

            return null;
        }

        /// <summary>
        /// Entry point from LoadedCommand. Commands are registered on every call, but the helpers,
        /// scroll viewer, tool box and fixed-area button are looked up only when _isLoaded is
        /// false. A sender that is not a FrameworkElement leaves timelineCtrl null and skips the
        /// setup.
        /// </summary>
        private void OnTimelineLoaded(object sender)
        {
            RegisterCommand();

            FrameworkElement fwElement = sender as FrameworkElement;
            timelineCtrl = fwElement;

            if (fwElement != null)
            {
                if (!_isLoaded)
                {
                    _isLoaded = true;

                    this.TimelineEventHelper = new TimelineEventHelper(sender as FrameworkElement, this);

                    // Both helpers attach UI events to named parts of the loaded element.
                    // OnTimelineUnLoaded detaches them from the same parts.
                    _tbHelper = new TimeBarEventHelper(fwElement.FindName("TimeBarContainer") as FrameworkElement, this);

                    this.TimelineEventHelper.AttachUIEvent(fwElement);
                    _tbHelper.AttachUIEvent(fwElement.FindName("TimeBarContainer") as FrameworkElement);

                    _timelineScrollViewer = fwElement.FindChildByName("Timeline_ContentTrackScrollViewer") as ScrollViewer;

                    // The field is set directly, so no IsMagnetSelected notification is raised on
                    // load.
                    _isMagnetSelected = true;

                    _toolGroup = fwElement.FindName("ToolGroupBox") as ToolGroupBox;

                    _fixedAreaButton = fwElement.FindName("FixedAreaButton") as Button;

                    if (_fixedAreaButton != null)
                    {
                        // Assumes the fixed-area button has a ContextMenu. The handler recentres
                        // the menu under the button whenever the menu's size changes.
                        _fixedAreaButton.ContextMenu.SizeChanged += FixedAreaContextMenu_SizeChanged;
                    }

                    UpdateTrackHeightStatus();
                }
            }
        }

        /// <summary>
        /// Derives the timeline-wide Height from the heights of the video and audio tracks.
        /// Starting from _height, the first track that differs sets the running value. A second
        /// differing track, or a related track whose height differs from the running value, makes
        /// the result Middle. With _height Large, tracks Small, Small give Small, and tracks Small,
        /// Large give Middle. TrackHeight follows only a result other than Middle, and nothing
        /// changes when every track matches _height.
        /// </summary>
        private void UpdateTrackHeightStatus()
        {
            TrackHeight trackHeight = _height;
            bool updateHeight = false;

            foreach (TrackViewModel trackVM in Children)
            {
                if (trackVM.Type == TrackType.Video || trackVM.Type == TrackType.Audio)
                {
                    if (trackVM.Height != trackHeight)
                    {
                        if (updateHeight == false)
                        {
                            updateHeight = true;
                            trackHeight = trackVM.Height;
                        }
                        else
                        {
                            updateHeight = true;
                            trackHeight = TrackHeight.Middle;
                            break;
                        }
                    }
                    if (trackVM.RelativeTrack != null)
                    {
                        if (trackVM.RelativeTrack.Height != trackHeight)
                        {
                            updateHeight = true;
                            trackHeight = TrackHeight.Middle;
                            break;
                        }
                    }
                }
            }

            if (updateHeight == true)
            {
                Height = trackHeight;
                if (trackHeight != TrackHeight.Middle)
                {
                    TrackHeight = trackHeight;
                }
            }
        }

        /// <summary>
        /// Pushes the current Zoom into the model, where InitZoomRatio and UpdateZoomBarValue read
        /// it back. OnZoomChanged calls this on every zoom change.
        /// </summary>
        internal void SyncZoomRatio()
        {
            _model.ZoomRatio = Zoom;
        }

        /// <summary>
        /// Restores the zoom from the model's ZoomRatio. A ratio in (0, 1] becomes the exponent
        /// log2(ratio), so 0.25 gives -2 and 1 gives 0. Any other ratio starts one step above
        /// MinZoom and then fits the content with ZoomToView, which needs TimelineEventHelper.
        /// isInitZoom makes OnZoomChanged call ScrollKeepHorizontalMiddle during this change.
        /// </summary>
        internal void InitZoomRatio()
        {
            isInitZoom = true;

            if (_model.ZoomRatio > 0.0 && _model.ZoomRatio <= 1.0)
            {
                ZoomBarValue = Math.Log(_model.ZoomRatio, 2.0);
            }
            else
            {
                ZoomBarValue = MinZoom + 1;
                TimelineEventHelper.ZoomToView();
            }

            isInitZoom = false;
        }

        /// <summary>
        /// Moves each selected item 1 earlier, as one undo unit. Items are taken in ascending
        /// StartTime, so an earlier selected item moves first and can open room for the next. An
        /// item moves only if it starts after 0 and a gap separates it from the previous item on
        /// its track. With the previous item ending at 10, an item starting at 11 moves to 10,
        /// while one starting at 10 stays. Items without a parent track are skipped.
        /// </summary>
        internal void MoveSelectItemsLeft()
        {
            if (SelectItems.Count <= 0)
                return;

            UndoHistory.Start("UndoUnit_Move selected Items left", EditingViewSolution.OnTimelineChanged);

            foreach (var item in SelectItems.OrderBy(v => v.StartTime))
            {
                if (item.StartTime > 0)
                {
                    var track = item.ParentTrack;
                    if (track != null)
                    {
                        var prevItem = track.DataModel.GetPreviousItem(item.DataModel);
                        if (prevItem == null || prevItem.StartTime + prevItem.Duration < item.StartTime)
                        {
                            item.StartTime -= 1;
                        }
                    }
                }
            }

            UndoHistory.Commit();
        }

        /// <summary>
        /// Moves each selected item 1 later, taking them in descending StartTime so the later item
        /// clears room first. An item moves only when the next item on its track starts strictly
        /// after its end. An item at 10..20 moves to 11 if the next item starts at 21, and stays if
        /// it starts at 20.
        /// </summary>
        internal void MoveSelectItemsRight()
        {
            if (SelectItems.Count <= 0)
                return;

            UndoHistory.Start("UndoUnit_Move selected Items right", EditingViewSolution.OnTimelineChanged);

            foreach (var item in SelectItems.OrderByDescending(v => v.StartTime))
            {
                var track = item.ParentTrack;
                if (track != null)
                {
                    var nextItem = track.DataModel.GetNextItem(item.DataModel);
                    if (nextItem == null || nextItem.StartTime > item.StartTime + item.Duration)
                    {
                        item.StartTime += 1;
                    }
                }
            }

            UndoHistory.Commit();
        }

        #endregion Command handlers

        #region CollectionChanged Method

        private void SelectItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// On add or remove it publishes MovieSelectedChangedEvent with null arguments. When an add
        /// leaves exactly one selected track, that track becomes the helper's last clicked item.
        /// The SelectTracks notification is raised for every kind of change.
        /// </summary>
        private void SelectTracks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
            {
                EditingSolution.GetEvent<SelleVan.Movie.Interface.MovieSelectedChangedEvent>().Publish(new SelleVan.Movie.Interface.MovieSelectedChangedEventArgs(null, null));
            }
            if (SelectTracks.Count == 1 && e.Action == NotifyCollectionChangedAction.Add && this.TimelineEventHelper != null)
            {
                this.TimelineEventHelper.UpdateLastClickedItem(SelectTracks[0]);
            }
            this.OnPropertyChanged("SelectTracks");
        }

        #endregion

        /// <summary>
        /// Pushes the cursor into the model. OnCurrentTimeChanged calls this on every change.
        /// </summary>
        public void SyncCurrentTime(long time)
        {
            _model.CurrentTime = time;
        }

        /// <summary>
        /// Lists the visible tracks in Children order, with each video track's audio track placed
        /// directly after it when that audio track is visible. The audio track's own visibility
        /// decides, not the video track's. Every element of Children must be a TrackViewModel, or
        /// the IsVisible read throws. Paste, the select-up and select-down commands and GetAllItems
        /// depend on this order.
        /// </summary>
        public List<TrackViewModel> GetAllTracks()
        {
            List<TrackViewModel> allTracks = new List<TrackViewModel>();
            foreach (TreeViewItemViewModel item in Children)
            {
                if ((item as TrackViewModel).IsVisible)
                {
                    allTracks.Add(item as TrackViewModel);
                }
                if (item is VideoTrackViewModel)
                {
                    if ((item as VideoTrackViewModel).AudioTrack != null && (item as VideoTrackViewModel).AudioTrack.IsVisible)
                    {
                        allTracks.Add((item as VideoTrackViewModel).AudioTrack);
                    }
                }
            }
            return allTracks;
        }

        /// <summary>
        /// Starts adding a recorded narration file. The offset is saved for
        /// AddMediafilesProcessChanged, and the file goes to the library's media category with that
        /// method as the progress callback. Nothing is added when the library has no media
        /// category.
        /// </summary>
        public void AddNarrationItem(string audioFileName, long offset)
        {
            _timelinePosBeforeAudioRecording = offset;

            List<string> files = new List<string>();
            files.Add(audioFileName);

            MediaCategory category = (EditingViewSolution.Current.Library as SelleVan.Assets.Library).MediaCategory;
            if (category != null)
            {
                category.AddMediaFiles(files, AddMediafilesProcessChanged, null, true);
            }
        }

        /// <summary>
        /// Progress callback for the narration import. For each report naming a file that the
        /// library resolves to an asset, an AudioItem is inserted in the last child track at the
        /// saved offset, in shift mode and as one undo unit, using the project's frame rate.
        /// Reports without AssetAdderProgressChangedArgs, unresolved files and a last child that is
        /// not a TrackViewModel are ignored.
        /// </summary>
        private void AddMediafilesProcessChanged(object sender, ProgressChangedEventArgs e)
        {
            AssetAdderProgressChangedArgs assAdderArgs = e.UserState as AssetAdderProgressChangedArgs;
            if (assAdderArgs == null)
            {
                return;
            }

            AssetId assetId = EditingViewSolution.Current.Library.GetMediaAsset(assAdderArgs.FileName);
            if (assetId == null)
            {
                return;
            }

            TrackViewModel trackViewModel = this.Children[this.Children.Count - 1] as TrackViewModel;
            if (trackViewModel == null)
            {
                return;
            }

            UndoHistory.Start("UndoUnit_AddNarration", EditingViewSolution.OnTimelineChanged);
            AudioItem audioItem = new AudioItem(assetId, 0, EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue, 0, 0);
            List<VisualItem> items = new List<VisualItem>();
            items.Add(audioItem);
            trackViewModel.InsertItems(items, _timelinePosBeforeAudioRecording, TrackOperateMode.ShiftMode);

            UndoHistory.Commit();
        }

        /// <summary>
        /// Cycles the track display height None, then Large, then Small, then back to None. The
        /// mixed state Middle goes to None, and any other value does nothing.
        /// </summary>
        public void SwitchTimelineView()
        {
            switch (_height)
            {
                case TrackHeight.None:
                    ChangeTrackHeight(TrackHeight.LargeTrackHeight);
                    break;

                case TrackHeight.LargeTrackHeight:
                    ChangeTrackHeight(TrackHeight.SmallTrackHeight);
                    break;

                case TrackHeight.SmallTrackHeight:
                    ChangeTrackHeight(TrackHeight.None);
                    break;

                case TrackHeight.Middle:
                    ChangeTrackHeight(TrackHeight.None);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Flattens the items of every track GetAllTracks returns, in that order. Children that are
        /// not VisualItemViewModels appear as null entries.
        /// </summary>
        public List<VisualItemViewModel> GetAllItems()
        {
            List<VisualItemViewModel> items = GetAllTracks().SelectMany(track => track.Children.Select(item => item as VisualItemViewModel)).ToList();

            if (items != null)
            {
                return items;
            }
            else
            {
                return new List<VisualItemViewModel>();
            }
        }
        /// <summary>
        /// Yields items from every child track, hidden ones included, unlike GetAllTracks. The
        /// sequence is lazy, so it reflects Children at the time it is enumerated.
        /// </summary>
        public IEnumerable<VisualItemViewModel> AllTrackItems
        {
            get
            {
                foreach (var track in this.Children)
                {
                    var videoTrackVM = track as VideoTrackViewModel;
                    if (videoTrackVM != null)
                    {
                        // If the track is a VideoTrack, first the  VideoItem and AudioItem will be returned.
                        foreach (var item in videoTrackVM.Children)
                        {
                            yield return item as VisualItemViewModel;
                        }

                        foreach (var item in videoTrackVM.AudioTrack.Children)
                        {
                            yield return item as VisualItemViewModel;
                        }
                    }
                    else
                    {
                        var trackVM = track as TrackViewModel;
                        if (trackVM != null)
                        {
                            foreach (var item in trackVM.Children)
                            {
                                yield return item as VisualItemViewModel;
                            }
                        }
                    }
                }
            }
        }
        public void AddTrack(VideoTrack track)
        {
            _model.AddTrack(track);
        }

        public void AddTrack(bool hasVideo, bool hasAudio)
        {
            _model.AddTrack(hasVideo, hasAudio);
        }

        /// <summary>
        /// Removes one track as an undo unit. When no track is selected afterwards, the first child
        /// track is selected. The export button is refreshed inside the unit, before Commit.
        /// </summary>
        public void RemoveTrack(Track track)
        {
            UndoHistory.Start("Remove track", EditingViewSolution.OnTimelineChanged);
            _model.RemoveTrack(track);

            if (SelectTracks.Count == 0)
            {
                if (Children.Count > 0)
                {
                    if (Children[0] is TrackViewModel)
                    {
                        (Children[0] as TrackViewModel).IsSelected = true;
                    }
                }
            }

            var window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.UpdateExportButtonStatus();
            }

            UndoHistory.Commit();
        }

        /// <summary>
        /// Starts face tracking from the cursor. With the cursor at the very end (CurrentTime ==
        /// Duration), it only seeks the preview to 0 and returns. Otherwise it records
        /// MotionTrackStartTime, starts the model's tracker, disables playback control, seeks to
        /// the cursor and turns export off.
        /// </summary>
        public void StartFaceTracking(int minFaceBox)
        {
            if (EditingViewSolution.EditViewModel.CurrentTimeline.CurrentTime == Duration)
            {
                EditingViewSolution.PreivewView.Seek(0, false);
                return;
            }

            MotionTrackStartTime = CurrentTime;
            _model.StartFaceTracking(minFaceBox);
            TrackingType = TrackingType.FaceTracking;

            EditingViewSolution.EditViewModel.IsTracking = true;

            EditingViewSolution.PreivewView.MainPlayback.Enable(false);
            EditingViewSolution.PreivewView.Seek(CurrentTime, true);
            var window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.EnableExportButton(false);
            }
        }

        /// <summary>
        /// Tracks the first selected track, or else the track of the first selected item. At the
        /// timeline's end it only expands the tracking options, seeks to 0 and returns. Otherwise
        /// it reads the preview's area and shape, makes every track from GetAllTracks non-editable,
        /// records type and start time, starts the tracker and disables playback. The analytics
        /// events record shape, scaling and whether Moderate differs from 5. Without a track it
        /// logs an error, and OK and export are still disabled.
        /// </summary>
        public void StartMotionTracking(TrackingType trackingType)
        {
            Track track = null;
            if (SelectTracks.Count > 0)
                track = SelectTracks[0].DataModel;
            else if (SelectItems.Count > 0)
                track = SelectItems[0].ParentTrack.DataModel;
            if (track != null)
            {
                int moderate = EditingViewSolution.EditViewModel.TrackerViewModel.Moderate;
                bool useAdaptiveScaling = EditingViewSolution.EditViewModel.TrackerViewModel.IsScaleUsed;
                if (EditingViewSolution.EditViewModel.CurrentTimeline.CurrentTime == Duration)
                {
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsTrackingOptionExpanded = true;

                    EditingViewSolution.PreivewView.Seek(0, false);
                    return;
                }

                TLRect rect = EditingViewSolution.PreivewView.GetTrackArea();
                TLGeometry trackShape = EditingViewSolution.PreivewView.GetTrackShape();

                foreach (var track1 in EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks())
                {
                    track1.IsTrackEditable = false;
                }

                this.TrackingType = trackingType;
                EditingViewSolution.EditViewModel.IsTracking = true;
                MotionTrackStartTime = CurrentTime;
                _model.StartMotionTracking(track, rect, moderate, useAdaptiveScaling, trackShape);
                EditingViewSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = _model.SelectEffectTrack.DefaultShape;

                EditingViewSolution.PreivewView.MainPlayback.Enable(false);
                EditingViewSolution.PreivewView.Seek(CurrentTime, true);

                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Start tracking");

                GAnalyticsHelper.Instance.TrackEvent("Level 3", trackShape == TLGeometry.eRect ? "Tracking Rectangle" : "Tracking Oval");

                GAnalyticsHelper.Instance.TrackEvent("Level 3", useAdaptiveScaling ? "Tracking with adaptive scaling ON" : "Tracking with adaptive scaling OFF");

                if (moderate != 5)
                {
                    GAnalyticsHelper.Instance.TrackEvent("Level 3", "Adjust tracking accuracy");
                }
            }
            else
            {
                NVTrace.ErrorOutput("No track is selected.");
            }

            var window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.EnableOKButton(false);
                window.EnableExportButton(false);
            }

            UpdateRemoveTrackCommandStatus();
        }

        /// <summary>
        /// Records an analytics event and asks the preview to stop tracking.
        /// </summary>
        public void StopMotionTracking()
        {
            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Stop tracking");
            EditingViewSolution.PreivewView.StopMotionTracking();
        }

        /// <summary>
        /// Finds the item view model whose model is the linked partner of sModel's model, and links
        /// the two view models both ways, stopping at the first match. sModel's DataModel must be a
        /// SourceItem, or the cast yields null and the lookup throws.
        /// </summary>
        public void AddLinkedItem(SourceItemViewModel sModel)
        {
            bool isAdd = false;
            if (isAdd == false)
            {
                foreach (var ItemVM in GetAllItems())
                {
                    if (ItemVM is SourceItemViewModel)
                    {
                        if (ItemVM.DataModel == (sModel.DataModel as SourceItem).LinkedItem)
                        {
                            (ItemVM as SourceItemViewModel).LinkedItem = sModel;
                            sModel.LinkedItem = ItemVM as SourceItemViewModel;
                            isAdd = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes according to what is selected. A selected effect item with keyframes loses only
        /// those keyframes. For plain items, shift mode without transitions removes through the
        /// model the span from the earliest start to the latest end; selections at 10..20 and
        /// 30..35 give ShiftRemove(10, 25). Other cases remove each item by itself. Effects are
        /// deleted only if at least one can be. An emptied first selected track then turns off
        /// HasValidItems.
        /// </summary>
        public void DeleteItems(TrackOperateMode mode)
        {
            if (SelectItems.Count == 0)
            {
                return;
            }
            EffectItemViewModel selectedEffectItem = GetKeyFrameSelectedEffectItem();
            if (selectedEffectItem != null)
            {
                UndoHistory.Start("Remove keyframes", EditingViewSolution.OnTimelineChanged);
                selectedEffectItem.RemoveSelectedKeyFrames();
                UndoHistory.Commit();
                return;
            }

            SelectedLayer layer = CurrentSeletedLayer;
            switch (layer)
            {
                case SelectedLayer.VisualItem:
                    UndoHistory.Start("Remove items", EditingViewSolution.OnTimelineChanged);
                    if (mode == TrackOperateMode.ShiftMode && !SelectItems.Any(item => item is TransitionItemViewModel))
                    {
                        long shiftStart = SelectItems.Min(item => item.StartTime);
                        long shiftEnd = SelectItems.Max(item => item.StartTime + item.Duration);
                        _model.ShiftRemove(shiftStart, shiftEnd - shiftStart);
                    }
                    else
                    {
                        // Removes from the end of SelectItems until it is empty, so each
                        // RemoveItSelf call must take its item out of SelectItems or the loop does
                        // not end. A locked linked partner is first unlinked on both sides.
                        while (SelectItems.Count > 0)
                        {
                            SourceItemViewModel item = SelectItems[SelectItems.Count - 1] as SourceItemViewModel;
                            if (item != null) //Only SourceItem need unlink works.
                            {
                                if (item.LinkedItem != null && item.LinkedItem.IsLocked)
                                {
                                    item.LinkedItem.LinkedItem = null;
                                    item.LinkedItem = null;
                                }
                            }
                            SelectItems[SelectItems.Count - 1].RemoveItSelf(mode);
                        }
                    }
                    UndoHistory.Commit();
                    break;

                case SelectedLayer.SubEffect:
                    // canDelete becomes true as soon as one selected source item reports a
                    // deletable effect. The delete pass then tries every selected source item.
                    bool canDelete = false;
                    foreach (VisualItemViewModel selecteItem in SelectItems)
                    {
                        var item = selecteItem as SourceItemViewModel;
                        if (item != null)
                        {
                            canDelete = item.QuerySelectedEffectCanDelete();
                            if (canDelete) //If any Effect can be deleted, we think can delete.
                            {
                                break;
                            }
                        }
                    }

                    if (canDelete)
                    {
                        string undoUnitName = "Remove effect";
                        UndoHistory.Start(undoUnitName, EditingViewSolution.OnTimelineChanged);
                        foreach (VisualItemViewModel selecteItem in SelectItems)
                        {
                            var item = selecteItem as SourceItemViewModel;
                            if (item != null)
                            {
                                item.TryDeleteSelectedEffect();
                            }
                        }

                        UndoHistory.Commit();
                    }

                    break;

                default:
                    break;
            }

            var window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.UpdateExportButtonStatus();
            }

            if (SelectTracks.Count > 0)
            {
                var track = SelectTracks[0].DataModel;
                if (track != null && track.Items.Count == 0)
                {
                    EditingViewSolution.EditViewModel.PropertyViewModel.HasValidItems = false;
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsTrackingOptionExpanded = true;
                }
            }

            if (SelectTracks.Count > 0)
            {
                var track = SelectTracks[0].DataModel;
                if (track != null && track.Items.Count == 0)
                {
                    EditingViewSolution.EditViewModel.PropertyViewModel.HasValidItems = false;
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsTrackingOptionExpanded = true;
                }
            }
        }

        public void TrimItem(VisualItem model)
        {
        }

        private EffectItemViewModel GetKeyFrameSelectedEffectItem()
        {
            var count = SelectItems.Count;
            return null;
        }

        /// <summary>
        /// Copies the selection into the clipboard without changing the timeline. SelectItems must
        /// not be empty, because Min throws on an empty sequence; IsCopyItemsEnable guards the
        /// command. Each item is cloned, re-linked to its partner's clone and given cross
        /// transitions, then rebased and filed under its parent track. An item at 40 with the
        /// leftmost at 30 becomes 10, and its fade transitions shift by the same 30.
        /// </summary>
        public void CopyItems()
        {
            _leftCopyTime = SelectItems.Min(item => item.StartTime);

            _copyItems.Clear();
            _copyKeyframes.Clear();
            EffectItemViewModel selectedEffectItem = GetKeyFrameSelectedEffectItem();
            _copyFormat = selectedEffectItem == null ? CopyFormat.Items : CopyFormat.Keyframes;
            if (_copyFormat == CopyFormat.Items)
            {
                // Holds originals until their linked partner comes by. For video V linked to audio
                // A, V stores (V, V'). When A arrives, V is found, A' and V' are linked to each
                // other, and the entry is removed.
                Dictionary<SourceItemViewModel, SourceItem> pairs = new Dictionary<SourceItemViewModel, SourceItem>();
                foreach (VisualItemViewModel item in SelectItems)
                {
                    VisualItem tempItem = item.DataModel.Clone() as VisualItem;
                    if (item is SourceItemViewModel && (item as SourceItemViewModel).LinkedItem != null)
                    {
                        SourceItemViewModel linkedVM = (item as SourceItemViewModel).LinkedItem;
                        if (pairs.ContainsKey(linkedVM))
                        {
                            (tempItem as SourceItem).LinkedItem = pairs[linkedVM];
                            pairs[linkedVM].LinkedItem = tempItem as SourceItem;
                            pairs.Remove(linkedVM);
                        }
                        else
                        {
                            pairs.Add(item as SourceItemViewModel, tempItem as SourceItem);
                        }
                    }
                    // Must run before the rebase below, because CopyForCrossTransition compares
                    // the clone's start and end with the original timeline positions.
                    CopyForCrossTransition(SelectItems, item, tempItem);

                    tempItem.StartTime = tempItem.StartTime - _leftCopyTime;
                    var tSourceItem = tempItem as SourceItem;
                    if (tSourceItem != null)
                    {
                        if (tSourceItem.FadeInTransition != null)
                        {
                            tSourceItem.FadeInTransition.StartTime = tSourceItem.FadeInTransition.StartTime - _leftCopyTime;
                        }
                        if (tSourceItem.FadeOutTransition != null)
                        {
                            tSourceItem.FadeOutTransition.StartTime = tSourceItem.FadeOutTransition.StartTime - _leftCopyTime;
                        }
                    }
                    TrackViewModel trackVM = item.ParentTrack;
                    if (_copyItems.ContainsKey(trackVM))
                    {
                        _copyItems[trackVM].Add(tempItem);
                    }
                    else
                    {
                        List<VisualItem> items = new List<VisualItem>();
                        items.Add(tempItem);
                        _copyItems.Add(trackVM, items);
                    }
                }
            }
            else
            {
                _copyKeyframes = selectedEffectItem.GetSelectedKeyFrames();
            }
        }

        /// <summary>
        /// Returns the selected item on the same parent track with the greatest StartTime still
        /// below currentItem's, or null. With items at 0, 10 and 20 on one track and the current
        /// item at 20, it returns the one at 10.
        /// </summary>
        private static VisualItemViewModel GetPrevousItem(IList<VisualItemViewModel> items, VisualItemViewModel currentItem)
        {
            if (items != null && currentItem != null)
            {
                foreach (VisualItemViewModel item in items.OrderByDescending(item => item.StartTime))
                {
                    if (item.StartTime < currentItem.StartTime && item.ParentTrack == currentItem.ParentTrack)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same search over model items, comparing tracks through FindParent&lt;Track&gt;.
        /// PasteVisualItems uses it on freshly cloned items.
        /// </summary>
        private static VisualItem GetPrevousItem(IList<VisualItem> items, VisualItem currentItem)
        {
            if (items != null && currentItem != null)
            {
                foreach (VisualItem item in items.OrderByDescending(item => item.StartTime))
                {
                    if (item.StartTime < currentItem.StartTime && item.FindParent<Track>() == currentItem.FindParent<Track>())
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Decides which cross-dissolves travel with a copied item. A CrossDissolve fade-in that
        /// starts at the item's own start is copied, but becomes a plain Dissolve unless the
        /// previous selected item on the same track ends exactly there. A fade-in starting
        /// elsewhere is copied only when such an adjacent selected item exists. If the copy has no
        /// fade-out, the next item's CrossDissolve fade-in becomes its fade-out when it ends where
        /// this item ends.
        /// </summary>
        private static void CopyForCrossTransition(IList<VisualItemViewModel> selectItems, VisualItemViewModel orginalItemVM, VisualItem copyItem)
        {
            if (selectItems.Count > 0 && orginalItemVM != null && copyItem != null)
            {
                SourceItem newSourceItem = copyItem as SourceItem;
                SourceItem orgSourceItem = orginalItemVM.DataModel as SourceItem;
                if (newSourceItem != null && orgSourceItem != null && orgSourceItem.FadeInTransition != null && orgSourceItem.FadeInTransition.TransitionType == TransitionType.CrossDissolve)
                {
                    SourceItemViewModel prevItem = GetPrevousItem(selectItems, orginalItemVM) as SourceItemViewModel;
                    if (orgSourceItem.FadeInTransition.StartTime == orgSourceItem.StartTime)
                    {
                        newSourceItem.FadeInTransition = orgSourceItem.FadeInTransition.Clone() as TransitionItem;

                        // Example: B at 10..20 with a cross-dissolve starting at 10 keeps
                        // CrossDissolve when A at 0..10 is also selected. It becomes Dissolve when
                        // B is copied alone, or when the selected A ends at 9.
                        if (prevItem == null || prevItem.StartTime + prevItem.Duration != orgSourceItem.StartTime || prevItem.ParentTrack != orginalItemVM.ParentTrack)
                        {
                            newSourceItem.FadeInTransition.TransitionType = TransitionType.Dissolve;
                        }
                    }
                    else if (prevItem != null && prevItem.StartTime + prevItem.Duration == orgSourceItem.StartTime && prevItem.ParentTrack == orginalItemVM.ParentTrack)
                    {
                        newSourceItem.FadeInTransition = orgSourceItem.FadeInTransition.Clone() as TransitionItem;
                    }
                }
                if (newSourceItem != null && newSourceItem.FadeOutTransition == null)
                {
                    Track parentTrack = (orginalItemVM as SourceItemViewModel).ParentTrack.DataModel;
                    if (parentTrack != null)
                    {
                        SourceItem nextItem = parentTrack.GetNextItem(orginalItemVM.DataModel) as SourceItem;
                        if (nextItem != null && nextItem.FadeInTransition != null && nextItem.FadeInTransition.TransitionType == TransitionType.CrossDissolve && nextItem.FadeInTransition.StartTime + nextItem.FadeInTransition.Duration == newSourceItem.StartTime + newSourceItem.Duration)
                        {
                            newSourceItem.FadeOutTransition = nextItem.FadeInTransition.Clone() as TransitionItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like CopyItems, but one undo unit walks the selection from last to first, clones
        /// each item, files it per track and then removes every selected item with the given mode.
        /// A keyframe selection cuts only the selected keyframes. The clipboard lists end up in
        /// reverse selection order, and PasteVisualItems keeps each list's order.
        /// </summary>
        public void CutItems(TrackOperateMode mode)
        {
            _leftCopyTime = SelectItems.Min(item => item.StartTime);

            _copyItems.Clear();
            _copyKeyframes.Clear();
            EffectItemViewModel selectedEffectItem = GetKeyFrameSelectedEffectItem();
            _copyFormat = selectedEffectItem == null ? CopyFormat.Items : CopyFormat.Keyframes;
            if (_copyFormat == CopyFormat.Items)
            {
                UndoHistory.Start("UndoUnit_Cut", EditingViewSolution.OnTimelineChanged);

                Dictionary<SourceItemViewModel, SourceItem> pairs = new Dictionary<SourceItemViewModel, SourceItem>();
                for (int i = SelectItems.Count - 1; i >= 0; i--)
                {
                    VisualItem tempItem = SelectItems[i].DataModel.Clone() as VisualItem;
                    if (SelectItems[i] is SourceItemViewModel && (SelectItems[i] as SourceItemViewModel).LinkedItem != null)
                    {
                        SourceItemViewModel linkedVM = (SelectItems[i] as SourceItemViewModel).LinkedItem;
                        if (pairs.ContainsKey(linkedVM))
                        {
                            (tempItem as SourceItem).LinkedItem = pairs[linkedVM];
                            pairs[linkedVM].LinkedItem = tempItem as SourceItem;
                            pairs.Remove(linkedVM);
                        }
                        else
                        {
                            pairs.Add(SelectItems[i] as SourceItemViewModel, tempItem as SourceItem);
                        }
                    }

                    CopyForCrossTransition(SelectItems, SelectItems[i], tempItem);

                    tempItem.StartTime = tempItem.StartTime - _leftCopyTime;
                    TrackViewModel trackVM = SelectItems[i].ParentTrack;
                    if (_copyItems.ContainsKey(trackVM))
                    {
                        _copyItems[trackVM].Add(tempItem);
                    }
                    else
                    {
                        List<VisualItem> items = new List<VisualItem>();

                        items.Add(tempItem);
                        _copyItems.Add(trackVM, items);
                    }
                }
                // Removal runs as a second pass, so every clone and every CopyForCrossTransition
                // call see the full selection. Walking backwards keeps the indexes valid if
                // RemoveItSelf drops items from SelectItems.
                for (int i = SelectItems.Count - 1; i >= 0; i--)
                {
                    SelectItems[i].RemoveItSelf(mode);
                }
                UndoHistory.Commit();
            }
            else
            {
                UndoHistory.Start("UndoUnit_Cut", EditingViewSolution.OnTimelineChanged);
                _copyKeyframes = selectedEffectItem.GetSelectedKeyFrames();
                selectedEffectItem.RemoveSelectedKeyFrames();
                UndoHistory.Commit();
            }
        }

        /// <summary>
        /// Pastes the clipboard at the cursor as one undo unit. In replace mode it first returns
        /// without change when any copied item would start inside an existing item of its visible
        /// source track. Tracks are pasted in track order, video first on ties. Items are cloned
        /// again and re-linked, get fresh group IDs, and have cross-dissolves rebuilt against the
        /// previous pasted item. Shift mode then moves the tracks that received nothing.
        /// </summary>
        private void PasteVisualItems(TrackOperateMode mode)
        {
            List<TrackViewModel> allTracks = GetAllTracks();
            if (mode == TrackOperateMode.ReplaceMode)
            {
                foreach (var pair in _copyItems)
                {
                    if (allTracks.Contains(pair.Key))
                    {
                        var destTrack = pair.Key;
                        double offset = 0;
                        foreach (var item in pair.Value)
                        {
                            // With the cursor at 100 and a copied offset of 5, t = 105. An
                            // existing item at 100..110 blocks the paste, while one at 90..105
                            // does not, because its end is exclusive.
                            offset = CurrentTime + item.StartTime;
                            if (destTrack.Children.Count(vItem => (vItem as VisualItemViewModel).StartTime <= offset && (vItem as VisualItemViewModel).Duration + (vItem as VisualItemViewModel).StartTime > offset) > 0)
                            {
                                return;
                            }
                        }
                    }
                }
                EditingSolution.GetEvent<InfoFieldEvent>().Publish(new InfoFieldEventArgs(InfoFieldAction.ShowInfoField, new TipMessage(InfoFieldType.PasteAlert, null)));
            }

            this.UndoHistory.Start("UndoUnit_Paste", EditingViewSolution.OnTimelineChanged);

            // The ordering key is the track index minus 0.1 for video tracks, so a video track
            // sorts ahead of a non-video track with the same index.
            List<KeyValuePair<TrackViewModel, List<VisualItem>>> pairList = _copyItems.OrderBy(kv => kv.Key.GetTrackIndex() + (kv.Key is VideoTrackViewModel ? -0.1 : 0)).ToList();

            // Width of the pasted block, from the earliest copied start to the latest copied end
            // over all tracks. Items at 0..10 and 5..25 give 25, and shift mode opens a gap of
            // this width.
            long shiftLeftTime = pairList.Max(tr => tr.Value.Max(item => item.StartTime + item.Duration)) - pairList.Min(tr2 => tr2.Value.Min(item => item.StartTime));

            Dictionary<SourceItem, SourceItem> pairs = new Dictionary<SourceItem, SourceItem>();
            // Maps each old group ID to a new GUID, shared across all pasted tracks. Items grouped
            // together before the paste stay grouped together after it, in a group separate from
            // the originals.
            Dictionary<Guid, Guid> idPair = new Dictionary<Guid, Guid>();

            for (int i = 0; i < pairList.Count; i++)
            {
                List<VisualItem> items = new List<VisualItem>();
                VisualItem tempItem = null;

                KeyValuePair<TrackViewModel, List<VisualItem>> pair = pairList[i];
                foreach (VisualItem item in pair.Value)
                {
                    // A fresh clone per paste leaves the clipboard untouched, so repeated pastes
                    // create independent items. Linked clones are paired up the same way as in
                    // CopyItems.
                    tempItem = item.Clone() as VisualItem;
                    if (item is SourceItem && (item as SourceItem).LinkedItem != null)
                    {
                        if (pairs.ContainsKey((item as SourceItem).LinkedItem))
                        {
                            (tempItem as SourceItem).LinkedItem = pairs[(item as SourceItem).LinkedItem];
                            pairs[(item as SourceItem).LinkedItem].LinkedItem = tempItem as SourceItem;
                            pairs.Remove((item as SourceItem).LinkedItem);
                        }
                        else
                        {
                            pairs.Add(item as SourceItem, tempItem as SourceItem);
                        }
                    }
                    items.Add(tempItem);
                }
                foreach (VisualItem item in items)
                {
                    if (item.GroupType != ItemGroupType.None && item.GroupID != Guid.Empty)
                    {
                        if (!idPair.ContainsKey(item.GroupID))
                        {
                            idPair.Add(item.GroupID, Guid.NewGuid());
                        }
                        item.GroupID = idPair[item.GroupID];
                    }
                }
                // Walks the clipboard items and their new clones in parallel by index; both lists
                // share one order because the clones were built from pair.Value in sequence. When
                // a source has a CrossDissolve fade-in and a previous pasted item exists, the
                // clone gets a copy of that transition crossed with that previous item.
                for (int maxTimeIndex = 0, oldTimeIndex = 0; oldTimeIndex < pair.Value.Count && maxTimeIndex < items.Count; maxTimeIndex++, oldTimeIndex++)
                {
                    VisualItem oldTimeOperationItem = pair.Value[oldTimeIndex];
                    tempItem = items[maxTimeIndex];
                    if (oldTimeOperationItem == null || tempItem == null)
                    {
                        break;
                    }
                    SourceItem tSourceItem = tempItem as SourceItem;
                    SourceItem oldTimeOperationItemSource = oldTimeOperationItem as SourceItem;
                    if (oldTimeOperationItemSource != null && tSourceItem != null && oldTimeOperationItemSource.FadeInTransition != null && oldTimeOperationItemSource.FadeInTransition.TransitionType == TransitionType.CrossDissolve)
                    {
                        SourceItem prevItem = GetPrevousItem(items, tempItem) as SourceItem;
                        if (prevItem != null)
                        {
                            tSourceItem.FadeInTransition = oldTimeOperationItemSource.FadeInTransition.Clone() as TransitionItem;
                            tSourceItem.FadeInTransition.CrossItem = prevItem;
                        }
                    }
                }
                // GetAllTracks is read again because earlier iterations may have added tracks. A
                // track that receives items is removed from allTracks, leaving only the untouched
                // tracks for the final shift pass.
                if (GetAllTracks().Contains(pair.Key))
                {
                    if (mode == TrackOperateMode.ShiftMode)
                    {
                        pair.Key.ShiftInsert(items, CurrentTime, shiftLeftTime);
                    }
                    else
                    {
                        pair.Key.InsertItems(items, CurrentTime, mode);
                    }
                    allTracks.Remove(pair.Key);
                }
                else
                {
                    // The source track is hidden or gone. A non-video track related to an already
                    // pasted track goes into the audio track of Children[1]. Anything else gets a
                    // new track from AddTrack, and its items go into Children[1] for video, or
                    // into the audio track of Children[Count - 3] otherwise.
                    bool isVideoTrack = pair.Key is VideoTrackViewModel;
                    bool isInsert = false;

                    if (i > 0)
                    {
                        for (int j = 0; j < i; j++)
                        {
                            if (pair.Key.IsRelativeTrack(pairList[j].Key) && !isVideoTrack)
                            {
                                AudioTrackViewModel audioTrackVM = (Children[1] as VideoTrackViewModel).AudioTrack;
                                audioTrackVM.IsVisible = true;
                                audioTrackVM.InsertItems(items, CurrentTime, mode);
                                isInsert = true;
                                break;
                            }
                        }
                    }

                    if (!isInsert)
                    {
                        AddTrack(isVideoTrack, !isVideoTrack);
                        (isVideoTrack ? Children[1] as TrackViewModel : (Children[Children.Count - 3] as VideoTrackViewModel).AudioTrack).InsertItems(items, CurrentTime, mode);
                    }
                }
            }

            // In shift mode, every visible track that received nothing is shifted at the cursor by
            // the same span as the pasted block.
            if (mode == TrackOperateMode.ShiftMode)
            {
                foreach (TrackViewModel track in allTracks)
                {
                    track.ShiftTrack(CurrentTime, shiftLeftTime);
                }
            }
            _leftCopyTime = 0;
            this.UndoHistory.Commit();
        }

        private void ShowProgressDialog()
        {
        }

        /// <summary>
        /// Pastes with the mode PasteItems stored in _pasteMode. AddingAsynItemCount is raised for
        /// the duration, so IsAddingAsyn reads true while the paste runs. Afterwards an empty
        /// action is queued on the current dispatcher at Background priority.
        /// </summary>
        private void _progressDialog_SourceInitialized(object sender, EventArgs e)
        {
            AddingAsynItemCount++;
            PasteVisualItems(_pasteMode);
            AddingAsynItemCount--;
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate { }));
        }

        /// <summary>
        /// For items, the mode is stored in _pasteMode, which _progressDialog_SourceInitialized
        /// hands to PasteVisualItems. Keyframes are pasted directly, as one undo unit, into every
        /// selected source or effect item, iterating over a copy of the selection.
        /// </summary>
        public void PasteItems(TrackOperateMode mode)
        {
            if (_copyFormat == CopyFormat.Items)
            {
                this._pasteMode = mode;
                ShowProgressDialog();
            }
            else
            {
                UndoHistory.Start("UndoUnit_PasteKeyFrames", EditingViewSolution.OnTimelineChanged);
                foreach (var vm in SelectItems.ToList())
                {
                    var svm = vm as SourceItemViewModel;
                    if (svm != null)
                    {
                        svm.PasteKeyFrams(_copyKeyframes);
                        continue;
                    }

                    var evm = vm as EffectItemViewModel;
                    if (evm != null)
                        evm.PasteKeyFrams(_copyKeyframes);
                }
                UndoHistory.Commit();
            }
        }

        /// <summary>
        /// Removes every empty track through the model as one undo unit. The command's predicate
        /// reads the model's HasEmptyTracks.
        /// </summary>
        public void RemoveEmptyTrack()
        {
            UndoHistory.Start("Remove empty track");
            _model.RemoveEmptyTracks();
            UndoHistory.Commit();
        }

        public void NotifyLockEnabled()
        {
            _model.NotifyLockEnabled();
        }

        public void LockTrackForMultiExport(bool locked)
        {
            _model.LockTrackForMultiExport(locked);
        }

        /// <summary>
        /// Places one arrow per track at its vertical middle, shifted up by 2, so a track spanning
        /// 100..140 gets an arrow at 118. A null track list draws the line without arrows. The
        /// insert line is then made visible.
        /// </summary>
        internal void UpdateDraggingline(double positon, List<TrackViewModel> arrowTracks)
        {
            List<double> arrowHeights = arrowTracks != null ? arrowTracks.Select(track => (track.TopOffset + track.BottomOffset) / 2 - 2.0).ToList() : new List<double>();

            TimelineEventHelper.UpdateDraggingLine(positon, arrowHeights);
            IsInsertLineVisible = true;
        }

        /// <summary>
        /// Reverses OnTimelineLoaded. Commands are unregistered on every call. The helpers and
        /// cached UI parts are released only when the view was loaded and the sender is a
        /// FrameworkElement, and _fixedAreaButton keeps its reference.
        /// </summary>
        void OnTimelineUnLoaded(object sender)
        {
            UnRegisterCommand();

            FrameworkElement fwElement = sender as FrameworkElement;

            if (fwElement != null)
            {
                if (_isLoaded)
                {
                    _isLoaded = false;

                    timelineCtrl = null;
                    _timelineScrollViewer = null;
                    _toolGroup = null;

                    if (this.TimelineEventHelper != null)
                    {
                        this.TimelineEventHelper.DetachUIEvent(fwElement);
                        this.TimelineEventHelper = null;
                    }

                    if (_tbHelper != null)
                    {
                        _tbHelper.DetachUIEvent(fwElement.FindName("TimeBarContainer") as FrameworkElement);
                        _tbHelper = null;
                    }

                    if (_fixedAreaButton != null)
                    {
                        _fixedAreaButton.ContextMenu.SizeChanged -= FixedAreaContextMenu_SizeChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Static fields are shared by every TimelineViewModel instance. _playingSeek is true only
        /// while a playback-reported position is being applied, and during that time
        /// OnCurrentTimeChanged skips publishing MovieTimeShowChangedEvent.
        /// </summary>
        private static PlaybackState _playbackState = PlaybackState.Stop;
        static bool _playingSeek = false;
        /// <summary>
        /// Applies position reports for Stop, Pause and Play; other states are ignored. When the
        /// position differs from the cursor, the cursor moves. While playing, the view then follows
        /// playback; otherwise it only keeps the cursor visible. Scrolling is skipped while
        /// TimelineEventHelper is null.
        /// </summary>
        private void HandlePlaybackTimeChangedAction(PlaybackTimeChangedEventArgs arg)
        {
            PlaybackState state = arg.State;
            if ((state == PlaybackState.Stop) || (state == PlaybackState.Pause) || (state == PlaybackState.Play))
            {
                _playingSeek = true;
                if (_playbackState != arg.State)
                    _playbackState = arg.State;

                if (arg.Position != CurrentTime)
                {
                    CurrentTime = arg.Position;

                    if (TimelineEventHelper != null)
                    {
                        if (arg.State == PlaybackState.Play)
                        {
                            TimelineEventHelper.ScrollTimelineWhenPlaying();
                        }
                        else
                        {
                            TimelineEventHelper.ScrollKeepTimeCursorVisible();
                        }
                    }
                }
                _playingSeek = false;
            }
        }

        /// <summary>
        /// Reacts to a change of aspect ratio, resolution, frame rate or audio channel. A
        /// frame-rate change converts the item positions and the cursor, and computes where the old
        /// cursor lands at the new rate, capped at Duration. Aspect and resolution changes notify
        /// dependent properties, an audio channel change marks the timeline modified, and any of
        /// these changes triggers OnTimelineChanged.
        /// </summary>
        private void HandleMovieOptionChangedEvent(MovieOptionChangedEventArgs args)
        {
            long currentTime = this.CurrentTime;
            if (args.OldSetting.AspectRatio != args.NewSetting.AspectRatio
                || args.OldSetting.Resolution != args.NewSetting.Resolution
                || args.OldSetting.FrameRate != args.NewSetting.FrameRate
                || args.OldSetting.AudioChannel != args.NewSetting.AudioChannel)
            {
                if (args.NewSetting.FrameRate != args.OldSetting.FrameRate)
                {
                    // currentTime holds a duration at the old rate until the new rate is in place.
                    // It is then turned back into a frame count and compared with the converted
                    // cursor; if the two differ, MovieTimeShowChangedEvent moves the time display
                    // there.
                    currentTime = RefTime.FrameCountToDuration(this.CurrentTime, args.OldSetting.FrameRate.DoubleValue);

                    SelleVan.Editing.Extensions.TimelineExtensions.UpdateItemsFrameRate(this.DataModel, args.OldSetting.FrameRate.DoubleValue, args.NewSetting.FrameRate.DoubleValue);
                    UpdateCurrentTime(args.OldSetting.FrameRate.DoubleValue, args.NewSetting.FrameRate.DoubleValue);
                    OnPropertyChanged("FrameRate");
                    currentTime = RefTime.DurationToFrameCount(currentTime, FrameRate);
                    currentTime = currentTime > Duration ? Duration : currentTime;
                }
                if (args.NewSetting.AspectRatio != args.OldSetting.AspectRatio)
                {
                    OnPropertyChanged("AspectRatioValue");
                }
                if (args.NewSetting.Resolution != args.OldSetting.Resolution)
                {
                    OnPropertyChanged("Is4KResolution");
                }
                if (args.NewSetting.AudioChannel != args.OldSetting.AudioChannel)
                {
                    this.DataModel.IsModified = true;
                }

                EditingViewSolution.OnTimelineChanged();

                if (currentTime != this.CurrentTime)
                {
                    EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Publish(new MovieTimeShowChangedEventArgs(this.CurrentTime, currentTime));
                }
            }
        }

        /// <summary>
        /// Deletions from the gallery first remove the model items that use those assets. Then, for
        /// every deleted ID, items still referring to it refresh their thumbnails.
        /// </summary>
        void HandleAssetDeleteEvent(AssetDeleteEventArgs args)
        {
            if (args.DeletedActions == AssetDeleteActions.Gallery)
            {
                DataModel.RemoveItemsByAssetID(args.AssetIdList, null);
            }

            foreach (AssetId assetId in args.AssetIdList)
            {
                VerifyItemsAssetExistence(assetId);
            }
        }

        /// <summary>
        /// A changed asset refreshes the thumbnails of the items that use its new media ID.
        /// </summary>
        void HandleAssetChangedEvent(AssetChangedEventArgs args)
        {
            VerifyItemsAssetExistence(args.NewMedia.ID);
        }

        /// <summary>
        /// Every effect property change refreshes the export button. With two or more tracks
        /// selected, the first selected effect track is the master. Each other selected effect
        /// track copies, for every hidden effect, the master's Long property values and the effect
        /// visibility at the same effect and property index. A slave with 3 hidden effects and a
        /// master with 2 syncs only the first two.
        /// </summary>
        void HandlePropertyChangedEvent(PropertyValueChangeEventArgs args)
        {
            var window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.UpdateExportButtonStatus();
            }

            if (SelectTracks.Count <= 1)
            {
                return;
            }
            string propertyName = args.PropertyName;
            EffectItem propertyItem = (EffectItem)args.EffectItem;

            // A first selected track that is not an effect track stops the sync entirely.
            var masterTrack = SelectTracks[0].DataModel as EffectTrack;
            if (masterTrack == null)
            {
                return;
            }

            for (int i = 1; i < SelectTracks.Count; i++)
            {
                var slaveTrack = SelectTracks[i].DataModel as EffectTrack;

                if (slaveTrack == null || slaveTrack.HiddenEffects.Count == 0 || masterTrack.HiddenEffects.Count == 0)
                {
                    continue;
                }

                for (int eIndex = 0; eIndex < slaveTrack.HiddenEffects.Count; eIndex++)
                {
                    var effect = slaveTrack.HiddenEffects[eIndex];
                    if (masterTrack.HiddenEffects.Count > eIndex)
                    {
                        var refEffect = masterTrack.HiddenEffects[eIndex];
                        for (int pIndex = 0; pIndex < effect.EffectProperty.Properties.Count; pIndex++)
                        {
                            var property = effect.EffectProperty.Properties[pIndex];
                            if (property != null && property.Type == FXPropertyType.Long)
                            {
                                (property as FXPropertyLong).Value = (refEffect.EffectProperty.Properties[pIndex] as FXPropertyLong).Value;
                            }
                        }
                        effect.IsVisible = refEffect.IsVisible;
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches bus timeline actions. VisualSelect and EffectSelect make the item the single
        /// selection, and AdjustImageDurations gives every image on the item's video track the
        /// item's duration. The two RelationTransition actions add or remove the transition across
        /// its track, and UpdateInfoLifeTime redraws the waveform once the helper exists. Other
        /// actions, including the CurrentTimeChanged this class publishes, are ignored.
        /// </summary>
        void HandleTimelineActionEvent(TimelineActionEventArgs args)
        {
            SelleVan.Editing.VisualItem item = args.Parameter as SelleVan.Editing.VisualItem;

            switch (args.TimelineAction)
            {
                case TimelineAction.VisualSelect:
                    if (item != null)
                    {
                        var itemVM = FindVisualItemViewModel(item);
                        if (itemVM != null)
                        {
                            this.SetSelector(itemVM);
                        }
                    }

                    break;

                case TimelineAction.EffectSelect:
                    var effectVM = args.Parameter as EffectItemViewModel;
                    if (effectVM != null)
                    {
                        this.SetSelector(effectVM);
                    }
                    break;

                case TimelineAction.AdjustImageDurations:
                    if (item != null)
                    {
                        item.FindParent<VideoTrack>().SetDurationForAllImage(item.Duration);
                    }
                    break;

                case TimelineAction.RelationTransitionCheck:
                    var trans = item as TransitionItem;
                    if (trans != null)
                    {
                        trans.FindParent<Track>().ApplyTransition(ApplyTransitionType.AddMode, trans);
                    }

                    break;

                case TimelineAction.RelationTransitionReset:
                    var trans2 = item as TransitionItem;
                    if (trans2 != null)
                    {
                        trans2.FindParent<Track>().ApplyTransition(ApplyTransitionType.RemoveMode, trans2);
                    }
                    break;

                case TimelineAction.UpdateInfoLifeTime:
                    if (_tlEventHelper != null)
                    {
                        _tlEventHelper.DrawWaveform();
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Finds the view model for a model item among the items of all tracks, hidden ones
        /// included. SingleOrDefault throws InvalidOperationException if two view models wrap the
        /// same model item.
        /// </summary>
        private VisualItemViewModel FindVisualItemViewModel(SelleVan.Editing.VisualItem item)
        {
            if (item == null)
            {
                return null;
            }
            else
            {
                return AllTrackItems.SingleOrDefault(itemVM => itemVM.DataModel == item);
            }
        }

        /// <summary>
        /// Applies a height to the timeline and to every video and audio child track; other track
        /// types keep their height. TrackHeight is left to the caller.
        /// </summary>
        void ChangeTrackHeight(TrackHeight height)
        {
            this.Height = height;

            foreach (TrackViewModel trackVM in Children)
            {
                if (trackVM.Type == TrackType.Video || trackVM.Type == TrackType.Audio)
                {
                    trackVM.Height = height;
                }
            }
        }

        public void SetCurrentTime(long currentTime)
        {
            this.CurrentTime = currentTime;
        }

        public bool IgnoreCursorNotify
        {
            get
            {
                return _ignoreCursorNotify;
            }
            set
            {
                _ignoreCursorNotify = value;
            }
        }

        internal Brush GetSelectedLabel()
        {
            return null;
        }

        /// <summary>
        /// True only when something is selected and every selected item's AssetType shares at least
        /// one flag with Video | Image | Transition. One item with none of those flags makes the
        /// answer false.
        /// </summary>
        public bool CanSetDuration()
        {
            if (this.SelectItems == null || this.SelectItems.Count <= 0)
            {
                return false;
            }
            foreach (var it in this.SelectItems)
            {
                if((it.AssetType & GetDurationSettingTypes()) == AssetType.None)
                {
                    return false;
                }
            }
            return true;
        }

        private static AssetType GetDurationSettingTypes()
        {
            return AssetType.Video | AssetType.Image | AssetType.Transition;
        }

        public void TrySetDuration()
        {
        }

        #region Command Caller Methods

        /// <summary>
        /// Offered only when exactly one transition is selected. SetTransitionForAll checks this
        /// again before applying.
        /// </summary>
        private bool IsCanSetTransitionForAll()
        {
            if (this.SelectItems != null
                && this.SelectItems.Count == 1
                && this.SelectItems[0] is TransitionItemViewModel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the selected transition across its own track in AddMode, inside one undo unit.
        /// </summary>
        private void SetTransitionForAll()
        {
            if (IsCanSetTransitionForAll())
            {
                UndoHistory.Start("SetTransitionForAll", EditingViewSolution.OnTimelineChanged);
                TransitionItem transToCopy = (this.SelectItems[0] as TransitionItemViewModel).DataModel as TransitionItem;
                if (transToCopy != null)
                {
                    transToCopy.FindParent<Track>().ApplyTransition(ApplyTransitionType.AddMode, transToCopy);
                }
                UndoHistory.Commit();
            }
        }

        /// <summary>
        /// Enabled as soon as one selected audio item can fade in. The action then fades in each
        /// selected audio item that can, iterating over a copy of the selection; fade-out below
        /// works the same way.
        /// </summary>
        private bool IsCanDoSelectedAudioFadeIn()
        {
            if (this.SelectItems != null && this.SelectItems.Count > 0)
            {
                foreach (VisualItemViewModel it in this.SelectItems)
                {
                    var aItem = it as AudioItemViewModel;
                    if (aItem != null && aItem.IsCanDoFadeIn())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void DoSelectedAudioFadeIn()
        {
            if (IsCanDoSelectedAudioFadeIn())
            {
                UndoHistory.Start("DoSelectedAudioFadeIn", EditingViewSolution.OnTimelineChanged);
                foreach (VisualItemViewModel it in this.SelectItems.ToList())
                {
                    var aItem = it as AudioItemViewModel;
                    if (aItem != null && aItem.IsCanDoFadeIn())
                    {
                        aItem.DoFadeIn();
                    }
                }
                UndoHistory.Commit();
            }
        }

        private bool IsCanDoSelectedAudioFadeOut()
        {
            if (this.SelectItems != null && this.SelectItems.Count > 0)
            {
                foreach (VisualItemViewModel it in this.SelectItems)
                {
                    var aItem = it as AudioItemViewModel;
                    if (aItem != null && aItem.IsCanDoFadeOut())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void DoSelectedAudioFadeOut()
        {
            if (IsCanDoSelectedAudioFadeOut())
            {
                UndoHistory.Start("DoSelectedAudioFadeOut", EditingViewSolution.OnTimelineChanged);
                foreach (VisualItemViewModel it in this.SelectItems.ToList())
                {
                    var aItem = it as AudioItemViewModel;
                    if (aItem != null && aItem.IsCanDoFadeOut())
                    {
                        aItem.DoFadeOut();
                    }
                }
                UndoHistory.Commit();
            }
        }

        /// <summary>
        /// Removes the custom effects of every selected source item that has any. The undo unit is
        /// opened even when no item qualifies.
        /// </summary>
        private void DeleteAllEffects()
        {
            string undoUnitName = "Remove All Custom Effects";
            UndoHistory.Start(undoUnitName, EditingViewSolution.OnTimelineChanged);

            if (this.SelectItems != null && this.SelectItems.Count > 0)
            {
                foreach (VisualItemViewModel it in this.SelectItems)
                {
                    SourceItemViewModel sItem = it as SourceItemViewModel;
                    if (sItem != null && sItem.ReadOnlyCustomEffects.Count > 0)
                    {
                        sItem.RemoveAllCustomEffects();
                    }
                }
            }

            UndoHistory.Commit();
        }

        /// <summary>
        /// A selected group master with IsRidBlackEdge disables the command outright, wherever it
        /// sits in the selection. Otherwise the command is enabled when at least one selected
        /// source item has custom effects.
        /// </summary>
        private bool IsCanDeleteAllEffects()
        {
            bool canDeleted = false;

            if (this.SelectItems != null && this.SelectItems.Count > 0)
            {
                foreach (VisualItemViewModel it in this.SelectItems)
                {
                    SourceItemViewModel sItem = it as SourceItemViewModel;
                    if (sItem != null
                        && sItem.GroupType == ItemGroupType.Master
                        && sItem.IsRidBlackEdge)
                    {
                        canDeleted = false;
                        break;
                    }

                    if (sItem != null && sItem.ReadOnlyCustomEffects.Count > 0)
                    {
                        canDeleted = true;
                    }
                }
            }

            return canDeleted;
        }

        /// <summary>
        /// Toggles each selected audio item's waveform on its own, so a mixed selection stays mixed
        /// but inverted.
        /// </summary>
        private void ShowAudioWaveForm()
        {
            if (this.SelectItems != null && this.SelectItems.Count > 0)
            {
                foreach (VisualItemViewModel it in this.SelectItems)
                {
                    var aItem = it as AudioItemViewModel;
                    if (aItem != null)
                    {
                        aItem.IsWaveFormVisible = !(aItem.IsWaveFormVisible);
                    }
                }
            }
        }

        private bool CanSetAudioWaveForm()
        {
            return false;
        }
        #endregion

        /// <summary>
        /// After assets are dropped into start..end, a cursor outside that range, end exclusive,
        /// triggers two publications. A TimeCursorInItem action is published with -1 positions, and
        /// the time display is told to move from the cursor to start. A reversed range is ignored.
        /// </summary>
        internal void OnAssetsDropped(long start, long end)
        {
            if (start > end)
            {
                return;
            }
            if (CurrentTime < start || CurrentTime >= end)
            {
                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.TimeCursorInItem, null, -1, -1));
                EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Publish(new MovieTimeShowChangedEventArgs(this.CurrentTime, start));
            }
        }

        /// <summary>
        /// Walks every item, hidden tracks included, and refreshes the thumbnails of source items
        /// whose AssetID equals the given ID.
        /// </summary>
        void VerifyItemsAssetExistence(AssetId assetID)
        {
            foreach (VisualItemViewModel it in AllTrackItems)
            {
                SourceItemViewModel sItem = it as SourceItemViewModel;
                if (sItem != null && assetID == sItem.AssetID)
                {
                    sItem.ItemEventHelper.UpdateThumbnails();
                }
            }
        }

        /// <summary>
        /// Only while a speed change is in progress, keeps the cursor inside the selected item's
        /// span [start, start + duration - 1]. With an item at 100 for 50, a cursor at 90 moves to
        /// 100 and one at 160 moves to 149. A cursor inside goes to _speedChangingPosition, capped
        /// at 149. Unselected items are ignored.
        /// </summary>
        public void MakeTimeCursorInItem(VisualItemViewModel item)
        {
            if (!_isSpeedChanging)
            {
                return;
            }
            if (!item.IsSelected)
            {
                return;
            }

            if (CurrentTime < item.StartTime)
            {
                CurrentTime = item.StartTime;
            }
            else if(CurrentTime >= (item.StartTime + item.Duration))
            {
                CurrentTime = (item.StartTime + item.Duration) - 1;
            }
            else
            {
                long newPosition = Math.Min(_speedChangingPosition, item.StartTime + item.Duration - 1);
                if(newPosition != CurrentTime)
                {
                    CurrentTime = newPosition;
                }
            }
        }

        /// <summary>
        /// True when the cursor lies in the scroll viewer's visible time range, both ends included.
        /// The range comes from the horizontal offset and the viewport width, rounded and converted
        /// to times at the current Zoom. timelineCtrl must be set, which holds between load and
        /// unload.
        /// </summary>
        internal bool DetectTimeCursorVisible()
        {
            ScrollViewer sv = timelineCtrl.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (sv != null)
            {
                double visibleStartUIWidth = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom, sv.HorizontalOffset);
                long startTime = TimeLineConstant.ConvertUIWidthToTime(Zoom, visibleStartUIWidth);
                double visibleEndUIWidth = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom, sv.HorizontalOffset + sv.ViewportWidth);
                long endTime = TimeLineConstant.ConvertUIWidthToTime(Zoom, visibleEndUIWidth);

                if (CurrentTime >= startTime && CurrentTime <= endTime)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves a track by index in the model as one undo unit.
        /// </summary>
        public void MoveTrack(int oldIndex, int newIndex)
        {
            this.UndoHistory.Start("Move track", EditingViewSolution.OnTimelineChanged);

            _model.MoveTrack(oldIndex, newIndex);

            this.UndoHistory.Commit();
        }

        /// <summary>
        /// Only effect track view models among the selected tracks take the setting;
        /// SetTrackerModerate below filters the same way.
        /// </summary>
        public void SetTrackerScale(bool useScale)
        {
            foreach (TrackViewModel trackVM in SelectTracks)
            {
                if (trackVM is EffectTrackViewModel)
                {
                    (trackVM as EffectTrackViewModel).IsTrackerScaleUsed = useScale;
                }
            }
        }

        public void SetTrackerModerate(int moderate)
        {
            foreach (TrackViewModel trackVM in SelectTracks)
            {
                if (trackVM is EffectTrackViewModel)
                {
                    (trackVM as EffectTrackViewModel).TrackerModerate = moderate;
                }
            }
        }

        /// <summary>
        /// True while _progressDialog_SourceInitialized is pasting, the only place in this class
        /// that raises AddingAsynItemCount.
        /// </summary>
        internal bool IsAddingAsyn
        {
            get
            {
                return AddingAsynItemCount > 0;
            }
        }

        #region IMagneticObject

        /// <summary>
        /// Return all magnetic positions existing in view model
        /// </summary>
        /// <returns>
        /// The invoker can cache these positions and avoid getting them all the time
        /// when doing magnetic checks
        /// </returns>
        public List<long> GetMagnetPosList()
        {
            // The snap candidates are 0 and the cursor, plus MarkIn and MarkOut when the workspace
            // is enabled.
            List<long> magnetPosList = new List<long>();

            magnetPosList.Add(0);
            magnetPosList.Add(CurrentTime);
            if (this.IsWorkSpaceEnabled)
            {
                magnetPosList.Add(this.MarkIn);
                magnetPosList.Add(this.MarkOut);
            }

            return magnetPosList;
        }

        /// <summary>
        /// Draws an up-arrow adorner on the time bar for each snap candidate equal to the snapped
        /// position; -1 means nothing snapped. Several candidates can match at once, so a cursor at
        /// 0 yields arrows for both the start and the cursor. Each arrow replaces any earlier arrow
        /// of its kind. Nothing is drawn before the view is loaded or when there is no adorner
        /// layer.
        /// </summary>
        public void ShowMagnetIndicator(long magnetedPos, TimelineMagnetAction action)
        {
            if (magnetedPos == -1)
            {
                return;
            }
            if (timelineCtrl != null)
            {
                FrameworkElement tbContentContainer = timelineCtrl.FindChildByName("TimeBarContentContainer");
                if (tbContentContainer != null)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(tbContentContainer);
                    if (layer != null)
                    {
                        double uiOffset = TimeLineConstant.ConvertTimeToUIWidth(this.Zoom, magnetedPos);

                        if (magnetedPos == 0)
                        {
                            if (timelineStartAdorner != null)
                            {
                                layer.Remove(timelineStartAdorner);
                                timelineStartAdorner = null;
                            }
                            timelineStartAdorner = new MagnetUpArrowAdorner(tbContentContainer, uiOffset, 30);
                            layer.Add(timelineStartAdorner);
                            IsShowMagnetIndicator = true;
                        }
                        if (magnetedPos == this.CurrentTime)
                        {
                            if (timeCursorAdorner != null)
                            {
                                layer.Remove(timeCursorAdorner);
                                timeCursorAdorner = null;
                            }
                            timeCursorAdorner = new MagnetUpArrowAdorner(tbContentContainer, uiOffset, 30);
                            layer.Add(timeCursorAdorner);

                            IsShowMagnetIndicator = true;
                        }

                        if (this.IsWorkSpaceEnabled)
                        {
                            if (this.MarkIn == magnetedPos)
                            {
                                if (markInAdorner != null)
                                {
                                    layer.Remove(markInAdorner);
                                    markInAdorner = null;
                                }
                                markInAdorner = new MagnetUpArrowAdorner(tbContentContainer, uiOffset, 30);
                                layer.Add(markInAdorner);
                                IsShowMagnetIndicator = true;
                            }
                            if (this.MarkOut == magnetedPos)
                            {
                                if (markOutAdorner != null)
                                {
                                    layer.Remove(markOutAdorner);
                                    markOutAdorner = null;
                                }
                                markOutAdorner = new MagnetUpArrowAdorner(tbContentContainer, uiOffset, 30);
                                layer.Add(markOutAdorner);
                                IsShowMagnetIndicator = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes whichever of the four magnet arrows are present and clears their fields, so the
        /// next ShowMagnetIndicator starts from nothing.
        /// </summary>
        public void HideMagnetIndicator(TimelineMagnetAction action)
        {
            if (timelineCtrl != null)
            {
                FrameworkElement tbContentContainer = timelineCtrl.FindChildByName("TimeBarContentContainer");
                if (tbContentContainer != null)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(tbContentContainer);
                    if (layer != null)
                    {
                        if (timelineStartAdorner != null)
                        {
                            layer.Remove(timelineStartAdorner);
                            timelineStartAdorner = null;
                        }
                        if (timeCursorAdorner != null)
                        {
                            layer.Remove(timeCursorAdorner);
                            timeCursorAdorner = null;
                        }
                        if (markInAdorner != null)
                        {
                            layer.Remove(markInAdorner);
                            markInAdorner = null;
                        }
                        if (markOutAdorner != null)
                        {
                            layer.Remove(markOutAdorner);
                            markOutAdorner = null;
                        }
                    }
                }
            }
        }

        #endregion

        #region Public Properties (for xml)

        /// <summary>
        /// Set on load and cleared on unload. Many handlers check it for null before scrolling or
        /// drawing.
        /// </summary>
        public TimelineEventHelper TimelineEventHelper
        {
            get
            {
                return _tlEventHelper;
            }
            set
            {
                _tlEventHelper = value;
                OnPropertyChanged("TimelineEventHelper");
            }
        }

        public FrameworkElement View
        {
            get
            {
                return timelineCtrl;
            }
        }

        internal TimeBarEventHelper TBHelper
        {
            get
            {
                return _tbHelper;
            }
        }

        /// <summary>
        /// Holds the mixed state as Middle. The model is written only when its value differs, which
        /// keeps this setter and timeline_PropertyChanged from triggering each other.
        /// </summary>
        public TrackHeight Height
        {
            get { return _height; }
            set
            {
                _height = value;
                if ((_model != null) && (_model.Height != value))
                {
                    _model.Height = value;
                }
                OnPropertyChanged("Height");
            }
        }

        internal SelleVan.Editing.Timeline DataModel
        {
            get
            {
                return _model;
            }
        }

        public History UndoHistory
        {
            get
            {
                return _model.UndoHistory;
            }
        }

        /// <summary>
        /// Decided by the first selected item only. A transition or effect mask in first place
        /// blocks copying, even when other selected items could be copied.
        /// </summary>
        public bool IsCopyItemsEnable
        {
            get
            {
                if (_selectItems.Count <= 0)
                {
                    return false;
                }
                else
                {
                    switch (_selectItems[0].AssetType)
                    {
                        case AssetType.Transition:
                        case AssetType.EffectMask:
                            return false;
                        default:
                            return true;
                    }
                }
            }
        }

        /// <summary>
        /// Any sticky keyframe selected on the effect item blocks deletion. Otherwise deletion
        /// needs a non-empty selection.
        /// </summary>
        public bool IsCanDeleteItems
        {
            get
            {
                EffectItemViewModel selectedEffectItem = GetKeyFrameSelectedEffectItem();
                if (selectedEffectItem != null)
                {
                    List<KeyFrame> keyFrames = selectedEffectItem.GetSelectedKeyFramesInteral();
                    if (keyFrames != null && keyFrames.Count > 0)
                    {
                        foreach (KeyFrame frame in keyFrames)
                        {
                            if (frame.IsSticky)
                            {
                                return false;
                            }
                        }
                    }
                }
                return _selectItems.Count > 0;
            }
        }

        /// <summary>
        /// Applies the same sticky-keyframe block as deletion, then the copy rule.
        /// </summary>
        public bool IsCutItemsEnable
        {
            get
            {
                EffectItemViewModel selectedEffectItem = GetKeyFrameSelectedEffectItem();
                if (selectedEffectItem != null)
                {
                    List<KeyFrame> keyFrames = selectedEffectItem.GetSelectedKeyFramesInteral();
                    if (keyFrames != null && keyFrames.Count > 0)
                    {
                        foreach (KeyFrame frame in keyFrames)
                        {
                            if (frame.IsSticky)
                            {
                                return false;
                            }
                        }
                    }
                }
                return IsCopyItemsEnable;
            }
        }

        /// <summary>
        /// Checks the clipboard that matches the last copy format, so the other clipboard's
        /// contents do not matter.
        /// </summary>
        public bool IsPasteItemsEnable
        {
            get
            {
                if (_copyFormat == CopyFormat.Items)
                {
                    return _copyItems.Count > 0;
                }
                else
                {
                    return _copyKeyframes.Count > 0;
                }
            }
        }

        public CopyFormat CopyFormat
        {
            get
            {
                return _copyFormat;
            }
        }

        /// <summary>
        /// Mirrors the overlap test in PasteVisualItems. Keyframe clipboards never qualify, and
        /// modes other than replace always do. Replace mode fails when any copied item would start
        /// inside an existing item of its visible source track.
        /// </summary>
        internal bool CanItemsPaste(TrackViewModel targetTrack, TrackOperateMode mode)
        {
            if (CopyFormat != CopyFormat.Items)
            {
                return false;
            }

            if (mode != TrackOperateMode.ReplaceMode)
            {
                return true;
            }

            List<TrackViewModel> allTracks = GetAllTracks();
            foreach (var pair in _copyItems)
            {
                if (allTracks.Contains(pair.Key))
                {
                    var destTrack = pair.Key;
                    double offset = 0;
                    foreach (var item in pair.Value)
                    {
                        offset = CurrentTime + item.StartTime;
                        if (destTrack.Children.Count(vItem => (vItem as VisualItemViewModel).StartTime <= offset && (vItem as VisualItemViewModel).Duration + (vItem as VisualItemViewModel).StartTime > offset) > 0)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// True as soon as one selected source or effect item accepts the keyframes. It iterates
        /// over a copy of the selection.
        /// </summary>
        internal bool CanKeyFramesPaste(VisualItemViewModel item, TrackOperateMode mode)
        {
            bool result = false;
            foreach (VisualItemViewModel vm in SelectItems.ToList())
            {
                var svm = vm as SourceItemViewModel;
                if (svm != null)
                {
                    result = svm.CanPasteKeyFrames(_copyKeyframes);
                }
                else
                {
                    var evm = vm as EffectItemViewModel;
                    if (evm != null)
                        result = evm.CanPasteKeyFrames(_copyKeyframes);
                }

                if (result)
                    return result;
            }

            return result;
        }

        public bool IsCanRemoveEmptyTrack
        {
            get
            {
                return _model.HasEmptyTracks;
            }
        }

        public bool IsCanRemoveTrack
        {
            get
            {
                return _model.CanRemoveTrack;
            }
        }

        public bool IsCanZoomIn
        {
            get
            {
                return (ZoomBarValue < 0) ? true : false;
            }
        }

        public bool IsCanZoomOut
        {
            get
            {
                return (ZoomBarValue > MinZoom) ? true : false;
            }
        }

        /// <summary>
        /// Trim needs one clip: either one unlinked item, or two items where the first has a linked
        /// partner. A linked video selected alone gives false, and the same video selected with its
        /// audio gives true.
        /// </summary>
        public bool IsTrimEnable
        {
            get
            {
                if (SelectItems.Count > 2 || SelectItems.Count < 1)
                {
                    return false;
                }
                var firstItem = SelectItems[0];
                bool isLinked = false;
                var sItem = firstItem as SourceItemViewModel;
                if (sItem != null)
                {
                    if (sItem.LinkedItem != null)
                    {
                        isLinked = true;
                    }
                }

                if ((isLinked && SelectItems.Count == 2) || (!isLinked && SelectItems.Count == 1))
                {
                    return true;
                }


                return false;
            }
        }

        public bool IsUndoRidBlackBarsEnable
        {
            get
            {
                if (SelectItems.Count > 2 || SelectItems.Count < 1)
                {
                    return false;
                }
                var firstItem = SelectItems[0];
                bool isLinked = false;
                var sItem = firstItem as SourceItemViewModel;
                if (sItem != null)
                {
                    if (sItem.LinkedItem != null)
                    {
                        isLinked = true;
                    }
                }

                if (isLinked && SelectItems.Count == 2)
                {
                    return false;
                }
                else if(!isLinked)
                {
                    if (SelectItems.Count > 0)
                        return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns a width:height pair for the pixels of a source frame. The sizes 720x576,
        /// 704x576, 352x288, 720x480, 704x480 and 352x240 get fixed pairs for 16:9 and 4:3, and 1:1
        /// for any other aspect. All other sizes compute width = aspectW * sourceHeight and height
        /// = aspectH * sourceWidth. So 1920x1080 at 16:9 gives 17280:17280 and 1440x1080 gives
        /// 17280:12960. Same gives equal values, and an unlisted aspect gives 0:0.
        /// </summary>
        public static Size GetPixelAspectRatio(int sourceWidth, int sourceHeight, AspectRatio videoAspectRatio)
        {
            Size retVal = new Size(1, 1);
            Size nativeVideoSize = new Size(sourceWidth, sourceHeight);
            AspectRatio aspectRatio = videoAspectRatio;
            int aspectMultiplierWidth = 0;
            int aspectMultiplierHeight = 0;

            if ((nativeVideoSize.Width == 720 && nativeVideoSize.Height == 576)
                || (nativeVideoSize.Width == 704 && nativeVideoSize.Height == 576)
                || (nativeVideoSize.Width == 352 && nativeVideoSize.Height == 288))
            {
                switch (aspectRatio)
                {
                    case AspectRatio.Ratio16v9:
                        retVal.Width = 16;
                        retVal.Height = 11;
                        break;
                    case AspectRatio.Ratio4v3:
                        retVal.Width = 12;
                        retVal.Height = 11;
                        break;
                    default:
                        break;
                }
                return retVal;
            }
            else if ((nativeVideoSize.Width == 720 && nativeVideoSize.Height == 480)
                || (nativeVideoSize.Width == 704 && nativeVideoSize.Height == 480)
                || (nativeVideoSize.Width == 352 && nativeVideoSize.Height == 240))
            {
                switch (aspectRatio)
                {
                    case AspectRatio.Ratio16v9:
                        retVal.Width = 40;
                        retVal.Height = 33;
                        break;
                    case AspectRatio.Ratio4v3:
                        retVal.Width = 10;
                        retVal.Height = 11;
                        break;
                    default:
                        break;
                }
                return retVal;
            }

            if (aspectRatio == AspectRatio.Ratio16v9)
            {
                aspectMultiplierWidth = 16;
                aspectMultiplierHeight = 9;
            }
            else if (aspectRatio == AspectRatio.Ratio9v16)
            {
                aspectMultiplierWidth = 9;
                aspectMultiplierHeight = 16;
            }
            else if (aspectRatio == AspectRatio.Ratio4v3)
            {
                aspectMultiplierWidth = 4;
                aspectMultiplierHeight = 3;
            }
            else if (aspectRatio == AspectRatio.Ratio22v10)
            {
                aspectMultiplierWidth = 221;
                aspectMultiplierHeight = 100;
            }
            else if (aspectRatio == AspectRatio.Ratio2vz)
            {
                aspectMultiplierWidth = 2;
                aspectMultiplierHeight = 1;
            }
            else if (aspectRatio == AspectRatio.Same)
            {
                aspectMultiplierWidth = (int)nativeVideoSize.Width;
                aspectMultiplierHeight = (int)nativeVideoSize.Height;
            }

            retVal.Width = aspectMultiplierWidth * nativeVideoSize.Height;
            retVal.Height = aspectMultiplierHeight * nativeVideoSize.Width;

            return retVal;
        }

        public long Duration
        {
            get
            {
                return _model.Duration;
            }
        }

        public long DurationWithInvisilbleItems
        {
            get
            {
                return _model.DurationWithInvisilbleItems;
            }
        }

        /// <summary>
        /// Frame rate and aspect ratio come from the current project settings, not from the model.
        /// </summary>
        public double FrameRate
        {
            get
            {
                return EditingViewSolution.Current.Setting.FrameRate.DoubleValue;
            }
        }

        public double AspectRatioValue
        {
            get
            {
                return EditingViewSolution.Current.Setting.AspectRatio.DoubleValue;
            }
        }

        /// <summary>
        /// True for widths of 3840 or more.
        /// </summary>
        public bool Is4KResolution
        {
            get
            {
                if (EditingViewSolution.Current.Setting.Resolution.Width < 3840)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsWorkSpaceEnabled
        {
            get
            {
                return _model.IsWorkspaceEnabled;
            }
            set
            {
                _model.IsWorkspaceEnabled = value;
            }
        }

        public bool IsMagnetSelected
        {
            get
            {
                return _isMagnetSelected;
            }
            set
            {
                if (_isMagnetSelected != value)
                {
                    _isMagnetSelected = value;

                    OnPropertyChanged("IsMagnetSelected");
                }
            }
        }

        /// <summary>
        /// Created on first read and kept for the life of this view model.
        /// </summary>
        public MagnetHelper MagnetHelper
        {
            get
            {
                if (_magnetHelper == null)
                {
                    _magnetHelper = new MagnetHelper();
                }

                return _magnetHelper;
            }
        }

        /// <summary>
        /// Falls back to MultiLineEdit while no tool box is loaded. The setter stores nothing and
        /// only raises the change notification.
        /// </summary>
        public ToolButtonValue SelectedTool
        {
            get
            {
                if (_toolGroup != null)
                {
                    return _toolGroup.SelectedTool;
                }
                return ToolButtonValue.MultiLineEdit;
            }
            set
            {
                OnPropertyChanged("SelectedTool");
            }
        }

        /// <summary>
        /// Keeps MarkIn at least one below MarkOut whenever MarkOut is positive. With MarkOut 100,
        /// setting 150 stores 99, and setting 99 also stores 99. With MarkOut 0 any value is
        /// stored. The notification is raised even when the model value is unchanged.
        /// </summary>
        public long MarkIn
        {
            get { return _model.MarkIn; }
            set
            {
                long newValue = value;

                if (newValue >= MarkOut - 1 && MarkOut > 0)
                {
                    newValue = MarkOut - 1;
                }

                if (_model.MarkIn != newValue)
                {
                    _model.MarkIn = newValue;
                }

                OnPropertyChanged("MarkIn");
            }
        }

        /// <summary>
        /// Keeps MarkOut at least MarkIn + 1, so with MarkIn 10, setting 5 or 10 stores 11. Unlike
        /// MarkIn, no condition on the other mark applies, so MarkIn 0 forces MarkOut to be at
        /// least 1.
        /// </summary>
        public long MarkOut
        {
            get { return _model.MarkOut; }
            set
            {
                long newValue = value;

                if (newValue <= MarkIn + 1)
                {
                    newValue = MarkIn + 1;
                }

                if (_model.MarkOut != newValue)
                {
                    _model.MarkOut = newValue;
                }

                OnPropertyChanged("MarkOut");
            }
        }

        #endregion Public Properties (for xml)

        #region Internal Properties

        internal SelectedLayer CurrentSeletedLayer
        {
            get
            {
                //This property is used to decide the selected layer

                if (!IsOneSelected)
                    return SelectedLayer.VisualItem;

                //Grouped items have same Selected layer.
                if (SelectItems[0].IsGrouped)
                    return SelectedLayer.VisualItem;

                foreach (VisualItemViewModel sVM in SelectItems)
                {
                    if (sVM.IsSelectedContent)
                    {
                        return SelectedLayer.VisualItem;
                    }
                }

                return SelectedLayer.VisualItem;
            }
        }

        #endregion Internal Properties

        #region Other Properties

        /// <summary>
        /// Returns the current scroll offsets and the scroll viewer's size as one Rect, or
        /// Rect.Empty before load.
        /// </summary>
        public Rect TimelineViewOffset
        {
            get
            {
                if (_timelineScrollViewer != null)
                {
                    return new Rect(_timelineScrollViewer.HorizontalOffset,
                        _timelineScrollViewer.VerticalOffset,
                        _timelineScrollViewer.ActualWidth,
                        _timelineScrollViewer.ActualHeight);
                }

                return Rect.Empty;
            }
        }

        /// <summary>
        /// MotionTrackerChanged reads this to decide whether to seek back to MotionTrackStartTime
        /// once tracking ends.
        /// </summary>
        public TrackingType TrackingType
        {
            get
            {
                return _trackingType;
            }
            set
            {
                _trackingType = value;
                OnPropertyChanged("TrackingType");
            }
        }

        #endregion Other Properties

        #region Dependency properties

        //Start for zoom
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set
            {
                SetValue(ZoomProperty, value);
            }
        }

        /// <summary>
        /// Zoom is the UI scale that the TimeLineConstant conversions use, and it equals
        /// 2^ZoomBarValue once the bar is set; its registered default is 2^-15. OnCoerceZoom runs
        /// before each change to capture the view under the old Zoom, and OnZoomChanged then
        /// scrolls using that capture.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(double), typeof(TimelineViewModel),
                new UIPropertyMetadata((1.0 / Math.Pow(2, 15)), OnZoomChanged, OnCoerceZoom));

        /// <summary>
        /// After a zoom change it updates the model and re-scrolls. During InitZoomRatio it calls
        /// ScrollKeepHorizontalMiddle. During a sliding zoom, isKeepTimeCursorMiddle picks between
        /// that call and keeping viewTime. Otherwise it keeps the middle when the cursor was
        /// visible before the change, and keeps viewTime when it was not.
        /// </summary>
        private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimelineViewModel ctrl = d as TimelineViewModel;
            if (ctrl != null)
            {
                ctrl.SyncZoomRatio();

                if (ctrl.TimelineEventHelper != null)
                {
                    if (ctrl.isInitZoom)
                    {
                        ctrl.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                    }
                    else if (ctrl.isSlidingZoom)
                    {
                        if (ctrl.isKeepTimeCursorMiddle == true)
                            ctrl.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                        else
                            ctrl.TimelineEventHelper.ScrollKeepView(ctrl.viewTime);
                    }
                    else if (ctrl.isTimeCursorVisible)
                    {
                        ctrl.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                    }
                    else
                        ctrl.TimelineEventHelper.ScrollKeepView(ctrl.viewTime);
                }
            }
        }

        /// <summary>
        /// Leaves the value unchanged and only captures state before the change. ctrl.Zoom still
        /// holds the old value here, so viewTime is the time at the viewport's middle under the old
        /// scale. Without a loaded view, isTimeCursorVisible stays false and viewTime keeps its
        /// previous value.
        /// </summary>
        private static object OnCoerceZoom(DependencyObject d, object baseValue)
        {
            TimelineViewModel ctrl = d as TimelineViewModel;
            if (ctrl != null)
            {
                ctrl.isTimeCursorVisible = false;

                if (ctrl.timelineCtrl != null)
                {
                    ScrollViewer sv = ctrl.timelineCtrl.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
                    if (sv != null)
                    {
                        double visibleAtMiddleUIWidth = TimeLineConstant.GetRoundUIWidthFromUIWidth(ctrl.Zoom, sv.HorizontalOffset + sv.ViewportWidth / 2);
                        ctrl.viewTime = TimeLineConstant.ConvertUIWidthToTime(ctrl.Zoom, visibleAtMiddleUIWidth);

                        ctrl.isTimeCursorVisible = ctrl.DetectTimeCursorVisible();
                    }
                }
            }

            return baseValue;
        }

        public double ZoomBarValue
        {
            get { return (double)GetValue(ZoomBarValueProperty); }
            set
            {
                SetValue(ZoomBarValueProperty, value);
            }
        }

        /// <summary>
        /// Zoom-bar exponent, default -1 (Zoom 0.5). Its range [MinZoom, 0] is kept by the zoom
        /// methods and OnMinZoomValueChanged, not by coercion.
        /// </summary>
        public static readonly DependencyProperty ZoomBarValueProperty =
            DependencyProperty.Register("ZoomBarValue", typeof(double), typeof(TimelineViewModel), new FrameworkPropertyMetadata((-1.0), OnZoomBarValueChanged));

        /// <summary>
        /// Turns the exponent into Zoom = 2^value: -3 gives 0.125, 0 gives 1, and -10 gives 1/1024.
        /// </summary>
        private static void OnZoomBarValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimelineViewModel)d).Zoom = Math.Pow(2, (double)e.NewValue);
        }

        protected virtual void OnZoomBarValueChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        public double MinZoom
        {
            get { return (double)GetValue(MinZoomProperty); }
            set
            {
                SetValue(MinZoomProperty, value);
            }
        }

        /// <summary>
        /// Lowest zoom-bar exponent, default -10.
        /// </summary>
        public static readonly DependencyProperty MinZoomProperty =
            DependencyProperty.Register("MinZoom", typeof(double), typeof(TimelineViewModel), new FrameworkPropertyMetadata((-10.0), OnMinZoomValueChanged));

        /// <summary>
        /// Raising MinZoom above the current bar value lifts the bar to the new minimum; lowering
        /// it leaves the bar alone.
        /// </summary>
        private static void OnMinZoomValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimelineViewModel)d).ZoomBarValue = (((TimelineViewModel)d).ZoomBarValue < (double)e.NewValue) ? (double)e.NewValue : ((TimelineViewModel)d).ZoomBarValue;
        }

        //End for zoom

        //Start for current time (also time cursor)
        public long CurrentTime
        {
            get { return (long)GetValue(CurrentTimeProperty); }
            internal set
            {
                SetValue(CurrentTimeProperty, value);
            }
        }

        /// <summary>
        /// Cursor position. The setter is internal, so code outside the assembly moves the cursor
        /// through SetCurrentTime or playback reports.
        /// </summary>
        public static readonly DependencyProperty CurrentTimeProperty =
            DependencyProperty.Register("CurrentTime", typeof(long), typeof(TimelineViewModel), new FrameworkPropertyMetadata((long)0, OnCurrentTimeChanged));

        /// <summary>
        /// On every cursor change it stores the old value in preCurrentTime, writes the new one to
        /// the model and publishes CurrentTimeChanged. The MovieTimeShowChangedEvent that moves the
        /// time display is skipped while _playingSeek is set.
        /// </summary>
        private static void OnCurrentTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimelineViewModel ctrl = d as TimelineViewModel;
            if (ctrl != null)
            {
                ctrl.preCurrentTime = (long)e.OldValue;
                ctrl.SyncCurrentTime((long)e.NewValue);
                EditingSolution.GetEvent<TimelineActionEvent>().Publish(new TimelineActionEventArgs(TimelineAction.CurrentTimeChanged, (long)e.NewValue));

                if (_playingSeek == false)
                    EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Publish(new MovieTimeShowChangedEventArgs((long)e.OldValue, (long)e.NewValue));
            }
        }

        //End for current time (also time cursor)

        //Start for insert offset
        public double InsertOffset
        {
            get { return (double)GetValue(InsertOffsetProperty); }
            set
            {
                SetValue(InsertOffsetProperty, value);
            }
        }

        public static readonly DependencyProperty InsertOffsetProperty =
            DependencyProperty.Register("InsertOffset", typeof(double), typeof(TimelineViewModel), new FrameworkPropertyMetadata(0.0, OnInsertOffsetChanged));

        /// <summary>
        /// Converts the insert line's UI offset into a time at the current Zoom and publishes it
        /// for the rhythm-marker insert tools. Nothing is published while the movie's duration is
        /// 0. EditingViewSolution.Current.Movie must be a Timeline for the cast.
        /// </summary>
        private static void OnInsertOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (((Timeline)(EditingViewSolution.Current.Movie)).Duration > 0)
            {
                long insertedTime = TimeLineConstant.ConvertUIWidthToTime(((TimelineViewModel)d).Zoom, (double)e.NewValue);
                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.IsShowingInsertRhythmMarkerTools, null, insertedTime, -1));
            }
        }

        //End for insert offset

        //Start for insert line visibility
        public bool IsInsertLineVisible
        {
            get { return (bool)GetValue(IsInsertLineVisibleProperty); }
            set
            {
                SetValue(IsInsertLineVisibleProperty, value);
            }
        }

        public static readonly DependencyProperty IsInsertLineVisibleProperty =
            DependencyProperty.Register("IsInsertLineVisible", typeof(bool), typeof(TimelineViewModel), new FrameworkPropertyMetadata(false, OnIsInsertLineVisibleChanged));

        /// <summary>
        /// Forwards the visibility to the timeline helper, which must exist; that holds between
        /// load and unload.
        /// </summary>
        private static void OnIsInsertLineVisibleChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            TimelineViewModel ctrl = d as TimelineViewModel;
            ctrl.TimelineEventHelper.SetInsertLineVisibility((bool)e.NewValue);
        }

        //End for insert line visibility

        //Start for marker visibility
        public bool IsLeftMarkerVisible
        {
            get
            {
                return (bool)GetValue(IsLeftMarkerVisibleProperty);
            }
            set
            {
                SetValue(IsLeftMarkerVisibleProperty, value);
            }
        }

        /// <summary>
        /// The marker visibility and position properties are plain storage with no change
        /// callbacks.
        /// </summary>
        public static readonly DependencyProperty IsLeftMarkerVisibleProperty =
             DependencyProperty.Register("IsLeftMarkerVisible", typeof(bool), typeof(TimelineViewModel), new UIPropertyMetadata((bool)false));

        public double LeftMarkerPosition
        {
            get
            {
                return (double)GetValue(LeftMarkerPositionProperty);
            }
            set
            {
                SetValue(LeftMarkerPositionProperty, value);
            }
        }

        public static readonly DependencyProperty LeftMarkerPositionProperty =
             DependencyProperty.Register("LeftMarkerPosition", typeof(double), typeof(TimelineViewModel), new UIPropertyMetadata((double)0));

        public bool IsRollMarkerVisible
        {
            get
            {
                return (bool)GetValue(IsRollMarkerVisibleProperty);
            }
            set
            {
                SetValue(IsRollMarkerVisibleProperty, value);
            }
        }

        public static readonly DependencyProperty IsRollMarkerVisibleProperty =
             DependencyProperty.Register("IsRollMarkerVisible", typeof(bool), typeof(TimelineViewModel), new UIPropertyMetadata((bool)false));

        public double RollMarkerPosition
        {
            get
            {
                return (double)GetValue(RollMarkerPositionProperty);
            }
            set
            {
                SetValue(RollMarkerPositionProperty, value);
            }
        }

        public static readonly DependencyProperty RollMarkerPositionProperty =
            DependencyProperty.Register("RollMarkerPosition", typeof(double), typeof(TimelineViewModel), new UIPropertyMetadata((double)0));

        public bool IsRightMarkerVisible
        {
            get
            {
                return (bool)GetValue(IsRightMarkerVisibleProperty);
            }
            set
            {
                SetValue(IsRightMarkerVisibleProperty, value);
            }
        }

        public static readonly DependencyProperty IsRightMarkerVisibleProperty =
             DependencyProperty.Register("IsRightMarkerVisible", typeof(bool), typeof(TimelineViewModel), new UIPropertyMetadata((bool)false));

        public double RightMarkerPosition
        {
            get
            {
                return (double)GetValue(RightMarkerPositionProperty);
            }
            set
            {
                SetValue(RightMarkerPositionProperty, value);
            }
        }

        public static readonly DependencyProperty RightMarkerPositionProperty =
             DependencyProperty.Register("RightMarkerPosition", typeof(double), typeof(TimelineViewModel), new UIPropertyMetadata((double)0));

        public bool ShowProgressiveBackgroundRenderingIndicator
        {
            get
            {
                return (bool)GetValue(ShowProgressiveBackgroundRenderingIndicatorProperty);
            }
            set
            {
                SetValue(ShowProgressiveBackgroundRenderingIndicatorProperty, value);
            }
        }

        public static readonly DependencyProperty ShowProgressiveBackgroundRenderingIndicatorProperty =
             DependencyProperty.Register("ShowProgressiveBackgroundRenderingIndicator", typeof(bool), typeof(TimelineViewModel), new UIPropertyMetadata((bool)false));

        //End for marker visibility

        // when user clicks "Track all tracks" the preview jumps back to this point when "timetrack done"
        public long MotionTrackStartTime
        {
            get
            {
                return (long)GetValue(MotionTrackStartTimeProperty);
            }
            internal set
            {
                SetValue(MotionTrackStartTimeProperty, value);
            }
        }

        public static readonly DependencyProperty MotionTrackStartTimeProperty =
              DependencyProperty.Register("MotionTrackStartTime", typeof(long), typeof(TimelineViewModel), new FrameworkPropertyMetadata((long)0));

        //End for MotionTrackStartTime

        #endregion Dependency properties

        #region Selection Methods

        public ObservableCollection<VisualItemViewModel> SelectItems
        {
            get
            {
                return _selectItems;
            }
        }

        public ObservableCollection<TrackViewModel> SelectTracks
        {
            get
            {
                return _selectTracks;
            }
        }

        /// <summary>
        /// A multiple selection also counts as one when the first item's related items number
        /// exactly as many as the rest. If GetRelatedItems of the first item returns one item while
        /// two are selected, this is true.
        /// </summary>
        public bool IsOneSelected
        {
            get
            {
                if (SelectItems.Count <= 0)
                {
                    return false;
                }
                if (SelectItems.Count == 1)
                {
                    return true;
                }
                var List = SelectItems[0].GetRelatedItems();
                if (List == null || List.Count != SelectItems.Count - 1)
                {
                    return false;
                }

                return true;
            }
        }

        public bool EnableTrackingUI
        {
            get
            {
                return _uiEnabled;
            }
            set
            {
                if (value != _uiEnabled)
                {
                    _uiEnabled = value;
                    OnPropertyChanged("EnableTrackingUI");
                }
            }
        }

        public ObservableCollection<TreeViewItemViewModel> AutoTrackChildren
        {
            get
            {
                return _autoTrackChildren;
            }
        }

        /// <summary>
        /// Refreshes the clipboard commands and restyles the selected source items. A single
        /// selection sets IsClipEffect false and ZIndex to InfoLiftTime; a multiple selection sets
        /// IsClipEffect true and ZIndex 0.
        /// </summary>
        public void UpdateSelectionCommands()
        {
            TimelineCommands.CutItemsCommand.RaiseCanExecuteChanged();
            TimelineCommands.CopyItemsCommand.RaiseCanExecuteChanged();
            TimelineCommands.PasteItemsCommand.RaiseCanExecuteChanged();
            TimelineCommands.DeleteItemsCommand.RaiseCanExecuteChanged();

            bool isOneSelected = IsOneSelected;
            foreach (VisualItemViewModel selected in SelectItems)
            {
                SourceItemViewModel sItem = selected as SourceItemViewModel;
                if (sItem != null)
                {
                    if (isOneSelected)
                    {
                        sItem.IsClipEffect = false;
                        sItem.ZIndex = InfoLiftTime;
                    }
                    else
                    {
                        sItem.IsClipEffect = true;
                        sItem.ZIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Makes item the single selection, together with its related items. A null item clears
        /// everything, and an item that is already the sole selection with selected content is left
        /// as it is. Track selection is cleared and every other selected item outside the related
        /// set is unselected. A non-locked item then selects its content and its parent track; a
        /// locked item ends with nothing new selected.
        /// </summary>
        public void SetSelector(VisualItemViewModel item)
        {
            if (item == null)
            {
                ClearAllSelectors();
                return;
            }

            if (IsOneSelected && item.IsSelected && item.IsSelectedContent)
            {
                return;
            }

            ClearTrackSelectors();

            List<VisualItemViewModel> relatedItems = item.SelectItem.GetRelatedItems();
            foreach (VisualItemViewModel selected in new List<VisualItemViewModel>(SelectItems))
            {
                if (item.SelectItem != selected)
                {
                    if (relatedItems == null || !relatedItems.Contains(selected))
                    {
                        selected.UnSetSelected();
                        if (selected.ParentTrack != null && !selected.ParentTrack.IsSelected)
                        {
                            selected.ParentTrack.IsSelected = false;
                        }
                    }
                }
            }

            if (!item.SelectItem.IsLocked)
            {
                item.SelectItem.SetSelectedContent(item);
                if (item.ParentTrack != null && !item.ParentTrack.IsSelected)
                {
                    item.ParentTrack.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Replaces the selection with the given items plus their related items, each represented
        /// by its SelectItem and skipping locked ones. Selected items outside this set are
        /// unselected, and then each given item sets its content. A null or empty sequence clears
        /// everything.
        /// </summary>
        public void SetSelectors(IEnumerable<VisualItemViewModel> items)
        {
            if (items == null || items.Count() <= 0)
            {
                ClearAllSelectors();
                return;
            }

            List<VisualItemViewModel> toSelect = new List<VisualItemViewModel>();
            foreach (VisualItemViewModel item in items)
            {
                if (!toSelect.Contains(item.SelectItem) && !item.SelectItem.IsLocked)
                {
                    toSelect.Add(item.SelectItem);
                }

                List<VisualItemViewModel> relatedItems = item.SelectItem.SelectItem.GetRelatedItems();
                if (relatedItems != null)
                {
                    foreach (VisualItemViewModel related in relatedItems)
                    {
                        if (!toSelect.Contains(related.SelectItem) && !related.SelectItem.IsLocked)
                        {
                            toSelect.Add(related.SelectItem);
                        }
                    }
                }
            }

            foreach (VisualItemViewModel selected in new List<VisualItemViewModel>(SelectItems))
            {
                if (!toSelect.Contains(selected))
                {
                    selected.UnSetSelected();
                }
            }

            foreach (VisualItemViewModel item in items)
            {
                if (!item.SelectItem.IsLocked)
                {
                    item.SelectItem.SetSelectedContent(item);
                }
            }
        }

        /// <summary>
        /// Adds to the selection. An item that is not its own SelectItem replaces the selection
        /// through SetSelector instead. Otherwise every selected item first selects itself as
        /// content, and then the item is added unless it is locked.
        /// </summary>
        public void AddSelector(VisualItemViewModel item)
        {
            if (item == null)
            {
                return;
            }

            if (item.SelectItem != item)
            {
                SetSelector(item);
                return;
            }

            foreach (VisualItemViewModel selected in SelectItems)
            {
                if (!selected.IsSelectedContent)
                {
                    selected.SetSelectedContent(selected);
                }
            }

            if (!item.SelectItem.IsLocked)
            {
                item.SelectItem.SetSelectedContent(item);
            }
        }

        public void AddSelectors(IEnumerable<VisualItemViewModel> items)
        {
            foreach (VisualItemViewModel item in items)
            {
                AddSelector(item);
            }
        }

        /// <summary>
        /// Unselects through item.SelectItem rather than through the item itself; null is ignored.
        /// </summary>
        public void RemoveSelector(VisualItemViewModel item)
        {
            if (item == null)
            {
                return;
            }

            item.SelectItem.UnSetSelected();
        }

        /// <summary>
        /// Clears track selection, then unselects every item through a copy of SelectItems, which
        /// keeps the loop valid if UnSetSelected changes the collection. Finally it empties the
        /// collection itself.
        /// </summary>
        public void ClearAllSelectors()
        {
            ClearTrackSelectors();

            if (SelectItems.Count <= 0)
            {
                return;
            }

            foreach (VisualItemViewModel selected in new List<VisualItemViewModel>(SelectItems))
            {
                selected.UnSetSelected();
            }
            SelectItems.Clear();
        }

        public void ClearTrackSelectors()
        {
            foreach (TrackViewModel track in Children)
            {
                track.IsSelected = false;
            }
            SelectTracks.Clear();
        }

        /// <summary>
        /// Selects every unlocked item of the visible tracks through its SelectItem; items already
        /// selected are skipped.
        /// </summary>
        public void SelectAllItems()
        {
            List<VisualItemViewModel> allItems = GetAllItems();
            if (allItems != null && allItems.Count > 0)
            {
                foreach (VisualItemViewModel item in allItems)
                {
                    if (!item.SelectItem.IsSelected && !item.SelectItem.IsLocked)
                    {
                        item.SelectItem.SetSelectedContent(item.SelectItem);
                    }
                }
            }
        }

        #endregion Selection Methods

        public bool IsMotionTracking()
        {
            return EditingViewSolution.EditViewModel.IsTracking;
        }

        /// <summary>
        /// Brings the bar back in line with the model's ZoomRatio when the ratio lies in (0, 1].
        /// Differences under 1e-6 are ignored, so rounding noise does not set off a re-scroll.
        /// </summary>
        public void UpdateZoomBarValue()
        {
            if (_model.ZoomRatio > 0.0 && _model.ZoomRatio <= 1.0)
            {
                double zoomBarValue = Math.Log(_model.ZoomRatio, 2.0);
                if (!(Math.Abs(ZoomBarValue - zoomBarValue) < 1e-06))
                {
                    ZoomBarValue = zoomBarValue;
                }
            }
        }

        /// <summary>
        /// Marshals the handling onto the application's dispatcher at Normal priority.
        /// </summary>
        private void OnMediaFileChanged(object sender, FileChangedEventArgs e)
        {
            Application.Current.Dispatcher.TryInvoke(DispatcherPriority.Normal, new Action(() => HandleMediaFileChanged()));
        }

        public bool HandleMediaFileChanged()
        {
            return true;
        }

        /// <summary>
        /// Centres the context menu under the button: a 40-wide button and a 120-wide menu give an
        /// offset of -40.
        /// </summary>
        private void FixedAreaContextMenu_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _fixedAreaButton.ContextMenu.HorizontalOffset = (_fixedAreaButton.ActualWidth - _fixedAreaButton.ContextMenu.ActualWidth) / 2;
        }

        /// <summary>
        /// Adapter that exposes the view model's live selection through ISelected.
        /// IMovieView.Selected creates a new one on each read, and every property is computed when
        /// read.
        /// </summary>
        class SelectedImpl : ISelected
        {
            private readonly TimelineViewModel _timelineVM;

            public SelectedImpl(TimelineViewModel timelineVM)
            {
                this._timelineVM = timelineVM;
            }

            /// <summary>
            /// Return all selected items which should not be linked items or transition items generally.
            /// </summary>
            public List<IMovieItem> SelectedItems
            {
                get
                {
                    List<IMovieItem> selectedItems = new List<IMovieItem>();
                    foreach (var item in this._timelineVM.SelectItems)
                    {
                        selectedItems.Add(item.DataModel);
                    }

                    return selectedItems;
                }
            }

            /// <summary>
            /// Return all items which are selected and whose playback range contains the current time.
            /// </summary>
            public List<IMovieItem> SelectedItemsUnderCurrentTime
            {
                // Both ends are inclusive, so an item at 100..150 counts with the cursor at 100 or
                // at 150.
                get
                {
                    List<IMovieItem> selectedItemsUnderCurrentTime = new List<IMovieItem>();
                    foreach (var item in this._timelineVM.SelectItems)
                    {
                        if (item.StartTime <= this._timelineVM.CurrentTime
                            && item.StartTime + item.Duration >= this._timelineVM.CurrentTime)
                        {
                            selectedItemsUnderCurrentTime.Add(item.DataModel);
                        }
                    }

                    return selectedItemsUnderCurrentTime;
                }
            }

            /// <summary>
            /// Return only one selected item. But the only selected may be not only one
            /// because there have maybe linked item or transition items generally.
            /// </summary>
            public IMovieItem OnlySelectedItem
            {
                // Two selected items count as one when one is audio and the other is a video or
                // image whose LinkedItem is that audio item. Unlike GetOnlySelectedItem, an image
                // paired with its audio also qualifies.
                get
                {
                    ObservableCollection<VisualItemViewModel> selectedItems = this._timelineVM.SelectItems;
                    if (selectedItems.Count == 1)
                    {
                        return selectedItems[0].DataModel;
                    }
                    else if (selectedItems.Count == 2)
                    {
                        // If there are two selected items and they are linked, we can say the key item is the only one selected item.
                        VideoItem videoItem = null;
                        AudioItem audioItem = null;
                        ImageItem imageItem = null;
                        foreach (var selectedItem in selectedItems)
                        {
                            if (videoItem == null)
                            {
                                videoItem = selectedItem.DataModel as VideoItem;
                            }
                            if (audioItem == null)
                            {
                                audioItem = selectedItem.DataModel as AudioItem;
                            }
                            if (imageItem == null)
                            {
                                imageItem = selectedItem.DataModel as ImageItem;
                            }
                        }

                        if (audioItem != null)
                        {
                            if (videoItem != null && videoItem.LinkedItem == audioItem)
                            {
                                return videoItem;
                            }
                            else if (imageItem != null && imageItem.LinkedItem == audioItem)
                            {
                                return imageItem;
                            }
                        }
                    }
                    return null;
                }
                // Clears the whole selection, then marks the model item behind
                // value.GetVirtualItem as selected. A null value only clears.
                set
                {
                    IMovieItem currentOnlySelected = this.OnlySelectedItem;
                    if (currentOnlySelected != null && value == currentOnlySelected)
                    {
                        // the item is only selected item, no need to really do something; otherwise, cause infinite loop by event.
                        return;
                    }

                    this._timelineVM.ClearAllSelectors();
                    if (value != null)
                    {
                        SelleVan.Editing.VisualItem visualItem = value.GetVirtualItem as SelleVan.Editing.VisualItem;
                        if (visualItem != null)
                        {
                            visualItem.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adapter that exposes the cursor and the items under it through ITimeShow, created fresh
        /// on each IMovieView.TimeShow read.
        /// </summary>
        class TimeShowImpl : ITimeShow
        {
            private readonly TimelineViewModel _timelineVM;

            public TimeShowImpl(TimelineViewModel timelineVM)
            {
                this._timelineVM = timelineVM;
            }

            public long CurrentTime
            {
                get
                {
                    return this._timelineVM.CurrentTime;
                }
            }

            /// <summary>
            /// Scans only the items of visible tracks, through GetAllItems, with both ends of each
            /// item inclusive.
            /// </summary>
            public List<IMovieItem> ItemsUnderCurrentTime
            {
                get
                {
                    List<IMovieItem> result = new List<IMovieItem>();

                    foreach (VisualItemViewModel visualItem in this._timelineVM.GetAllItems())
                    {
                        if(this.CurrentTime >= visualItem.StartTime &&
                            this.CurrentTime <= visualItem.StartTime + visualItem.Duration)
                        {
                            result.Add(visualItem.DataModel);
                        }
                    }

                    return result;
                }
            }
        }

        ISelected IMovieView.Selected
        {
            get
            {
                return new SelectedImpl(this);
            }
        }

        ITimeShow IMovieView.TimeShow
        {
            get
            {
                return new TimeShowImpl(this);
            }
        }
    }
}
