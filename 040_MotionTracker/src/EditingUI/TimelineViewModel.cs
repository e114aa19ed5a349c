/*
 * Presents a Timeline model to the WPF timeline view as a tree of track view models, and holds the
 * selection, clipboard, zoom, playhead and motion-tracking state that the view and the shared
 * command layer act on. The constructor mirrors the model's tracks into Children and subscribes to
 * model events and to the editing event bus, and Dispose removes those same subscriptions. Each
 * time the view's Loaded command runs, RegisterCommand attaches this instance's handlers to
 * TimelineCommands, keyed by GetHashCode. The first load after an unload also finds the scroll,
 * time-bar and tool elements, and the Unloaded command releases them again. Edits are wrapped in
 * UndoHistory.Start and Commit so one user action becomes one undo unit, and several bus handlers
 * return early when EditingSolution.TrackingMethod differs from the method this instance was built
 * for. Zoom, cursor time and marker state are dependency properties whose callbacks push values
 * into the model and publish playback events.
 */
namespace MotionTracker.EditingUI
{
    using MotionTracker.EditingView;
    using MTResources;
    using MFEditing;
    using SelleVan.Assets;
    using SelleVan.Assets.Interface;
    using SelleVan.AssetsManager;
    using SelleVan.Common;
    using SelleVan.Editing;
    using SelleVan.Editing.Extensions;
    using SelleVan.Editing.Extensions.AdvMode;
    using SelleVan.Editing.Interface;
    using SelleVan.EffectProperties.Interface;
    using SelleVan.MovieOption.Interface;
    using SelleVan.Movie.Interface;
    using SelleVan.Preview.Interface;
    using SelleVan.Utilities.UndoRedo;
    using NEEPro;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    /// <summary>
    /// View model for one timeline. As a TreeViewItemViewModel with no parent, its Children are
    /// TrackViewModel objects built from the model's tracks. TimelineViewModel_CollectionChanged
    /// keeps them in the same index order as Timeline.ReadOnlyTracks.
    /// </summary>
    public class TimelineViewModel : TreeViewItemViewModel, IMagneticObject<long>, IMovieView
    {
        /// <summary>
        /// The wrapped model, set once in the constructor; Duration, MarkIn, MarkOut, UndoHistory
        /// and the zoom ratio all read and write this one instance for the view model's lifetime.
        /// </summary>
        private readonly Timeline _model;

        #region Constructor
        /// <summary>
        /// trackingMethod is stored first because the FileImported, FileCleared,
        /// MotionTrackerChanged, playback and movie-option handlers compare it with
        /// EditingSolution.TrackingMethod and ignore events meant for another method. The selection
        /// collections and clipboard dictionaries exist before any subscription because the
        /// handlers read them.
        /// </summary>
        public TimelineViewModel(Timeline timeline, TrackingMethod trackingMethod)
            : base(null)
        {
            _trackingMethod = trackingMethod;
            _model = timeline;
            _model.ProjectLoadCompleted += new EventHandler(Timeline_LoadCompleted);
            _selectItems = new ObservableCollection<VisualItemViewModel>();
            _selectTracks = new ObservableCollection<TrackViewModel>();
            _copyItems = new Dictionary<TrackViewModel, List<VisualItem>>();
            _copyKeyframes = new Dictionary<EffectItem, IList<KeyFrame>>();

            TrackViewModel trackVM;
            // Existing tracks are wrapped before CollectionChanged is hooked, so tracks added
            // later arrive only through TimelineViewModel_CollectionChanged and are never wrapped
            // twice.
            foreach (var track in timeline.ReadOnlyTracks)
            {
                trackVM = ViewModelCreater.CreateTrackViewModel(track, this);
                Children.Add(trackVM);
            }
            ((System.Collections.Specialized.INotifyCollectionChanged)timeline.ReadOnlyTracks).CollectionChanged += TimelineViewModel_CollectionChanged;

            // TrackHeight is the height given to tracks added later and starts at Small, while
            // Height takes the model's stored value; the Height setter writes back to the model
            // only when the two differ.
            TrackHeight = TrackHeight.Small;
            Height = timeline.Height;

            // These three model handlers are removed again in Dispose, under the same condition
            // that _model is set.
            _model.PropertyChanged += timeline_PropertyChanged;
            _model.TimelineChanged += timeline_TimelineChanged;
            _model.OutOfLimitationObjectsHandler += timeline_OutOfLimitationObjects;

            // Each Subscribe here has a matching Unsubscribe in Dispose; keep the two lists in
            // step when a handler is added or removed.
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
            EditingSolution.GetEvent<FileClearedEvent>().Subscribe(FileCleared);

            // Both collections were created just above, so these handlers are attached in every
            // constructed instance.
            if (_selectItems != null)
            {
                this._selectItems.CollectionChanged += SelectItems_CollectionChanged;
            }

            if (_selectTracks != null)
            {
                this._selectTracks.CollectionChanged += SelectTracks_CollectionChanged;
            }
            // FileWatcher is a singleton, so this handler stays attached until Dispose removes it.
            FileWatcher.Instance.FileChanged += OnMediaFileChanged;
        }

        /// <summary>
        /// Finalizer path: Dispose(false) skips the managed cleanup block, so children, event
        /// handlers and clipboard contents are released only when Dispose(true) is called.
        /// </summary>
        ~TimelineViewModel()
        {
            this.Dispose(false);
        }
        #endregion

        /// <summary>
        /// Bus handler for LibraryLoadedEvent; it only refreshes the main window's export button,
        /// and does nothing when the application's main window is not a MainWindow.
        /// </summary>
        private void LibraryLoadedFinished(LibraryLoadedEventArgs obj)
        {
            MainWindow window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.UpdateExportButtonStatus();
            }
        }

        /// <summary>
        /// Resets the timeline after a video import for this tracking method: cutting stops, one
        /// automatic-mode default track is created if none exists, the cursor rewinds,
        /// saved-project media paths are resolved, the first track is selected, the tracker is
        /// reset, and zoom and marks take their starting values.
        /// </summary>
        private void FileImported(FileImportedEventArgs args)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
                return;

            IsCutting = false;
            // AutoTrackChildren gets its default track only on the first import; later imports
            // reuse it, and the notification is raised by hand because the property has no setter.
            if (this.AutoTrackChildren.Count == 0)
            {
                AutoTrackChildren.Add(ViewModelCreater.CreateTrackViewModel(_model.CreateAutoModeDefaultTrack(), this));
                OnPropertyChanged("AutoTrackChildren");
            }

            // _playingSeek is static, so it is shared by every instance; clearing it makes the
            // following CurrentTime change publish MovieTimeShowChangedEvent rather than only
            // updating the preview selection.
            _playingSeek = false;
            CurrentTime = 0;
            // Clearing SelectTracks raises a Reset notification, which refreshes bindings through
            // SelectTracks_CollectionChanged but publishes no selection event.
            SelectTracks.Clear();

            // No project path means a fresh import; otherwise a saved project is being reopened
            // and its recorded media paths must be checked before the model is told the project
            // has loaded.
            if (string.IsNullOrEmpty(EditingSolution.MTProjectPath))
            {
                _model.FileImported();
            }
            else
            {
                // MissingClipArts maps each recorded path to the path to use. Once the user
                // browses to one replacement, curDir holds that folder and later missing files are
                // tried there under their own file name. Example: picking X:\new\a.mp4 for a
                // missing a.mp4 sets curDir to X:\new, so a missing Y:\old\b.mp4 is next tried as
                // X:\new\b.mp4 and accepted without a dialog if it exists.
                _model.PreCheckMissingFiles();
                int count = _model.MissingClipArts.Count;
                string curDir = "";
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Entries are read by index and replacement paths are written back under
                        // the same keys, which leaves Count unchanged, so the count taken before
                        // the loop stays valid.
                        var oneItem = _model.MissingClipArts.ElementAt(i);
                        string videoPath = oneItem.Key;
                        if (curDir.Length > 0)
                        {
                            // Substring from the last backslash keeps the separator, so curDir
                            // plus this part forms a full path.
                            var temp = videoPath.LastIndexOf("\\");
                            videoPath = curDir + videoPath.Substring(temp);
                        }
                        // With curDir set, only the rewritten path in that folder is tested; the
                        // originally recorded location is not tried again.
                        if (File.Exists(videoPath))
                        {
                            _model.MissingClipArts[oneItem.Key] = videoPath;
                        }
                        else
                        {
                            // When the file is not found, BrowseDialog asks the user. Cancelling
                            // leaves the entry at its recorded path, and curDir changes only after
                            // a successful choice.
                            BrowseDialog dialog = new BrowseDialog(oneItem.Key);
                            if (dialog.ShowDialog() == true)
                            {
                                _model.MissingClipArts[oneItem.Key] = dialog.NewVideoPath;
                                var temp = dialog.NewVideoPath.LastIndexOf("\\");
                                curDir = dialog.NewVideoPath.Substring(0, temp);
                                // Read back in Timeline_LoadCompleted, where it makes the reopened
                                // project count as modified so the new paths are saved.
                                ProjectManager.Instance.IsMaterialFilesChanged = true;
                            }
                        }
                    }
                }

                // These run only after the missing-file loop, so the model has the final
                // MissingClipArts entries when it is told the project has loaded.
                _model.NotifyProjectLoaded();
                _model.InternalInitilizeEngineTimeline();
            }

            // Selection is cleared and then the first track is selected, so tracking commands have
            // a target track right after the import.
            ClearAllSelectors();
            if (Children.Count > 0)
            {
                var track = Children[0] as TrackViewModel;
                if (track != null)
                    track.IsSelected = true;
            }

            EditingViewSolution.EditViewModel.TrackerViewModel.Reset();
            // Face tracking opens in automatic mode and every other method in manual mode.
            // TrackMode stores nothing here, so its notification is raised by hand to make
            // bindings re-read the tracker's value.
            EditingViewSolution.EditViewModel.TrackerViewModel.TrackMode = _trackingMethod == TrackingMethod.FaceTracking ? TrackMode.Auto : TrackMode.Manual;
            OnPropertyChanged("TrackMode");

            // Starts at the most zoomed-out level; with the default MinZoom of -10, Zoom becomes
            // 2^-10.
            ZoomBarValue = MinZoom;
            // Marks cover the whole length for an unnamed project or when both are still 0. MarkIn
            // is set first, and because the MarkOut setter keeps MarkOut at least MarkIn + 1, a
            // Duration of 0 leaves MarkOut at 1.
            if (string.IsNullOrEmpty(ProjectManager.Instance.CurProjectName) || (MarkIn == 0 && MarkOut == 0))
            {
                MarkIn = 0;
                MarkOut = Duration;
            }
			
            MainWindow window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.UpdateExportButtonStatus();
                window.ShowSwitchBalloonTip();
            }
        }

        /// <summary>
        /// Clears the timeline for this tracking method. The cursor returns to 0 before the model
        /// is cleared, and the MovieSelectedChangedEvent carrying nulls tells listeners that
        /// nothing is selected.
        /// </summary>
        private void FileCleared(FileClearedEventArgs args)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
                return;

            CurrentTime = 0;
            _model.FileCleared();
            IsCutting = false;

            EditingSolution.GetEvent<MovieSelectedChangedEvent>().Publish(new MovieSelectedChangedEventArgs(null, null));

            MainWindow window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.UpdateExportButtonStatus();
            }
        }

        /// <summary>
        /// Each read builds a new DelegateCommand, so no state is kept between reads;
        /// OnTimelineLoaded treats the command parameter as the timeline's FrameworkElement.
        /// </summary>
        public ICommand LoadedCommand
        {
            get { return new DelegateCommand<object>(new Action<object>(OnTimelineLoaded)); }
        }

        /// <summary>
        /// Builds a new command on each read; its parameter is passed to OnTimelineUnLoaded, which
        /// detaches the helpers from that element.
        /// </summary>
        public ICommand UnLoadedCommand
        {
            get { return new DelegateCommand<object>(new Action<object>(OnTimelineUnLoaded)); }
        }

        /// <summary>
        /// Managed cleanup runs only when disposing is true. Children are disposed from the last
        /// index down so RemoveAt never shifts an index the loop still has to visit.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                //dispose track's view models
                for (int i = Children.Count - 1; i >= 0; i--)
                {
                    Children[i].Dispose();
                    Children.RemoveAt(i);
                }

                // The SelectItems handler is detached before ClearAllSelectors, so the clear does
                // not reach SelectItems_CollectionChanged.
                if (_selectItems != null)
                {
                    this._selectItems.CollectionChanged -= SelectItems_CollectionChanged;
                    ClearAllSelectors();
                }

                if (_selectTracks != null)
                {
                    this._selectTracks.CollectionChanged -= SelectTracks_CollectionChanged;
                }

                // These are the same four model handlers attached in the constructor; removing
                // them stops the model from calling into a disposed view model.
                if (_model != null)
                {
                    _model.PropertyChanged -= timeline_PropertyChanged;
                    _model.TimelineChanged -= timeline_TimelineChanged;
                    _model.OutOfLimitationObjectsHandler -= timeline_OutOfLimitationObjects;
                    ((System.Collections.Specialized.INotifyCollectionChanged)_model.ReadOnlyTracks).CollectionChanged -= TimelineViewModel_CollectionChanged;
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
                EditingSolution.GetEvent<FileClearedEvent>().Unsubscribe(FileCleared);

                FileWatcher.Instance.FileChanged -= OnMediaFileChanged;

                // The clipboard dictionaries are emptied so the cloned items and track keys they
                // hold are no longer referenced from here.
                _copyItems.Clear();
                _copyKeyframes.Clear();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles the end of a tracking run for this method. Only the Stopped and StoppedByUser
        /// statuses act; every other status is ignored.
        /// </summary>
        private void MotionTrackerChanged(MotionTrackerChangedEventArgs args)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
                return;

            if (args.Status == MotionTrackerStatus.StoppedByUser || args.Status == MotionTrackerStatus.Stopped)
            {
                // In automatic mode the detection tracker is stopped and its result becomes one
                // undo unit. A result area with positive width and height is shown in the preview;
                // otherwise the first track becomes the selected track so the user has a target.
                // The mode switches to manual in either case.
                if (EditingViewSolution.EditViewModel.TrackerViewModel.TrackMode == TrackMode.Auto)
                {
                    ClearAllSelectors();
                    _model.StopAutoTracking(TrackerType.DetectionTracker);
                    UndoHistory.Start("Face Tracking Done", EditingViewSolution.OnTimelineChanged);
                    TLRect area = _model.AutoTrackingDone();
                    EditingViewSolution.EditViewModel.TrackerViewModel.TrackMode = TrackMode.Manual;
                    if (area.width > 0 && area.height > 0)
                    {
                        EditingViewSolution.PreivewView.SetTrackArea(area);
                    }
                    else if (Children.Count > 0)
                    {
                        var track = Children[0] as TrackViewModel;
                        if (track != null)
                            track.IsSelected = true;

                        SelectTracks.Clear();
                        SelectTracks.Add(Children[0] as TrackViewModel);
                    }
                    UndoHistory.Commit();

                    EditingViewSolution.EditViewModel.TrackerViewModel.IsIdle = true;
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsPlaying = false;
                }
                
                // Shared tail for both modes: the tracking flag is cleared before the removal
                // commands re-query CanExecute, so they see the finished state.
                EditingViewSolution.EditViewModel.IsTracking = false;
                UpdateRemoveTrackCommandStatus();
                // A TrackingAll run seeks the preview back to MotionTrackStartTime, where tracking
                // began; any other type only refreshes the current frame.
                if (_trackingType == TrackingType.TrackingAll)
                    EditingViewSolution.PreivewView.Seek(MotionTrackStartTime);
                else
                    EditingViewSolution.PreivewView.Refresh();

                MainWindow window = Application.Current.MainWindow as MainWindow;
                if (window != null)
                {
                    window.TrackingStopped();
                }

                // Marks the timeline model modified so the tracking result counts as an unsaved
                // change.
                DataModel.IsModified = true;
            }
        }

        /// <summary>
        /// Makes the four track-removal commands re-query CanExecute; called after any change that
        /// can alter _model.CanRemoveTrack.
        /// </summary>
        private void UpdateRemoveTrackCommandStatus()
        {
            TimelineCommands.RemoveTrackCommand.RaiseCanExecuteChanged();
            TimelineCommands.RemoveSelectedTracksCommand.RaiseCanExecuteChanged();
            TimelineCommands.RemoveAllTracksCommand.RaiseCanExecuteChanged();
            TimelineCommands.RemoveOtherTracksCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs when the model reports a finished project load. The first track is selected, then
        /// the marks are restored from the engine timeline, converted by RefTime at the current
        /// FrameRate; a missing or disposed engine timeline, or one whose MarkOut is 0, falls back
        /// to 0 and Duration.
        /// </summary>
        private void Timeline_LoadCompleted(object sender, EventArgs e)
        {
            ClearAllSelectors();
            if (Children.Count > 0)
            {
                var track = Children[0] as TrackViewModel;
                if (track != null)
                    track.IsSelected = true;
            }

            if (_model.EngineTimeline != null && !_model.EngineTimeline.IsDisposed && _model.EngineTimeline.MarkOut != 0)
            {
                // MarkIn is assigned before MarkOut, so its setter clamps against the old MarkOut:
                // with an old MarkOut of 100 and a restored MarkIn of 150, MarkIn becomes 99, and
                // the later MarkOut assignment does not revisit it.
                MarkIn = RefTime.DurationToFrameCount(_model.EngineTimeline.MarkIn, FrameRate);
                MarkOut = RefTime.DurationToFrameCount(_model.EngineTimeline.MarkOut, FrameRate);
            }
            else
            {
                MarkIn = 0;
                MarkOut = Duration;
            }

            MainWindow window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.UpdateExportButtonStatus();
            }

            //The project file modified, then need to save.
            if (!String.IsNullOrEmpty(EditingSolution.MTReplacedVideoPath) ||
                true == ProjectManager.Instance.IsMaterialFilesChanged)
            {
                ProjectManager.Instance.IsProjectModified = true;
            }
            else
            {
                ProjectManager.Instance.IsProjectModified = false;
            }

            EditingViewSolution.PreivewView.MainPlayback.Refresh();
        }

        /// <summary>
        /// True only for segment tracking with at least one effect in the model's
        /// BgNextStepEffects; other tracking methods answer false without reading that collection.
        /// </summary>
        public bool HasSegmentBgEffect()
        {
            if (_trackingMethod != TrackingMethod.SegmentTracking)
                return false;

            return _model.BgNextStepEffects.AllEffectItems.Count > 0;
        }

        /// <summary>
        /// Selection commands are re-queried only on the Loading to Idle transition, once a load
        /// has finished; every other status change is ignored.
        /// </summary>
        private void HistoryPropertyChanged(EditingStatusChangedEventArgs e)
        {
            //update commands status
            if (e.OldStatus == EditingStatus.Loading && e.NewStatus == EditingStatus.Idle)
            {
                UpdateSelectionCommands();
            }
        }

        /// <summary>
        /// Keeps Children index-aligned with the model's ReadOnlyTracks. For Add and Replace only
        /// the first entry of NewItems is wrapped, at NewStartingIndex, so one notification adds at
        /// most one view model; removed view models are disposed before they leave Children.
        /// </summary>
        private void TimelineViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        TrackViewModel trackVM = ViewModelCreater.CreateTrackViewModel(e.NewItems[0] as Track, this);
                        // New tracks take the timeline-wide TrackHeight rather than a height of
                        // their own.
                        trackVM.Height = TrackHeight;
                        // A track restored by undo or redo arrives unselected, leaving the choice
                        // of selected track to the selection pass below.
                        if (UndoHistory.IsInUndoRedo)
                            trackVM.IsSelected = false;
                        Children.Insert(e.NewStartingIndex, trackVM);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // The bound check skips a removal whose index lies past Children, for example
                    // index 5 when only 3 view models exist.
                    if (e.OldItems.Count > 0 && e.OldStartingIndex < Children.Count)
                    {
                        Children[e.OldStartingIndex].Dispose();
                        Children.RemoveAt(e.OldStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset disposes every view model from the end down, so RemoveAt never shifts
                    // an index still to be visited.
                    for (int i = Children.Count - 1; i >= 0; i--)
                    {
                        Children[i].Dispose();
                        Children.RemoveAt(i);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems.Count > 0 && e.OldStartingIndex < Children.Count)
                    {
                        Children[e.OldStartingIndex].Dispose();
                        Children.RemoveAt(e.OldStartingIndex);
                    }
                    if (e.NewItems.Count > 0) //not supported by UI, no need to resolve waveform here
                    {
                        TrackViewModel trackVM = ViewModelCreater.CreateTrackViewModel(e.NewItems[0] as Track, this);
                        trackVM.Height = TrackHeight;
                        Children.Insert(e.NewStartingIndex, trackVM);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    // Move needs both indexes inside Children; the existing view model is
                    // relocated rather than rebuilt.
                    if (e.OldItems.Count > 0 && e.OldStartingIndex < Children.Count && e.NewStartingIndex < Children.Count)
                    {
                        Children.Move(e.OldStartingIndex, e.NewStartingIndex);
                    }
                    break;
            }

            // ClearTrackSelectors resets every child's IsSelected and empties SelectTracks; the
            // loop then collects children still flagged, and when none is, the first track becomes
            // the only selected track.
            int count = 0;
            ClearTrackSelectors();
            foreach (TrackViewModel track in Children)
            {
                if (track.IsSelected)
                {
                    count++;
                    SelectTracks.Add(track);
                }
            }
            if (count == 0)
            {
                ClearTrackSelectors();
                if (Children.Count > 0)
                {
                    var track = Children[0] as TrackViewModel;
                    if (track != null)
                    {
                        track.IsSelected = true;
                        SelectTracks.Clear();
                        SelectTracks.Add(track);
                    }
                }
            }

            // CanAddEffect is recomputed from the model after every track change.
            EditingViewSolution.EditViewModel.TrackerViewModel.CanAddEffect = _model.CanToVOSEffectStep();

            // Children is announced as changed and the removal commands re-queried after every
            // kind of notification, including Move.
            OnPropertyChanged("Children");
            UpdateRemoveTrackCommandStatus();
        }

        /// <summary>
        /// Forwards every model property name to this view model's listeners, because properties
        /// such as Duration, MarkIn, MarkOut and DurationWithInvisilbleItems read straight from the
        /// model.
        /// </summary>
        private void timeline_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            if (string.Equals(e.PropertyName, "Height"))
            {
                // The Height setter writes to the model only when the values differ, so copying
                // the model's height back here does not start a loop.
                Height = _model.Height;
            }

            // Runs only while the view is loaded and TimelineEventHelper exists. A cursor beyond
            // the new scrollable time is pulled back to it, for example from 800 to 500 when the
            // scrollable time is 500; then the preview's total duration and the zoom bar are
            // updated.
            if (string.Equals(e.PropertyName, "DurationWithInvisilbleItems"))
            {
                if (this.TimelineEventHelper != null)
                {
                    long scrollViewerTime = TimeLineConstant.GetScrollViewerTime(this.DurationWithInvisilbleItems, FrameRate);
                    if (scrollViewerTime < CurrentTime)
                    {
                        this.CurrentTime = scrollViewerTime;
                    }
                    ((PreviewViewModel)EditingViewSolution.PreivewView).TotalDuration = _model.Duration;
                    this.TimelineEventHelper.UpdateZoomBar();
                }
            }
        }

        /// <summary>
        /// Builds a vertical panel holding a bold wrapped caption and a wrapped message taken from
        /// the string resources for the out-of-limit case.
        /// </summary>
        private static void timeline_OutOfLimitationObjects(object sender, EventArgs e)
        {
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Vertical;
            TextBlock block = new TextBlock();
            block.Text = Strings.GetString("Vision.OutOfMemoryCaption");
            block.FontSize = 14;
            block.FontWeight = FontWeights.Bold;
            block.TextWrapping = TextWrapping.Wrap;
            panel.Children.Add(block);

            TextBlock block1 = new TextBlock();
            block1.Text = Strings.GetString("Vision.OutOfMemoryMessage");
            block1.Margin = new Thickness(0, 20, 0, 0);
            block1.TextWrapping = TextWrapping.Wrap;
            panel.Children.Add(block1);
        }

        /// <summary>
        /// SetStabilizerConfig is handled even during undo and redo: the preview refreshes and,
        /// unless a segment project is loading, the project is marked modified. The undo/redo check
        /// below applies only to the later cases.
        /// </summary>
        private void timeline_TimelineChanged(object sender, TimelineChangedEventArgs e)
        {
            if (TimelineChangeAction.SetStabilizerConfig == e.Type)
            {
                EditingViewSolution.PreivewView.MainPlayback.Refresh();
                if (!ProjectManager.Instance.IsLoadingSegmentProject)
                {
                    ProjectManager.Instance.IsProjectModified = true;
                }
                return;
            }
            // isolate changes in and out of undo/redo
            if (UndoHistory.IsInUndoRedo)
                return;

            // An effect change pauses playback before refreshing, so the preview holds on the
            // changed frame.
            if (TimelineChangeAction.EffectChanged == e.Type)
            {
                EditingViewSolution.PreivewView.MainPlayback.Pause();
                EditingViewSolution.PreivewView.MainPlayback.Refresh();
            }
        }

        /// <summary>
        /// Converts the cursor to a new frame rate through an absolute duration so it stays at the
        /// same moment; for example frame 300 at 30 fps maps to frame 250 at 25 fps.
        /// </summary>
        private void UpdateCurrentTime(double oldFrameRate, double newFrameRate)
        {
            long time = RefTime.FrameCountToDuration(CurrentTime, oldFrameRate);//first step,get current time
            CurrentTime = RefTime.DurationToFrameCount(time, newFrameRate);//second step,get new current time with new frame rate
        }

        /// <summary>
        /// Steps ZoomBarValue down by one, never below MinZoom. With MinZoom -10, -3 becomes -4,
        /// and -9.5 becomes -10 because -10.5 is not above the minimum.
        /// </summary>
        public void DecreaseZoom()
        {
            var zoomValue = (this.ZoomBarValue - 1 > this.MinZoom) ? this.ZoomBarValue - 1 : this.MinZoom;
            this.ZoomBarValue = zoomValue;
        }

        /// <summary>
        /// Needs the loaded view, since _toolGroup is found in OnTimelineLoaded and cleared in
        /// OnTimelineUnLoaded.
        /// </summary>
        private void UpdateToolGroupStatus(ToolButtonValue selectedValue)
        {
            _toolGroup.SelectedTool = selectedValue;
        }

        /// <summary>
        /// Steps ZoomBarValue up by one with 0 as the ceiling, where Zoom is 2^0 = 1: -3 becomes
        /// -2, and -0.5 becomes 0 instead of 0.5.
        /// </summary>
        public void IncreaseZoom()
        {
            var zoomValue = (this.ZoomBarValue + 1 > 0) ? 0 : this.ZoomBarValue + 1;
            this.ZoomBarValue = zoomValue;
        }

        /// <summary>
        /// Treats the parameter as a fraction of the range from MinZoom to 0, parsed with the
        /// invariant culture. With MinZoom -10, "0.5" gives -10 + 10 * 0.5 = -5, so Zoom is 1/32;
        /// "1.5" computes 5 and is clamped to 0. Text that does not parse leaves the zoom
        /// unchanged.
        /// </summary>
        private void SetZoom(object value)
        {
            double zoomPercent;
            if (double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out zoomPercent))
            {
                double maxZoom = 0;
                double minZoom = this.MinZoom;
                double zoom = (double)(minZoom + (maxZoom - minZoom) * zoomPercent);
                zoom = Math.Min(maxZoom, Math.Max(minZoom, zoom));
                this.ZoomBarValue = zoom;
            }
        }

        /// <summary>
        /// Attaches this instance's handlers to the shared TimelineCommands, keyed by GetHashCode
        /// so UnRegisterCommand removes exactly these. Each DelegateCommand pairs an execute action
        /// with a CanExecute predicate; RidBlackBarsForApplyNewClipsCommand is the one registered
        /// without a predicate.
        /// </summary>
        private void RegisterCommand()
        {
            TimelineCommands.RemoveEmptyTrackCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                RemoveEmptyTrack();
            }, (param) =>
            {
                return IsCanRemoveEmptyTrack;
            }));
            // Only a TrackViewModel parameter removes a track, but the command status is refreshed
            // either way; segment tracking also calls UpdateVOSObject(-1) on the preview
            // afterwards.
            TimelineCommands.RemoveTrackCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                var currentTrack = param as TrackViewModel;
                if (currentTrack != null)
                {
                    RemoveTrack(currentTrack.DataModel);
                }
                UpdateRemoveTrackCommandStatus();
                if (_trackingMethod == TrackingMethod.SegmentTracking)
                    EditingViewSolution.EditViewModel.PreviewViewModel.UpdateVOSObject(-1);
            }, (param) =>
            {
                return IsCanRemoveTrack;
            }));
            // After the removal, the first remaining track, if any, becomes the only selected
            // track so later commands have a target.
            TimelineCommands.RemoveSelectedTracksCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                UndoHistory.Start("Remove selected tracks", EditingViewSolution.OnTimelineChanged);
                _model.RemoveSelectedTracks();
                UndoHistory.Commit();
                if (Children.Count > 0)
                {
                    var track = Children[0] as TrackViewModel;
                    if (track != null)
                        track.IsSelected = true;
                    SelectTracks.Clear();
                    SelectTracks.Add(Children[0] as TrackViewModel);
                }
                UpdateRemoveTrackCommandStatus();
                if (_trackingMethod == TrackingMethod.SegmentTracking)
                    EditingViewSolution.EditViewModel.PreviewViewModel.UpdateVOSObject(-1);
            }, (param) =>
            {
                return IsCanRemoveTrack;
            }));
            // Here the reselection runs before Commit, inside the same undo unit as the removal.
            TimelineCommands.RemoveAllTracksCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                UndoHistory.Start("Remove all tracks", EditingViewSolution.OnTimelineChanged);
                _model.RemoveAllTracks();
                if (Children.Count > 0)
                {
                    var track = Children[0] as TrackViewModel;
                    if (track != null)
                        track.IsSelected = true;
                    SelectTracks.Clear();
                    SelectTracks.Add(Children[0] as TrackViewModel);
                }
                UndoHistory.Commit();
                UpdateRemoveTrackCommandStatus();
            }, (param) =>
            {
                return IsCanRemoveTrack;
            }));
            TimelineCommands.RemoveOtherTracksCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                UndoHistory.Start("Remove other tracks", EditingViewSolution.OnTimelineChanged);
                _model.RemoveOtherTracks();
                UndoHistory.Commit();
                UpdateRemoveTrackCommandStatus();
            }, (param) =>
            {
                return IsCanRemoveTrack;
            }));
            // Flips the configuration flag on each execution; the parameter is not read.
            TimelineCommands.RidBlackBarsForApplyNewClipsCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                EditingSolution.Configuration.Editing.IsAutoRemoveBlackBar = !EditingSolution.Configuration.Editing.IsAutoRemoveBlackBar;
            }));
            TimelineCommands.PreTrimCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                if (param is VisualItem)
                {
                    TrimItem(param as VisualItem);
                }
            }, (param) =>
            {
                return IsTrimEnable;
            }));
            TimelineCommands.UnGroupCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                UnGroup(param as VisualItem);
                TimelineCommands.UnGroupCommand.RaiseCanExecuteChanged();
            }, (param) =>
            {
                return IsUnGroupEnable();
            }));
            // A copy can make paste possible, so PasteItemsCommand re-queries CanExecute right
            // after.
            TimelineCommands.CopyItemsCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                CopyItems();
                TimelineCommands.PasteItemsCommand.RaiseCanExecuteChanged();
            }, (param) =>
            {
                return IsCopyItemsEnable;
            }));
            // A TrackOperateMode parameter chooses the cut mode; any other parameter cuts in
            // Overlay mode.
            TimelineCommands.CutItemsCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                if (param is TrackOperateMode)
                {
                    CutItems((TrackOperateMode)param);
                }
                else
                {
                    CutItems(TrackOperateMode.Overlay);
                }
                TimelineCommands.PasteItemsCommand.RaiseCanExecuteChanged();
            }, (param) =>
            {
                return IsCutItemsEnable;
            }));
            TimelineCommands.PasteItemsCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                if (param is TrackOperateMode)
                {
                    PasteItems((TrackOperateMode)param);
                }
                else
                {
                    PasteItems(TrackOperateMode.Overlay);
                }
            }, (param) =>
            {
                return IsPasteItemsEnable;
            }));
            // Only the default Overlay path refreshes the preview's selection at the current play
            // position after deleting.
            TimelineCommands.DeleteItemsCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                if (param is TrackOperateMode)
                {
                    DeleteItems((TrackOperateMode)param);
                }
                else
                {
                    DeleteItems(TrackOperateMode.Overlay);
                    EditingViewSolution.EditViewModel.PreviewViewModel.UpdatePreviewSelect(EditingViewSolution.EditViewModel.PreviewViewModel.CurrentPlayPosition);
                }
                if (_trackingMethod == TrackingMethod.SegmentTracking)
                    EditingViewSolution.EditViewModel.PreviewViewModel.UpdateVOSObject(-1);
            }, (param) =>
            {
                return IsCanDeleteItems;
            }));

            // Select All is enabled while any item on a visible track is unselected, and Select
            // Nothing while any is selected; both scan GetAllItems, so hidden tracks are ignored.
            TimelineCommands.SelectAllCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                SelectAllItems();
            }, (param) =>
            {
                return GetAllItems().Any(item => !item.IsSelected);
            }));
            TimelineCommands.SelectNothingCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                ClearAllSelectors();
            }, (param) =>
            {
                return GetAllItems().Any(item => item.IsSelected);
            }));

            // Each tool command is disabled while its own tool is already selected; the predicate
            // reads _toolGroup, which exists only while the view is loaded.
            TimelineCommands.SelectCutterCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                UpdateToolGroupStatus(ToolButtonValue.Cutter);
            }, (param) =>
            {
                return _toolGroup.SelectedTool != ToolButtonValue.Cutter;
            }));
            TimelineCommands.SelectSlipCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                UpdateToolGroupStatus(ToolButtonValue.Slip);
            }, (param) =>
            {
                return _toolGroup.SelectedTool != ToolButtonValue.Slip;
            }));
            TimelineCommands.SelectRollCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                UpdateToolGroupStatus(ToolButtonValue.Roll);
            }, (param) =>
            {
                return _toolGroup.SelectedTool != ToolButtonValue.Roll;
            }));
            TimelineCommands.SelectStandardToolCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                UpdateToolGroupStatus(ToolButtonValue.Standard);
            }, (param) =>
            {
                return _toolGroup.SelectedTool != ToolButtonValue.Standard;
            }));
            TimelineCommands.SelectRectangularMarqueeCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                UpdateToolGroupStatus(ToolButtonValue.RectangularMarquee);
            }, (param) =>
            {
                return _toolGroup.SelectedTool != ToolButtonValue.RectangularMarquee;
            }));
            // A bool parameter sets the magnet state and any other parameter toggles it. Every
            // change is followed by a full collection, a wait for pending finalizers and a second
            // collection.
            TimelineCommands.SelectMagnetCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                if (param is bool)
                {
                    this.IsMagnetSelected = (bool)param;
                }
                else
                {
                    IsMagnetSelected = !IsMagnetSelected;
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }, (param) =>
            {
                return true;
            }));
            // Switching view is offered only after OnTimelineLoaded has marked the view loaded.
            TimelineCommands.SwitchTimelineViewCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                SwitchTimelineView();
            }, (param) =>
            {
                return _isLoaded;
            }));
            TimelineCommands.ZoomInCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                IncreaseZoom();
            }, (param) =>
            {
                return IsCanZoomIn;
            }));
            TimelineCommands.ZoomOutCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                DecreaseZoom();
            }, (param) =>
            {
                return IsCanZoomOut;
            }));
            TimelineCommands.SetZoomCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                SetZoom(param);
            }, (param) =>
            {
                return true;
            }));
            TimelineCommands.FullScaleCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                this.TimelineEventHelper.ZoomToView();
            }, (param) =>
            {
                return true;
            }));
            // The parameter's text must name a TrackHeight member such as "Medium"; Enum.Parse
            // throws ArgumentException for anything else, and a null parameter does nothing.
            TimelineCommands.ChangeTrackHeightCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                if (param != null)
                {
                    string strValue = param.ToString();
                    this.TrackHeight = (TrackHeight)Enum.Parse(typeof(TrackHeight), strValue);
                    ChangeTrackHeight(this.TrackHeight);
                }
            }, (param) =>
            {
                return true;
            }));
            // AddEffectTrack itself checks for manual track mode, so the command is always
            // enabled.
            TimelineCommands.AddTrackCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>(AddEffectTrack, (param) =>
            {
                return true;
            }));
            // Opens the fixed-area button's context menu below the button unless it is already
            // open; the button comes from the loaded view, so nothing happens before load.
            TimelineCommands.ExpandFixedAreaCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                if (_fixedAreaButton != null && _fixedAreaButton.ContextMenu != null && _fixedAreaButton.ContextMenu.IsOpen == false)
                {
                    _fixedAreaButton.ContextMenu.PlacementTarget = _fixedAreaButton;
                    _fixedAreaButton.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                    ContextMenuService.SetPlacement(_fixedAreaButton, System.Windows.Controls.Primitives.PlacementMode.Bottom);
                    _fixedAreaButton.ContextMenu.IsOpen = true;
                }
            }, (param) =>
            {
                return true;
            }));
            // Once the dialog is confirmed, the preview's track area is reset to an empty TLRect
            // and read back, and that area with the dialog's shape and time range becomes a new
            // fixed area, all in one undo unit.
            TimelineCommands.AddFixedAreaCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                FixedAreaDialog dlg = new FixedAreaDialog();
                bool? dlgResult = dlg.ShowDialog();
                if ((bool?)true == dlgResult)
                {
                    UndoHistory.Start("Add fixed area", EditingViewSolution.OnTimelineChanged);
                    ClearAllSelectors();
                    EditingViewSolution.PreivewView.SetTrackArea(new TLRect());
                    TLRect area = EditingViewSolution.PreivewView.GetTrackArea();
                    _model.AddFixedArea(dlg.CurrentTrackerShape, area, dlg.StartTime, dlg.EndTime);
                    UpdateRemoveTrackCommandStatus();
                    UndoHistory.Commit();
                }
            }, (param) =>
            {
                return true;
            }));
            // Sets MarkIn to the cursor in its own undo unit, then scrolls the timeline to the
            // mark's rounded UI position. The MarkIn setter may clamp the value to MarkOut - 1,
            // and the scroll uses the stored result.
            TimelineCommands.MarkInCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                UndoHistory.Start("MarkIn");
                MarkIn = CurrentTime;
                UndoHistory.Commit();

                double offsetX = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom, TimeLineConstant.ConvertTimeToUIWidth(Zoom, MarkIn));
                this.TimelineEventHelper.ScrollTimelineHorizontal(offsetX);
            }, (param) =>
            {
                return true;
            }));
            // Same as the mark-in command for the end mark; the MarkOut setter may raise the value
            // to MarkIn + 1.
            TimelineCommands.MarkOutCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                UndoHistory.Start("MarkOut");
                MarkOut = CurrentTime;
                UndoHistory.Commit();

                double offsetX = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom, TimeLineConstant.ConvertTimeToUIWidth(Zoom, MarkOut));
                this.TimelineEventHelper.ScrollTimelineHorizontal(offsetX);
            }, (param) =>
            {
                return true;
            }));

            TimelineCommands.TrackDownCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {

            }, (param) =>
            {
                return true;
            }));
            TimelineCommands.TrackUpCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {

            }, (param) =>
            {
                return true;
            }));
            // Nudges the selected items one time unit left or right; each helper checks neighbours
            // itself.
            TimelineCommands.MoveLeftCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                MoveSelectItemsLeft();
            }, (param) =>
            {
                return true;
            }));
            TimelineCommands.MoveRightCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                MoveSelectItemsRight();
            }, (param) =>
            {
                return true;
            }));
            // Adds to the selection every item on the same track that starts before the single
            // selected item, a lone item or a linked video/audio pair as GetOnlySelectedItem
            // defines it; any other selection does nothing.
            TimelineCommands.SelectLeftSideCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                var item = GetOnlySelectedItem();
                if (item != null)
                {
                    foreach (VisualItemViewModel unselectedItem in item.ParentTrack.Children)
                    {
                        if (unselectedItem.StartTime < item.StartTime)
                        {
                            this.AddSelector(unselectedItem);
                        }
                    }
                }
            }, (param) =>
            {
                return true;
            }));
            // Mirror of the left-side command for items starting after the single selected item.
            TimelineCommands.SelectRightSideCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                var item = GetOnlySelectedItem();
                if (item != null)
                {
                    foreach (VisualItemViewModel unselectedItem in item.ParentTrack.Children)
                    {
                        if (unselectedItem.StartTime > item.StartTime)
                        {
                            this.AddSelector(unselectedItem);
                        }
                    }
                }
            }, (param) =>
            {
                return true;
            }));
            // Looks only at tracks listed before the selected item's track in GetAllTracks order;
            // isFound turns true on reaching that track, excluding it and every later one. An item
            // is added if it spans the selected item's start or end: for a selected item at
            // 100..150, an item at 80..110 matches by the start and one at 140..200 by the end,
            // while one at 110..130 matches neither test.
            TimelineCommands.SelectUpSideCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                var item = GetOnlySelectedItem();
                if (item != null)
                {
                    var curTrack = item.ParentTrack;
                    var tracks = GetAllTracks();
                    bool isFound = false;
                    for (int i = 0; i < tracks.Count; i++)
                    {
                        if (tracks[i] == curTrack)
                            isFound = true;

                        if (!isFound)
                        {
                            foreach (VisualItemViewModel unselectedItem in tracks[i].Children)
                            {
                                if ((unselectedItem.StartTime <= item.StartTime && unselectedItem.StartTime + unselectedItem.Duration >= item.StartTime)
                                    || (unselectedItem.StartTime <= item.StartTime + item.Duration && unselectedItem.StartTime + unselectedItem.Duration >= item.StartTime + item.Duration))
                                {
                                    this.AddSelector(unselectedItem);
                                }
                            }
                        }
                    }
                }
            }, (param) =>
            {
                return true;
            }));
            // Mirror of the upward command, except that isFound is set before the test, so the
            // selected item's own track is included with every later track; the selected item
            // itself passes the overlap test and goes through AddSelector again.
            TimelineCommands.SelectDownSideCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                var item = GetOnlySelectedItem();
                if (item != null)
                {
                    var curTrack = item.ParentTrack;
                    var tracks = GetAllTracks();
                    bool isFound = false;
                    for (int i = 0; i < tracks.Count; i++)
                    {
                        if (tracks[i] == curTrack)
                            isFound = true;

                        if (isFound)
                        {
                            foreach (VisualItemViewModel unselectedItem in tracks[i].Children)
                            {
                                if ((unselectedItem.StartTime <= item.StartTime && unselectedItem.StartTime + unselectedItem.Duration >= item.StartTime)
                                    || (unselectedItem.StartTime <= item.StartTime + item.Duration && unselectedItem.StartTime + unselectedItem.Duration >= item.StartTime + item.Duration))
                                {
                                    this.AddSelector(unselectedItem);
                                }
                            }
                        }
                    }
                }
            }, (param) =>
            {
                return true;
            }));

            // Enabled only when exactly one transition is selected; SetTransitionForAll repeats
            // that check before applying it.
            TimelineCommands.SetTransitionForAllClipsCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                SetTransitionForAll();
            }, (param) =>
            {
                return IsCanSetTransitionForAll();
            }));
            // Fade commands are enabled when at least one selected audio item reports it can fade,
            // and act only on those items.
            TimelineCommands.FadeInCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                DoSelectedAudioFadeIn();
            }, (param) =>
            {
                return IsCanDoSelectedAudioFadeIn();
            }));
            TimelineCommands.FadeOutCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                DoSelectedAudioFadeOut();
            }, (param) =>
            {
                return IsCanDoSelectedAudioFadeOut();
            }));
            TimelineCommands.DelecteAllEffectsCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                DeleteAllEffects();
            }, (param) =>
            {
                return IsCanDeleteAllEffects();
            }));

            // Toggles waveform visibility on each selected audio item, gated by
            // CanSetAudioWaveForm.
            TimelineCommands.ShowWaveFormCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<Object>((param) =>
            {
                ShowAudioWaveForm();
            }, (param) =>
            {
                return CanSetAudioWaveForm();
            }));
        }

        /// <summary>
        /// Removes this instance's registration from each listed command, using the same
        /// GetHashCode key that RegisterCommand used.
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
        /// Clears the group in one undo unit, then publishes a TimelineAction.Add event for other
        /// listeners.
        /// </summary>
        private void UnGroup(VisualItem unGroupItem)
        {
            UndoHistory.Start("Undo_Unit_UnGroup", EditingViewSolution.OnTimelineChanged);
            UnGroupInternal(unGroupItem);
            UndoHistory.Commit();
            EditingSolution.GetEvent<TimelineActionEvent>().Publish(new TimelineActionEventArgs(TimelineAction.Add));
        }

        /// <summary>
        /// Clears grouping from every item that shares the given item's GroupID, in every child
        /// track: type goes to None, the ID to Guid.Empty, and menu actions are cleared. An item
        /// whose GroupType is already None is left as is. Only items directly under each child
        /// track are visited.
        /// </summary>
        internal void UnGroupInternal(VisualItem unGroupedItem)
        {
            if (unGroupedItem == null)
                return;

            var id = unGroupedItem.GroupID;
            if (unGroupedItem.GroupType != ItemGroupType.None)
            {
                foreach (TrackViewModel track_tvm in Children)
                {
                    // Each track's children are copied into a list first, so the loop does not
                    // depend on the track's collection staying unchanged while groups are cleared.
                    var videoItems = new List<TreeViewItemViewModel>(track_tvm.Children);
                    foreach (VisualItemViewModel item_tvm in videoItems)
                    {
                        if (item_tvm.GroupID == id)
                        {
                            item_tvm.GroupType = ItemGroupType.None;
                            item_tvm.GroupID = Guid.Empty;
                            if (item_tvm.MenuActions != null)
                                item_tvm.MenuActions.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ungrouping needs at least two selected items, and the first of them must belong to a
        /// Locked group.
        /// </summary>
        private bool IsUnGroupEnable()
        {
            if (SelectItems.Count < 2)
                return false;

            if (SelectItems[0].GroupType == ItemGroupType.Locked)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the one selected item, or, for exactly two, the video item when the other is the
        /// audio item linked to it. Any other pair and any empty or larger selection give null. The
        /// first video and first audio found are kept, so selection order does not matter.
        /// </summary>
        public VisualItemViewModel GetOnlySelectedItem()
        {
            if (SelectItems.Count == 1)
            {
                return SelectItems[0];
            }
            else if (SelectItems.Count == 2)
            {
                VideoItemViewModel videoItem = null;
                AudioItemViewModel audioItem = null;
                foreach (VisualItemViewModel item in SelectItems)
                {
                    if (videoItem == null)
                    {
                        videoItem = item as VideoItemViewModel;
                    }
                    if (audioItem == null)
                    {
                        audioItem = item as AudioItemViewModel;
                    }
                }

                if (videoItem != null && audioItem != null && videoItem.LinkedItem == audioItem)
                {
                    return videoItem;
                }
            }
            return null;
        }


        #region OnTimeline
        /// <summary>
        /// RegisterCommand runs on every call, before the _isLoaded check, while the helpers and
        /// named elements are set up only on the first load after an unload. _isMagnetSelected is
        /// written directly, so no IsMagnetSelected notification is raised.
        /// </summary>
        private void OnTimelineLoaded(object sender)
        {
            RegisterCommand();
            FrameworkElement fElement = sender as FrameworkElement;

            _tlCtrl = fElement;
            if (fElement != null && !_isLoaded)
            {
                _isLoaded = true;

                // The timeline helper wraps the whole control while the time-bar helper wraps the
                // element named TimeBarContainer; both attach their UI events to the same elements
                // they were built on.
                this.TimelineEventHelper = new TimelineEventHelper(sender as FrameworkElement, this);
                _tbHelper = new TimeBarEventHelper(fElement.FindName("TimeBarContainer") as FrameworkElement, this);

                this.TimelineEventHelper.AttachUIEvent(fElement);
                _tbHelper.AttachUIEvent(fElement.FindName("TimeBarContainer") as FrameworkElement);

                this._timelineScrollViewer = fElement.FindChildByName("Timeline_ContentTrackScrollViewer") as ScrollViewer;

                _isMagnetSelected = true;

                _toolGroup = fElement.FindName("ToolGroupBox") as ToolGroupBox;

                // The SizeChanged handler added here keeps the context menu centred under the
                // button and is removed in OnTimelineUnLoaded.
                _fixedAreaButton = fElement.FindName("FixedAreaButton") as Button;
                if (_fixedAreaButton != null)
                {
                    _fixedAreaButton.ContextMenu.SizeChanged += FixedAreaContextMenu_SizeChanged;
                }

                UpdateTrackHeightStatus();
            }
        }

        /// <summary>
        /// Works out a common height for video and audio tracks and their relative tracks, starting
        /// from _height. The first differing track sets the candidate; a second differing track, or
        /// a relative track that differs, gives Auto. Example: with _height Small and two Medium
        /// tracks, the first sets Medium, the second matches, and Height and TrackHeight both
        /// become Medium.
        /// </summary>
        private void UpdateTrackHeightStatus()
        {
            var allTrackHeight = _height;
            var hasDifferenctHeight = false;
            foreach (TrackViewModel track in Children)
            {
                if (track.Type == TrackType.Video || track.Type == TrackType.Audio)
                {
                    if (track.Height != allTrackHeight)
                    {
                        if (hasDifferenctHeight == false)
                        {
                            hasDifferenctHeight = true;
                            allTrackHeight = track.Height;
                        }
                        else
                        {
                            hasDifferenctHeight = true;
                            allTrackHeight = TrackHeight.Auto;
                            break;
                        }
                    }

                    if (track.RelativeTrack != null)
                    {
                        if (track.RelativeTrack.Height != allTrackHeight)
                        {
                            hasDifferenctHeight = true;
                            allTrackHeight = TrackHeight.Auto;
                            break;
                        }
                    }
                }
            }

            // Height changes only when a difference was found, and TrackHeight, used for new
            // tracks, is updated only for a concrete height, never Auto.
            if (hasDifferenctHeight)
            {
                Height = allTrackHeight;
                if (allTrackHeight != TrackHeight.Auto)
                    TrackHeight = allTrackHeight;
            }
        }
        /// <summary>
        /// Called from OnZoomChanged so the model always stores the current zoom; InitZoomRatio and
        /// UpdateZoomBarValue read it back.
        /// </summary>
        internal void SyncZoomRatio()
        {
            _model.ZoomRatio = Zoom;
        }

        /// <summary>
        /// A stored ratio in (0, 1] becomes the bar's exponent, so 0.25 gives log2(0.25) = -2. Any
        /// other value, including 0, starts one step above MinZoom and then fits the whole timeline
        /// with ZoomToView, which needs TimelineEventHelper to exist. isInitZoom is true only
        /// during this call, making OnZoomChanged keep the view centred.
        /// </summary>
        internal void InitZoomRatio()
        {
            isInitZoom = true;
            if (_model.ZoomRatio > 0 && _model.ZoomRatio <= 1)
            {
                ZoomBarValue = Math.Log(_model.ZoomRatio, 2);
            }
            else
            {
                ZoomBarValue = MinZoom + 1;
                this.TimelineEventHelper.ZoomToView();
            }
            isInitZoom = false;
        }

        /// <summary>
        /// Moves each selected item one unit left in a single undo unit. Items are taken by
        /// ascending StartTime so a left neighbour that is also selected moves first and frees
        /// room. An item moves only when it is above 0 and a gap remains: a previous item ending at
        /// 99 lets an item at 100 move to 99, while one ending at 100 blocks it.
        /// </summary>
        internal void MoveSelectItemsLeft()
        {
            if (SelectItems.Count <= 0)
                return;

            UndoHistory.Start("UndoUnit_Move selected Items left", EditingViewSolution.OnTimelineChanged);
            var sortItems = SelectItems.OrderBy(v => v.StartTime);
            foreach (var item in sortItems)
            {
                if (item.StartTime > 0)
                {
                    var track = item.ParentTrack;
                    if (track != null)
                    {
                        var preItem = track.DataModel.GetPreviousItem(item.DataModel);

                        if (preItem == null || preItem.StartTime + preItem.Duration < item.StartTime)
                        {
                            item.StartTime = item.StartTime - 1;
                        }
                    }
                }
            }
            UndoHistory.Commit();
        }

        /// <summary>
        /// Mirror of the left move: items are taken by descending StartTime so the rightmost moves
        /// first, and an item moves only when the next item starts strictly after its end. There is
        /// no upper time limit.
        /// </summary>
        internal void MoveSelectItemsRight()
        {
            if (SelectItems.Count <= 0)
                return;

            UndoHistory.Start("UndoUnit_Move selected Items right", EditingViewSolution.OnTimelineChanged);
            var sortItems = SelectItems.OrderByDescending(v => v.StartTime);
            foreach (var item in sortItems)
            {
                var track = item.ParentTrack;
                if (track != null)
                {
                    var nextItem = track.DataModel.GetNextItem(item.DataModel);

                    if (nextItem == null || nextItem.StartTime > item.StartTime + item.Duration)
                    {
                        item.StartTime = item.StartTime + 1;
                    }
                }
            }
            UndoHistory.Commit();
        }

        /// <summary>
        /// Publishes an empty selection while undo or redo changes the selection, so listeners do
        /// not show a selection the restore is still rebuilding.
        /// </summary>
        private void SelectItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // isolate changes in and out of undo/redo
            if (_model.UndoHistory.IsInUndoRedo)
            {
                EditingSolution.GetEvent<MovieSelectedChangedEvent>().Publish(new MovieSelectedChangedEventArgs(null, null));
            }
        }

        /// <summary>
        /// Add and Remove publish an empty MovieSelectedChangedEvent, while a Clear (Reset) does
        /// not. When an add leaves exactly one selected track, the helper records it as the last
        /// clicked item.
        /// </summary>
        private void SelectTracks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
            {
                EditingSolution.GetEvent<MovieSelectedChangedEvent>().Publish(new MovieSelectedChangedEventArgs(null, null));
            }
            if (TimelineEventHelper != null && SelectTracks.Count == 1 && e.Action == NotifyCollectionChangedAction.Add)
            {
                TimelineEventHelper.UpdateLastClickedItem(SelectTracks[0]);
            }

            OnPropertyChanged("SelectTracks");
        }

        /// <summary>
        /// Called from OnCurrentTimeChanged so the model's cursor follows every change of the
        /// dependency property.
        /// </summary>
        public void SyncCurrentTime(long time)
        {
            _model.CurrentTime = time;
        }

        #endregion

        #region QueryTimeline

        /// <summary>
        /// Lists the visible tracks in Children order, placing each video track's visible audio
        /// track right after it. A visible audio track is listed even when its video track is
        /// hidden. The up/down selection commands and paste depend on this order.
        /// </summary>
        public List<TrackViewModel> GetAllTracks()
        {
            var tracks = new List<TrackViewModel>();

            foreach (TrackViewModel track in this.Children)
            {
                if (track.IsVisible)
                    tracks.Add(track);
                if (track is VideoTrackViewModel
                    && (track as VideoTrackViewModel).AudioTrack != null
                    && (track as VideoTrackViewModel).AudioTrack.IsVisible)
                    tracks.Add((track as VideoTrackViewModel).AudioTrack);
            }
            return tracks;
        }
        #endregion

        #region Command

        /// <summary>
        /// Stores the position first because AddMediafilesProcessChanged reads it when the library
        /// reports progress. Nothing is imported when the library has no MediaCategory.
        /// </summary>
        public void AddNarrationItem(string audioFileName, long offset)
        {
            _timelinePosBeforeAudioRecording = offset;
            var list = new List<string>() { audioFileName };
            MediaCategory category = (EditingViewSolution.Current.Library as Library).MediaCategory;
            if (category != null)
            {
                category.AddMediaFiles(list, AddMediafilesProcessChanged, null, true);
            }
        }

        /// <summary>
        /// For each progress report naming a file known to the library, inserts a new AudioItem on
        /// the last child track at the stored position in Insert mode, as one undo unit. Reports
        /// without AssetAdderProgressChangedArgs or without an asset id are ignored.
        /// </summary>
        void AddMediafilesProcessChanged(object sender, ProgressChangedEventArgs e)
        {
            var chagedArgs = e.UserState as AssetAdderProgressChangedArgs;
            if (chagedArgs == null)
            {
                return;
            }

            AssetId id = EditingViewSolution.Current.Library.GetMediaAsset(chagedArgs.FileName);
            if (id == null)
            {
                return;
            }

            var track = Children[Children.Count - 1] as TrackViewModel;
            if (track == null)
            {
                return;
            }

            UndoHistory.Start("UndoUnit_AddNarration", EditingViewSolution.OnTimelineChanged);
            AudioItem item = new AudioItem(id, 0, (EditingSolution.Manager.CurrentItem.Setting.FrameRate).DoubleValue, 0, 0);
            var items = new List<VisualItem>();
            items.Add(item);
            track.InsertItems(items, _timelinePosBeforeAudioRecording, TrackOperateMode.Insert);
            UndoHistory.Commit();
        }

        /// <summary>
        /// Cycles the track height None to Small to Medium and back to None; Auto also goes to
        /// None.
        /// </summary>
        public void SwitchTimelineView()
        {
            switch (_height)
            {
                case TrackHeight.None:
                    ChangeTrackHeight(TrackHeight.Small);
                    break;
                case TrackHeight.Small:
                    ChangeTrackHeight(TrackHeight.Medium);
                    break;
                case TrackHeight.Medium:
                    ChangeTrackHeight(TrackHeight.None);
                    break;
                case TrackHeight.Auto:
                    ChangeTrackHeight(TrackHeight.None);
                    break;
            }
        }

        /// <summary>
        /// Items of the visible tracks in GetAllTracks order; a child that is not a
        /// VisualItemViewModel becomes null in the list.
        /// </summary>
        public List<VisualItemViewModel> GetAllItems()
        {
            var itemVms = GetAllTracks().SelectMany(track =>
            {
                return track.Children.Select(item => item as VisualItemViewModel);
            }).ToList();
            if (itemVms != null)
                return itemVms;
            return new List<VisualItemViewModel>();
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
        /// One undo unit per removal; the view model updates follow from the model's collection
        /// notification.
        /// </summary>
        public void RemoveTrack(Track track)
        {
            UndoHistory.Start("Remove track", EditingViewSolution.OnTimelineChanged);
            _model.RemoveTrack(track);
            UndoHistory.Commit();
        }

        /// <summary>
        /// With the cursor at the very end (CurrentTime equal to Duration), the call only rewinds
        /// the preview to 0 and does not start tracking, so a second call is needed. Otherwise the
        /// start time is recorded before the model starts, and the main playback is disabled for
        /// the run.
        /// </summary>
        public void StartFaceTracking(int minFaceBox)
        {
            if (MotionTracker.EditingView.EditingViewSolution.EditViewModel.CurrentTimeline.CurrentTime == this.Duration)
            {
                MotionTracker.EditingView.EditingViewSolution.PreivewView.Seek(0);
            }
            else
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Start auto tracking");

                MainWindow window = Application.Current.MainWindow as MainWindow;
                if (window != null)
                {
                    window.TrackingStarted();
                }
                MotionTrackStartTime = CurrentTime;
                _model.StartFaceTracking(minFaceBox);
                this.TrackingType = TrackingType.FaceTracking;
                EditingViewSolution.EditViewModel.IsTracking = true;
                EditingViewSolution.PreivewView.MainPlayback.Enable(false);
                EditingViewSolution.PreivewView.Seek(CurrentTime, true); // invoke "TimelineCurrentTime" and "TimelineTrackArea" event for OSD ruler

                NVTrace.TraceOutput("Start tracking: {0}, Start Time: {1}", _trackingMethod.ToString(), MotionTrackStartTime);
            }
        }

        /// <summary>
        /// Only segment tracking has a precondition: the first selected track, or the first
        /// selected item's track, must exist and, when it is a SegmentTrackingTrack, hold an add
        /// action in its area list. A missing area shows a message unless showMessage is false;
        /// every other method returns true.
        /// </summary>
        public bool CanTacking(bool showMessage = true)
        {
            if (_trackingMethod == TrackingMethod.SegmentTracking)
            {
                Track track = null;
                if (SelectTracks.Count > 0)
                {
                    track = SelectTracks[0].DataModel;
                }
                else if (SelectItems.Count > 0)
                {
                    track = SelectItems[0].ParentTrack.DataModel;
                }
                if (track == null)
                {
                    return false;
                }

                var segmentTrack = track as SegmentTrackingTrack;
                if (segmentTrack != null)
                {
                    bool addArea = true;
                    if (!segmentTrack.AreaActionList.HasAddAction())
                    {
                        addArea = false;
                    }

                    if (!addArea)
                    {
                        if (showMessage)
                        {
                            MessageDialog dlg = new MessageDialog(Strings.GetString("idsChooseArea"), MessageDialogType.OKType);
                            dlg.ShowDialog();
                        }

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Takes the target track from the first selected track, or else the first selected item's
        /// track. Manual methods pass the tracker's sensitivity, scaling flag and the preview's
        /// area and shape to the model; segment tracking passes only the track and marks the
        /// project modified. MotionTrackStartTime is set before the model call, and
        /// MotionTrackerChanged later seeks back to it for TrackingAll runs.
        /// </summary>
        public bool StartTracking(TrackingType trackingType)
        {
            Track track = null;
            if (SelectTracks.Count > 0)
            {
                track = SelectTracks[0].DataModel;
            }
            else if (SelectItems.Count > 0)
            {
                track = SelectItems[0].ParentTrack.DataModel;
            }

            if (track != null)
            {
                // All visible tracks of the current timeline from EditingViewSolution are made
                // non-editable for the run.
                foreach (var item in MotionTracker.EditingView.EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks())
                {
                    item.IsTrackEditable = false;
                }
                if (_trackingMethod != TrackingMethod.SegmentTracking)
                {
                    int moderate = EditingViewSolution.EditViewModel.TrackerViewModel.Moderate;
                    bool condition = EditingViewSolution.EditViewModel.TrackerViewModel.IsScaleUsed;
                    TLRect area = EditingViewSolution.PreivewView.GetTrackArea();
                    TLGeometry shape = EditingViewSolution.PreivewView.GetTrackShape();
                    TrackingType = trackingType;
                    EditingViewSolution.EditViewModel.IsTracking = true;

                    MotionTrackStartTime = CurrentTime;
                    _model.StartMotionTracking(track, area, moderate, condition, shape);
                    // The tracker shape is taken from the effect track the model has selected
                    // after starting.
                    EditingViewSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = (TrackerShape)_model.SelectEffectTrack.DefaultShape;
                    EditingViewSolution.PreivewView.MainPlayback.Enable(false);
                    EditingViewSolution.PreivewView.Seek(CurrentTime, true); // invoke "TimelineCurrentTime" and "TimelineTrackArea" event for OSD ruler

                    // Usage parameters recorded through GAnalyticsHelper: shape as "0" for a
                    // rectangle and "1" otherwise, sensitivity as text, and scaling as "1" or "0".
                    GAnalyticsHelper.Instance.TrackParameter("manual_tracking_shape", shape == TLGeometry.TLGO_RECT ? "0" : "1");
                    GAnalyticsHelper.Instance.TrackParameter("manual_tracking_sensitive", moderate.ToString());
                    GAnalyticsHelper.Instance.TrackParameter("adaptive_scaling", condition == true ? "1" : "0");
                    GAnalyticsHelper.Instance.TrackEvent("Level 2", "Start manual tracking");
                }
                else
                {
                    TrackingType = trackingType;
                    EditingViewSolution.EditViewModel.IsTracking = true;
                    MotionTrackStartTime = CurrentTime;
                    _model.StartSegmentTracking(track);

                    EditingViewSolution.PreivewView.MainPlayback.Enable(false);
                    EditingViewSolution.PreivewView.Seek(CurrentTime, true);

                    ProjectManager.Instance.IsProjectModified = true;
                    GAnalyticsHelper.Instance.TrackEvent("Level 2", "Segment_StartTracking", "", "Tracking screen");
                }
            }
            else
            {
                NVTrace.ErrorOutput("No track is selected.");
            }

            // These run whether or not a track was found, and the method returns true on every
            // path.
            MainWindow window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.TrackingStarted();
            }
            UpdateRemoveTrackCommandStatus();

            NVTrace.TraceOutput("Start tracking: {0}, Start time: {1}, Tracking type: {2}", 
                _trackingMethod.ToString(), MotionTrackStartTime, trackingType.ToString());

            return true;
        }

        /// <summary>
        /// Only asks the preview to stop; state cleanup happens in MotionTrackerChanged when a stop
        /// status arrives.
        /// </summary>
        public void StopTracking()
        {
            NVTrace.TraceOutput("Stop tracking: {0}, Stop time: {1}", _trackingMethod.ToString(), CurrentTime);
            MotionTracker.EditingView.EditingViewSolution.PreivewView.StopMotionTracking();
        }

        #endregion

        /// <summary>
        /// Finds the item whose data model is the LinkedItem of sModel's SourceItem and links the
        /// two view models both ways; the first match wins. sModel.DataModel must be a SourceItem
        /// for the cast.
        /// </summary>
        public void AddLinkedItem(SourceItemViewModel sModel)
        {
            bool isFound = false;
            if (!isFound)
            {
                foreach (var item in GetAllItems())
                {
                    if (item is SourceItemViewModel && item.DataModel == (sModel.DataModel as SourceItem).LinkedItem)
                    {
                        (item as SourceItemViewModel).LinkedItem = sModel;
                        sModel.LinkedItem = item as SourceItemViewModel;
                        isFound = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selection as one undo unit. Insert mode with no transition selected removes
        /// the whole span at once: items at 100..150 and 200..260 give ShiftRemove(100, 160),
        /// closing the gap. Otherwise items are removed one by one from the end of the selection.
        /// </summary>
        public void DeleteItems(TrackOperateMode mode)
        {
            if (SelectItems.Count == 0)
                return;

            var relatedKeyframeItem = GetKeyFrameSelectedEffectItem();
            if (relatedKeyframeItem != null)
            {
                UndoHistory.Start("Remove keyframes", EditingViewSolution.OnTimelineChanged);
                relatedKeyframeItem.RemoveSelectedKeyFrames();
                UndoHistory.Commit();
                return;
            }

            var selectedLayer = CurrentSeletedLayer;
            if (selectedLayer == SelectedLayer.VisualItem)
            {
                UndoHistory.Start("Remove items", EditingViewSolution.OnTimelineChanged);
                bool isShiftRemoved = false;
                if (mode == TrackOperateMode.Insert)
                {
                    var transItems = SelectItems.Where(item => item is TransitionItemViewModel);
                    if (!transItems.Any()) //transition no support shift remove mode
                    {
                        var startTime = SelectItems.Min(item => item.StartTime);
                        var endTime = SelectItems.Max(item => (item.StartTime + item.Duration));
                        _model.ShiftRemove(startTime, endTime - startTime);
                        isShiftRemoved = true;
                    }
                }
                // The loop ends only when SelectItems is empty, so it depends on each RemoveItSelf
                // call taking the item out of the selection.
                while (!isShiftRemoved && SelectItems.Count > 0)
                {
                    var sourceItemVM = SelectItems[SelectItems.Count - 1] as SourceItemViewModel;
                    if (sourceItemVM != null)
                    {
                        // A locked partner is unlinked first, so removing this item leaves the
                        // locked one in place.
                        if (sourceItemVM.LinkedItem != null && sourceItemVM.LinkedItem.IsLocked)
                        {
                            sourceItemVM.LinkedItem.LinkedItem = null;
                            sourceItemVM.LinkedItem = null;
                        }
                    }

                    SelectItems[SelectItems.Count - 1].RemoveItSelf(mode);
                }

                UndoHistory.Commit();
            }
            else if (selectedLayer == SelectedLayer.SubEffect)
            {
                // Effects are deleted only if at least one selected source item reports a
                // deletable selected effect; then every selected source item tries to delete its
                // own.
                bool foundEffectCanDelete = false;
                foreach (var item in SelectItems)
                {
                    var sourceItemVM = item as SourceItemViewModel;
                    if (sourceItemVM != null)
                    {
                        foundEffectCanDelete = sourceItemVM.QuerySelectedEffectCanDelete();
                        if (foundEffectCanDelete)
                        {
                            break;
                        }
                    }
                }

                //delete effects only
                if (foundEffectCanDelete)
                {
                    var undoTitle = "Remove effect";
                    UndoHistory.Start(undoTitle, EditingViewSolution.OnTimelineChanged);
                    foreach (var item in SelectItems)
                    {
                        var sourceItemVM = item as SourceItemViewModel;
                        if (sourceItemVM != null)
                        {
                            sourceItemVM.TryDeleteSelectedEffect();
                        }
                    }
                    UndoHistory.Commit();
                }
            }
            // When the first selected track is left empty, the property panel is told there are no
            // valid items and the tracking options expand.
            if (SelectTracks.Count > 0)
            {
                Track track = this.SelectTracks[0].DataModel;
                if (track != null && track.Items.Count == 0)
                {
                    EditingViewSolution.EditViewModel.PropertyViewModel.HasValidItems = false;//Do not try to move following code, keep synchronization between property panel and other panel.
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsTrackingOptionExpanded = true;
                }
            }
        }

        public void TrimItem(VisualItem model)
        {
        }

        private EffectItemViewModel GetKeyFrameSelectedEffectItem()
        {
            return null;
        }

        /// <summary>
        /// Fills the clipboard from the selection. Needs at least one selected item, since Min
        /// throws on an empty sequence; IsCopyItemsEnable guards the command. Start times are
        /// rebased to the earliest selected item: items at 100 and 250 are stored at 0 and 150.
        /// Clones are grouped under their original track view model.
        /// </summary>
        public void CopyItems()
        {
            _leftCopyTime = SelectItems.Min(item => item.StartTime);
            _copyItems.Clear();
            _copyKeyframes.Clear();
            var keyframeItem = GetKeyFrameSelectedEffectItem();
            _copyFormat = keyframeItem == null ? CopyFormat.Item : CopyFormat.Keyframe;
            if (_copyFormat == CopyFormat.Item)
            {
                Dictionary<SourceItemViewModel, SourceItem> linkedPrevCopys = new Dictionary<SourceItemViewModel, SourceItem>();
                foreach (VisualItemViewModel item in SelectItems)
                {
                    //Copy item
                    VisualItem copy = item.DataModel.Clone() as VisualItem;

                    // Links copies of a linked pair. Example: video V is linked to audio A. V
                    // comes first: its partner A is not in the map, so (V, copy of V) is added.
                    // Then A: its partner V is in the map, so the two copies are linked to each
                    // other and V's entry is removed.
                    if (item is SourceItemViewModel && (item as SourceItemViewModel).LinkedItem != null)
                    {
                        var linkedViewModel = (item as SourceItemViewModel).LinkedItem;
                        if (linkedPrevCopys.ContainsKey(linkedViewModel))//the past position, the media who be copied firstly
                        {
                            ((SourceItem)copy).LinkedItem = linkedPrevCopys[linkedViewModel];
                            linkedPrevCopys[linkedViewModel].LinkedItem = (SourceItem)copy;

                            linkedPrevCopys.Remove(linkedViewModel); //this linked VisualItem has been copied and exist in dic,so clear it for performance
                        }
                        else
                        {
                            linkedPrevCopys.Add(item as SourceItemViewModel, (SourceItem)copy); //the later position, the media who be copied after the earlier one
                        }
                    }

                    //Not copy LinkedItem in item!
                    CopyForCrossTransition(SelectItems, item, copy);

                    #region Initial copyItem's StartTime
                    // initialize start time
                    copy.StartTime -= _leftCopyTime;
                    // initialize transition start time
                    var sourceItem = copy as SourceItem;
                    // Fade transitions keep their offset from the item, so they are rebased by the
                    // same _leftCopyTime.
                    if (sourceItem != null)
                    {
                        if (sourceItem.FadeInTransition != null)
                        {
                            var tran = sourceItem.FadeInTransition;
                            tran.StartTime -= _leftCopyTime;
                        }

                        if (sourceItem.FadeOutTransition != null)
                        {
                            var tran = sourceItem.FadeOutTransition;
                            tran.StartTime -= _leftCopyTime;
                        }
                    }
                    #endregion

                    // build mapper
                    var originalTrack = item.ParentTrack;
                    if (_copyItems.ContainsKey(originalTrack))
                    {
                        _copyItems[originalTrack].Add(copy);
                    }
                    else
                    {
                        var list = new List<VisualItem>();
                        list.Add(copy);
                        _copyItems.Add(originalTrack, list);
                    }
                }
            }
            else
            {
                _copyKeyframes = keyframeItem.GetSelectedKeyFrames();
            }
        }

        /// <summary>
        /// Returns the nearest item on the same track that starts before currentItem, scanning by
        /// descending StartTime; null when there is none or either argument is null.
        /// </summary>
        private static VisualItemViewModel GetPrevousItem(IList<VisualItemViewModel> items, VisualItemViewModel currentItem)
        {
            if (items != null && currentItem != null)
            {
                foreach (var item in items.OrderByDescending(item => item.StartTime))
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
        /// Same search over model items, comparing parent tracks through FindParent&lt;Track&gt;.
        /// </summary>
        private static VisualItem GetPrevousItem(IList<VisualItem> items, VisualItem currentItem)
        {
            if (items != null && currentItem != null)
            {
                foreach (var item in items.OrderByDescending(item => item.StartTime))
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
        /// Decides which cross transitions a copy keeps. A cross fade-in that starts with the item
        /// belongs to this item: it is cloned, and becomes a plain Fade unless the previous
        /// selected item on the same track ends exactly where this one starts. A fade-in starting
        /// elsewhere is cloned only when that adjacent previous item is selected. A copy with no
        /// fade-out takes the next item's cross fade-in when it ends with the copy.
        /// </summary>
        private static void CopyForCrossTransition(IList<VisualItemViewModel> selectItems, VisualItemViewModel orginalItemVM, VisualItem copyItem)
        {
            if (selectItems.Count > 0 && orginalItemVM != null && copyItem != null)
            {
                //Copy transition Item
                VisualItem orginalItem = orginalItemVM.DataModel;
                SourceItem copySourceItem = copyItem as SourceItem;
                SourceItem oiSourceItem = orginalItem as SourceItem;

                if (copySourceItem != null && oiSourceItem != null
                    && oiSourceItem.FadeInTransition != null
                    && oiSourceItem.FadeInTransition.TransitionType == TransitionType.Cross)
                {
                    var selectedPrevItem = GetPrevousItem(selectItems, orginalItemVM) as SourceItemViewModel;
                    if (oiSourceItem.FadeInTransition.StartTime == oiSourceItem.StartTime) //clone transition is tail's fadein transition, head's fadeout transition
                    {
                        copySourceItem.FadeInTransition = oiSourceItem.FadeInTransition.Clone() as TransitionItem;
                        //select item first, tail item last
                        if (selectedPrevItem == null || (selectedPrevItem.StartTime + selectedPrevItem.Duration) != oiSourceItem.StartTime || selectedPrevItem.ParentTrack != orginalItemVM.ParentTrack) //item in other track which just select the second(tail) item but not the first(head)
                        {
                            copySourceItem.FadeInTransition.TransitionType = TransitionType.Fade;
                        }
                    }
                    else //clone transition is head's fadeout transition
                    {
                        if (selectedPrevItem != null && (selectedPrevItem.StartTime + selectedPrevItem.Duration) == oiSourceItem.StartTime && selectedPrevItem.ParentTrack == orginalItemVM.ParentTrack)//transtion must in the same track
                        {
                            copySourceItem.FadeInTransition = oiSourceItem.FadeInTransition.Clone() as TransitionItem;
                        }
                    }
                }
                // Reads the original's track from the parent track view model, so orginalItemVM
                // must be a SourceItemViewModel whenever the copy is a SourceItem.
                if (copySourceItem != null && copySourceItem.FadeOutTransition == null)//for the reason the cross transition maybe on selectItems's back end
                {
                    var track = (orginalItemVM as SourceItemViewModel).ParentTrack.DataModel;
                    if (track != null)
                    {
                        var nextSItem = track.GetNextItem(orginalItemVM.DataModel) as SourceItem;
                        if (nextSItem != null && nextSItem.FadeInTransition != null
                            && nextSItem.FadeInTransition.TransitionType == TransitionType.Cross
                            && (nextSItem.FadeInTransition.StartTime + nextSItem.FadeInTransition.Duration) == (copySourceItem.StartTime + copySourceItem.Duration))//select item first, tail item last
                        {
                            copySourceItem.FadeOutTransition = nextSItem.FadeInTransition.Clone() as TransitionItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cuts the selection into the clipboard. Copies are made from the last selected item to
        /// the first and rebased to the earliest start, and linked pairs and cross transitions are
        /// handled as in CopyItems. Every item is cloned before any is removed, and the clones and
        /// the removals form one undo unit.
        /// </summary>
        public void CutItems(TrackOperateMode mode)
        {
            _leftCopyTime = SelectItems.Min(item => item.StartTime);

            _copyItems.Clear();
            _copyKeyframes.Clear();
            var keyframeItem = GetKeyFrameSelectedEffectItem();
            _copyFormat = keyframeItem == null ? CopyFormat.Item : CopyFormat.Keyframe;

            if (_copyFormat == CopyFormat.Item)
            {
                UndoHistory.Start("UndoUnit_Cut", EditingViewSolution.OnTimelineChanged);
                Dictionary<SourceItemViewModel, SourceItem> linkedPrevCopys = new Dictionary<SourceItemViewModel, SourceItem>();
                for (int i = SelectItems.Count - 1; i >= 0; i--)
                {
                    //Copy item
                    VisualItem copy = SelectItems[i].DataModel.Clone() as VisualItem;
                    if (SelectItems[i] is SourceItemViewModel && (SelectItems[i] as SourceItemViewModel).LinkedItem != null)
                    {
                        var linkedViewModel = (SelectItems[i] as SourceItemViewModel).LinkedItem;
                        if (linkedPrevCopys.ContainsKey(linkedViewModel))//the past position, the media who be copied firstly
                        {
                            ((SourceItem)copy).LinkedItem = linkedPrevCopys[linkedViewModel];
                            linkedPrevCopys[linkedViewModel].LinkedItem = (SourceItem)copy;

                            linkedPrevCopys.Remove(linkedViewModel); //this linked VisualItem has been copied and exist in dic,so clear it for performance
                        }
                        else
                        {
                            linkedPrevCopys.Add(SelectItems[i] as SourceItemViewModel, (SourceItem)copy); //the later position, the media who be copied after the earlier one
                        }
                    }

                    //Not copy LinkedItem in item!
                    CopyForCrossTransition(SelectItems, SelectItems[i], copy);

                    // initialize start time
                    copy.StartTime -= _leftCopyTime;

                    // build mapper
                    var originalTrack = SelectItems[i].ParentTrack;
                    if (_copyItems.ContainsKey(originalTrack))
                    {
                        _copyItems[originalTrack].Add(copy);
                    }
                    else
                    {
                        var list = new List<VisualItem>();
                        list.Add(copy);
                        _copyItems.Add(originalTrack, list);
                    }
                }

                // delete items
                for (int i = SelectItems.Count - 1; i >= 0; i--)
                {
                    SelectItems[i].RemoveItSelf(mode);
                }
                UndoHistory.Commit();
            }
            else
            {
                UndoHistory.Start("UndoUnit_Cut", EditingViewSolution.OnTimelineChanged);
                _copyKeyframes = keyframeItem.GetSelectedKeyFrames();
                keyframeItem.RemoveSelectedKeyFrames();
                UndoHistory.Commit();
            }
        }

        /// <summary>
        /// Pastes the clipboard at the cursor as one undo unit. In Overlay mode it returns before
        /// the undo unit starts if any copied item would begin inside an existing item on its
        /// original track: with the cursor at 100 and a copy at offset 20, an item covering
        /// 110..150 contains 120 and stops the paste.
        /// </summary>
        private void PasteVisualItems(TrackOperateMode mode)
        {
            var currentTracks = GetAllTracks();
            if (mode == TrackOperateMode.Overlay)
            {
                foreach (var tk in _copyItems)
                {
                    if (currentTracks.Contains(tk.Key))
                    {
                        var track = tk.Key;
                        double offset = 0;
                        foreach (var item in tk.Value)
                        {
                            offset = this.CurrentTime + item.StartTime;
                            var rst = track.Children.Count(vItem => (vItem as VisualItemViewModel).StartTime <= offset && ((vItem as VisualItemViewModel).Duration + (vItem as VisualItemViewModel).StartTime) > offset);
                            if (rst > 0)
                            {
                                return;
                            }
                        }
                    }
                }
                EditingSolution.GetEvent<InfoFieldEvent>().Publish(new InfoFieldEventArgs(InfoFieldAction.Show, new TipMessage(InfoFieldType.Information, null)));
            }

            UndoHistory.Start("UndoUnit_Paste", EditingViewSolution.OnTimelineChanged);

            // Tracks are pasted in track-index order, with a video track sorted just ahead of a
            // track at the same index: index 2 for a video track sorts as 1.9.
            IList<KeyValuePair<TrackViewModel, List<VisualItem>>> copys = _copyItems.OrderBy(kv => kv.Key.GetTrackIndex() + (kv.Key is VideoTrackViewModel ? -0.1 : 0)).ToList(); //performance problem for this sort/select action cost too many resource
            // The span of the clipboard sets how far Insert mode shifts content. Copies at 0..50
            // and 100..160 give 160 - 0 = 160.
            var maxEndTime = copys.Max(tr => tr.Value.Max(item => item.StartTime + item.Duration));
            var minStartTime = copys.Min(tr2 => tr2.Value.Min(item => item.StartTime));

            // Each paste clones the clipboard again, so pasting twice gives independent items;
            // linked pairs are relinked the same way as in CopyItems.
            Dictionary<SourceItem, SourceItem> _linkedPrevCopys = new Dictionary<SourceItem, SourceItem>();
            Dictionary<Guid, Guid> groupIdMap = new Dictionary<Guid, Guid>();
            for (int i = 0; i < copys.Count; i++)
            {
                List<VisualItem> clonedList = new List<VisualItem>();
                VisualItem copy = null;
                VisualItem clone = null;

                foreach (var item in copys[i].Value)
                {
                    //Clone Item for new Item!
                    clone = item.Clone() as VisualItem;
                    if (item is SourceItem && (item as SourceItem).LinkedItem != null)
                    {
                        var orginalLinkedItem = (item as SourceItem).LinkedItem;
                        if (_linkedPrevCopys.ContainsKey(orginalLinkedItem))//the past position, the media who be copied firstly
                        {
                            ((SourceItem)clone).LinkedItem = _linkedPrevCopys[orginalLinkedItem];
                            _linkedPrevCopys[orginalLinkedItem].LinkedItem = (SourceItem)clone;

                            _linkedPrevCopys.Remove(orginalLinkedItem);
                        }
                        else
                        {
                            _linkedPrevCopys.Add(item as SourceItem, (SourceItem)clone); //the later position, the media who be copied after the earlier one
                        }
                    }

                    //Copy for cross transition for multi-copys
                    clonedList.Add(clone);
                }

                // Every pasted group gets a fresh GroupID, shared by all clones of one source
                // group across the whole paste, so pasted items never join the original group.
                foreach (var z in clonedList)
                {
                    if (z.GroupType != ItemGroupType.None && z.GroupID != Guid.Empty)
                    {
                        if (!groupIdMap.ContainsKey(z.GroupID))
                        {
                            groupIdMap.Add(z.GroupID, Guid.NewGuid());
                        }
                        z.GroupID = groupIdMap[z.GroupID];
                    }
                }

                //Copy for cross transition for single copy
                for (int j = 0; j < copys[i].Value.Count && j < clonedList.Count; j++)
                {
                    copy = copys[i].Value[j];
                    clone = clonedList[j];
                    if (copy == null || clone == null)
                        break;

                    var sCopy = copy as SourceItem;
                    var sClone = clone as SourceItem;
                    if (sCopy != null && sClone != null && sCopy.FadeInTransition != null
                        && sCopy.FadeInTransition.TransitionType == TransitionType.Cross)
                    {
                        var sPreClone = GetPrevousItem(clonedList, clone) as SourceItem;
                        if (sPreClone != null)
                        {
                            sClone.FadeInTransition = sCopy.FadeInTransition.Clone() as TransitionItem;
                            sClone.FadeInTransition.CrossItem = sPreClone;
                        }
                    }
                }

                //Paste new Item!
                var allTracks = GetAllTracks();
                // Copies go back to their original track when it is still visible. Insert mode
                // shifts that track by the clipboard span; other modes insert at the cursor.
                if (allTracks.Contains(copys[i].Key))
                {
                    if (mode == TrackOperateMode.Insert)
                    {
                        copys[i].Key.ShiftInsert(clonedList, CurrentTime, maxEndTime - minStartTime);
                    }
                    else
                    {
                        copys[i].Key.InsertItems(clonedList, CurrentTime, mode);
                    }

                    currentTracks.Remove(copys[i].Key);
                }
                else
                {
                    // A track that is no longer visible is replaced: a non-video track whose copy
                    // shares a relative track with an earlier entry goes to the audio track of
                    // Children[1], otherwise a new track is added and a target taken by position
                    // in Children.
                    var isVideoTrack = copys[i].Key is VideoTrackViewModel;
                    var pasteResult = false;

                    if (i > 0)
                    {//find out its relativetrack.
                        for (int j = 0; j < i; j++)
                        {
                            if (copys[i].Key.IsRelativeTrack(copys[j].Key) && !isVideoTrack)
                            {
                                var audioTrackVM = (Children[1] as VideoTrackViewModel).AudioTrack;
                                audioTrackVM.IsVisible = true;
                                audioTrackVM.InsertItems(clonedList, CurrentTime, mode);
                                pasteResult = true;
                                break;
                            }
                        }
                    }

                    if (!pasteResult)
                    {
                        AddTrack(isVideoTrack, !isVideoTrack);
                        var focusTrack = isVideoTrack ? Children[1] as TrackViewModel : (Children[Children.Count - 3] as VideoTrackViewModel).AudioTrack;
                        focusTrack.InsertItems(clonedList, CurrentTime, mode);
                    }
                }
            }

            // In Insert mode every visible track that received nothing is shifted by the same
            // span, keeping all tracks aligned after the paste.
            if (mode == TrackOperateMode.Insert)
            {
                foreach (var tk in currentTracks)
                {
                    tk.ShiftTrack(CurrentTime, maxEndTime - minStartTime);
                }
            }

            // Resetting the offset means a later cut or copy must set it again before pasting.
            _leftCopyTime = 0;

            UndoHistory.Commit();
        }

        void ShowProgressDialog()
        {
        }

        /// <summary>
        /// AddingAsynItemCount is raised around the paste, so IsAddingAsyn reads true while it
        /// runs.
        /// </summary>
        void _progressDialog_SourceInitialized(object sender, EventArgs e)
        {
            AddingAsynItemCount++;

            PasteVisualItems(_pasteMode);
            AddingAsynItemCount--;

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(() =>
                {
                }));
        }

        /// <summary>
        /// Item pastes store the mode in _pasteMode for _progressDialog_SourceInitialized. Keyframe
        /// pastes go to each selected source or effect item in one undo unit, iterating a copy of
        /// the selection.
        /// </summary>
        public void PasteItems(TrackOperateMode mode)
        {
            if (_copyFormat == CopyFormat.Item)
            {
                _pasteMode = mode;
                ShowProgressDialog();
            }
            else
            {
                UndoHistory.Start("UndoUnit_PasteKeyFrames", EditingViewSolution.OnTimelineChanged);
                foreach (var item in SelectItems.ToList())
                {
                    if (item is SourceItemViewModel)
                    {
                        (item as SourceItemViewModel).PasteKeyFrams(_copyKeyframes);
                    }
                    else if (item is EffectItemViewModel)
                    {
                        (item as EffectItemViewModel).PasteKeyFrams(_copyKeyframes);
                    }
                }
                UndoHistory.Commit();
            }
        }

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
        /// Places the insertion line at the given position with one marker per target track, each
        /// at the track's vertical middle minus 2; a track with top 100 and bottom 140 gives 118. A
        /// null list gives no markers.
        /// </summary>
        internal void UpdateDraggingline(double positon, List<TrackViewModel> arrowTracks)
        {
            var trackOffsets = arrowTracks != null
                                    ? arrowTracks.Select(track => ((track.TopOffset + track.BottomOffset) / 2) - 2).ToList()
                                    :new List<double>();
            this.TimelineEventHelper.UpdateDraggingLine(positon, trackOffsets);
            IsInsertLineVisible = true;
        }

        #region Private Methods

        /// <summary>
        /// UnRegisterCommand runs on every call, matching RegisterCommand on every load. The
        /// helpers are detached from the same elements they were attached to, and _isLoaded returns
        /// to false so the next load rebuilds them.
        /// </summary>
        private void OnTimelineUnLoaded(object sender)
        {
            UnRegisterCommand();
            FrameworkElement fElement = sender as FrameworkElement;
            if (fElement != null && _isLoaded)
            {
                _isLoaded = false;
                this._tlCtrl = null;
                this._timelineScrollViewer = null;
                this._toolGroup = null;
                if (this.TimelineEventHelper != null)
                {
                    this.TimelineEventHelper.DetachUIEvent(fElement);
                    this.TimelineEventHelper = null;
                }

                if (this._tbHelper != null)
                {
                    _tbHelper.DetachUIEvent(fElement.FindName("TimeBarContainer") as FrameworkElement);
                    this._tbHelper = null;
                }

                if (_fixedAreaButton != null)
                {
                    _fixedAreaButton.ContextMenu.SizeChanged -= FixedAreaContextMenu_SizeChanged;
                }
            }
        }

        /// <summary>
        /// Moves the cursor to the playback position for this tracking method. _playingSeek is true
        /// during the update so OnCurrentTimeChanged updates the preview selection instead of
        /// publishing a time-show event back to playback. While playing the view scrolls with the
        /// cursor; when paused or stopped it only keeps the cursor visible.
        /// </summary>
        private void HandlePlaybackTimeChangedAction(PlaybackTimeChangedEventArgs arg)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
                return;

            switch (arg.State)
            {
                case PlaybackState.Playing:
                case PlaybackState.Paused:
                case PlaybackState.Stopped:
                    {
                        _playingSeek = true;
                        if (_playbackState != arg.State)
                        {
                            _playbackState = arg.State;
                        }
                        if (arg.Position != CurrentTime)
                        {
                            CurrentTime = arg.Position;

                            if (this.TimelineEventHelper != null)
                            {
                                if (arg.State == PlaybackState.Playing)
                                {
                                    this.TimelineEventHelper.ScrollTimelineWhenPlaying();
                                }
                                else
                                {
                                    this.TimelineEventHelper.ScrollKeepTimeCursorVisible();
                                }
                            }
                        }
                        _playingSeek = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Acts only when aspect ratio, resolution, frame rate or audio channel changed. A new
        /// frame rate converts items and the cursor; prevTime is the old position taken through a
        /// duration and back at FrameRate, clamped to Duration. A time-show event is published only
        /// when prevTime and the new cursor differ.
        /// </summary>
        private void HandleMovieOptionChangedEvent(MovieOptionChangedEventArgs args)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
                return;

            var prevTime = CurrentTime;
            if (args.OldSetting.AspectRatio != args.NewSetting.AspectRatio
                || args.OldSetting.Resolution != args.NewSetting.Resolution
                || args.OldSetting.FrameRate != args.NewSetting.FrameRate
                || args.OldSetting.AudioChannel != args.NewSetting.AudioChannel)
            {
                if (args.NewSetting.FrameRate != args.OldSetting.FrameRate)
                {
                    prevTime = RefTime.FrameCountToDuration(CurrentTime, args.OldSetting.FrameRate.DoubleValue);
                    DataModel.UpdateItemsFrameRate(args.OldSetting.FrameRate.DoubleValue, args.NewSetting.FrameRate.DoubleValue);
                    UpdateCurrentTime(args.OldSetting.FrameRate.DoubleValue, args.NewSetting.FrameRate.DoubleValue);
                    OnPropertyChanged("FrameRate");

                    prevTime = RefTime.DurationToFrameCount(prevTime, FrameRate);
                    prevTime = prevTime > Duration ? Duration : prevTime;

                }

                if (args.NewSetting.AspectRatio != args.OldSetting.AspectRatio)
                    OnPropertyChanged("AspectRatioValue");

                if (args.NewSetting.Resolution != args.OldSetting.Resolution)
                    OnPropertyChanged("Is4KResolution");

                if (args.NewSetting.AudioChannel != args.OldSetting.AudioChannel)
                {
                    DataModel.IsModified = true;
                }
                    
                EditingViewSolution.OnTimelineChanged();

                if (prevTime != CurrentTime)
                    EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Publish(new MovieTimeShowChangedEventArgs(CurrentTime, prevTime));
            }
        }

        /// <summary>
        /// Standard deletions remove the timeline items that use the deleted assets; every listed
        /// asset then has its items' thumbnails refreshed.
        /// </summary>
        private void HandleAssetDeleteEvent(AssetDeleteEventArgs args)
        {
            if (args.DeletedActions == AssetDeleteActions.Standard)
                DataModel.RemoveItemsByAssetID(args.AssetIdList, null);
            foreach (var asset in args.AssetIdList)
            {
                VerifyItemsAssetExistence(asset);
            }
        }

        private void HandleAssetChangedEvent(AssetChangedEventArgs args)
        {
            VerifyItemsAssetExistence(args.NewMedia.ID);
        }

        /// <summary>
        /// With more than one motion-tracking track selected, copies the first track's
        /// hidden-effect settings onto the others by position: the Long property at each index and
        /// the visibility. Effects past the end of the first track's list are skipped.
        /// </summary>
        private void HandlePropertyChangedEvent(PropertyValueChangeEventArgs args)
        {
            if (SelectTracks.Count <= 1)
                return;

            var rootTrack = SelectTracks[0].DataModel as MotionTrackingTrack;
            if (rootTrack == null)
                return;

            for (int i = 1; i < SelectTracks.Count; i++)
            {
                var track = SelectTracks[i].DataModel as MotionTrackingTrack;
                if (track == null || track.HiddenEffects.Count == 0 || rootTrack.HiddenEffects.Count == 0)
                {
                    continue;
                }

                for (int k = 0; k < track.HiddenEffects.Count; k++)
                {
                    var copyTarget = track.HiddenEffects[k];
                    if (rootTrack.HiddenEffects.Count <= k)
                        break;

                    var orgEffects = rootTrack.HiddenEffects[k];
                    for (int j = 0; j < copyTarget.EffectProperty.Properties.Count; j++)
                    {
                        var p = copyTarget.EffectProperty.Properties[j];
                        if (p != null && p.Type == FXPropertyType.Long)
                        {
                            (p as FXPropertyLong).Value = (orgEffects.EffectProperty.Properties[j] as FXPropertyLong).Value;
                        }
                    }
                    copyTarget.IsVisible = orgEffects.IsVisible;
                }
            }
        }

        /// <summary>
        /// Handles bus requests to select items or apply durations and transitions. Actions this
        /// class publishes itself, such as Add and PlayPositionChanged, reach the default branch
        /// and do nothing.
        /// </summary>
        private void HandleTimelineActionEvent(TimelineActionEventArgs args)
        {
            var srcItem = args.Parameter as VisualItem;

            switch (args.TimelineAction)
            {
                case TimelineAction.Select:
                    {
                        if (srcItem == null)
                            break;

                        var selectItemVM = FindVisualItemViewModel(srcItem);
                        if (selectItemVM != null)
                        {
                            SetSelector(selectItemVM);
                        }
                    }
                    break;
                case TimelineAction.SelectSubItem:
                    {
                        var selectItemVM = args.Parameter as EffectItemViewModel;
                        if (selectItemVM == null)
                            break;

                        SetSelector(selectItemVM);
                    }
                    break;
                case TimelineAction.SetAllImageDuration:
                    {
                        if (srcItem == null)
                            break;

                        // The item must sit under a VideoTrack; FindParent's result is used
                        // without a check.
                        var track = srcItem.FindParent<VideoTrack>();
                        track.SetDurationForAllImage(srcItem.Duration);
                    }
                    break;
                case TimelineAction.ApplyTransition:
                    {
                        var transitionItem = srcItem as TransitionItem;
                        if (transitionItem == null)
                            break;

                        var track = transitionItem.FindParent<Track>();
                        track.ApplyTransition(ApplyTransitionType.SetOnlyThis, transitionItem);
                    }
                    break;
                case TimelineAction.ApplyTransitionForAll:
                    {
                        var transitionItem = srcItem as TransitionItem;
                        if (transitionItem == null)
                            break;

                        var track = transitionItem.FindParent<Track>();
                        track.ApplyTransition(ApplyTransitionType.SetAll, transitionItem);
                    }
                    break;
                case TimelineAction.UpdateWaveform:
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
        /// SingleOrDefault throws InvalidOperationException when more than one view model wraps the
        /// same item.
        /// </summary>
        private VisualItemViewModel FindVisualItemViewModel(VisualItem item)
        {
            if (item == null)
                return null;

            return AllTrackItems.SingleOrDefault(itemVM => itemVM.DataModel == item);
        }

        /// <summary>
        /// Sets the timeline Height and the height of every video and audio track; TrackHeight,
        /// used for tracks added later, is not changed here.
        /// </summary>
        private void ChangeTrackHeight(TrackHeight height)
        {
            this.Height = height;
            foreach (TrackViewModel track in this.Children)
            {
                if (track.Type == TrackType.Video || track.Type == TrackType.Audio)
                {
                    track.Height = height;
                }
            }
        }

        public void SetCurrentTime(long currentTime)
        {
            CurrentTime = currentTime;
        }

        #endregion

        public bool IgnoreCursorNotify
        {
            get { return _ignoreCursorNotify; }
            set { _ignoreCursorNotify = value; }
        }

        internal Brush GetSelectedLabel()
        {
            return null;
        }

        /// <summary>
        /// True only when every selected item's AssetType shares a bit with Video, Image or
        /// Transition; one item outside those types, or an empty selection, gives false.
        /// </summary>
        public bool CanSetDuration()
        {
            if (SelectItems == null || SelectItems.Count <= 0)
                return false;
            foreach (var item in SelectItems)
            {
                if (0 == (item.AssetType & GetDurationSettingTypes()))
                    return false;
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

        private Boolean IsCanSetTransitionForAll()
        {
            if (SelectItems != null && SelectItems.Count == 1 && SelectItems[0] is TransitionItemViewModel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the selected transition to its whole track in one undo unit; does nothing unless
        /// exactly one transition is selected.
        /// </summary>
        private void SetTransitionForAll()
        {
            if (IsCanSetTransitionForAll())
            {
                UndoHistory.Start("SetTransitionForAll", EditingViewSolution.OnTimelineChanged);
                var tran = (SelectItems[0] as TransitionItemViewModel).DataModel as TransitionItem;
                if (tran != null)
                {
                    var track = tran.FindParent<Track>();
                    track.ApplyTransition(ApplyTransitionType.SetAll, tran);
                }

                UndoHistory.Commit();
            };
        }

        private Boolean IsCanDoSelectedAudioFadeIn()
        {
            if (SelectItems != null && SelectItems.Count > 0)
            {
                foreach (var item in SelectItems)
                {
                    var audioItem = item as AudioItemViewModel;
                    if (audioItem != null && audioItem.IsCanDoFadeIn())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fades in each selected audio item that allows it, iterating a copy of the selection, in
        /// one undo unit.
        /// </summary>
        private void DoSelectedAudioFadeIn()
        {
            if (IsCanDoSelectedAudioFadeIn())
            {
                UndoHistory.Start("DoSelectedAudioFadeIn", EditingViewSolution.OnTimelineChanged);
                foreach (var item in SelectItems.ToList())
                {
                    var audioItem = item as AudioItemViewModel;
                    if (audioItem != null && audioItem.IsCanDoFadeIn())
                    {
                        audioItem.DoFadeIn();
                    }
                }
                UndoHistory.Commit();
            };
        }

        private Boolean IsCanDoSelectedAudioFadeOut()
        {
            if (SelectItems != null && SelectItems.Count > 0)
            {
                foreach (var item in SelectItems)
                {
                    var audioItem = item as AudioItemViewModel;
                    if (audioItem != null && audioItem.IsCanDoFadeOut())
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
                foreach (var item in SelectItems.ToList())
                {
                    var audioItem = item as AudioItemViewModel;
                    if (audioItem != null && audioItem.IsCanDoFadeOut())
                    {
                        audioItem.DoFadeOut();
                    }
                }
                UndoHistory.Commit();
            };
        }

        /// <summary>
        /// Removes custom effects from each selected source item that has any; the undo unit is
        /// opened even when there is nothing to remove.
        /// </summary>
        private void DeleteAllEffects()
        {
            var undoTitle = "Remove All Custom Effects";
            UndoHistory.Start(undoTitle, EditingViewSolution.OnTimelineChanged);

            if (SelectItems != null && SelectItems.Count > 0)
            {
                foreach (var item in SelectItems)
                {
                    var sourceItem = item as SourceItemViewModel;
                    if (sourceItem != null && sourceItem.ReadOnlyCustomEffects.Count > 0)
                    {
                        sourceItem.RemoveAllCustomEffects();
                    }
                }
            }

            UndoHistory.Commit();
        }

        /// <summary>
        /// True when some selected source item has custom effects, but a locked source item with
        /// IsRidBlackEdge makes the result false, even if an earlier item had set it true.
        /// </summary>
        private Boolean IsCanDeleteAllEffects()
        {
            Boolean result = false;
            if (SelectItems != null && SelectItems.Count > 0)
            {
                foreach (var item in SelectItems)
                {
                    var sourceItem = item as SourceItemViewModel;
                    if (sourceItem != null && sourceItem.GroupType == ItemGroupType.Locked && sourceItem.IsRidBlackEdge)
                    {
                        result = false;
                        break;
                    }
                    else if (sourceItem != null && sourceItem.ReadOnlyCustomEffects.Count > 0)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        private void ShowAudioWaveForm()
        {
            if (SelectItems != null && SelectItems.Count > 0)
            {
                foreach (var item in SelectItems)
                {
                    var audioItem = item as AudioItemViewModel;
                    if (audioItem != null)
                    {
                        audioItem.IsWaveFormVisible = !audioItem.IsWaveFormVisible;
                    }
                }
            }
        }

        private Boolean CanSetAudioWaveForm()
        {
            return false;
        }

        /// <summary>
        /// Drops that leave the cursor outside start..end, with end exclusive, clear the item
        /// selection and publish a move of the time display from the cursor to start. A range with
        /// start after end is ignored.
        /// </summary>
        internal void OnAssetsDropped(long start, long end)
        {
            if (start > end)
                return;

            if (CurrentTime < start || CurrentTime >= end)
            {
                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.Selected, null, -1, -1));
                EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Publish(new MovieTimeShowChangedEventArgs(CurrentTime, start));
            }
        }
        /// <summary>
        /// Refreshes thumbnails of every source item, on any track including hidden ones, whose
        /// asset matches the given id.
        /// </summary>
        void VerifyItemsAssetExistence(AssetId assetID)
        {
            foreach (VisualItemViewModel vItem in AllTrackItems)
            {
                SourceItemViewModel sItem = vItem as SourceItemViewModel;
                if (sItem != null && assetID == sItem.AssetID)
                {
                    sItem.ItemEventHelper.UpdateThumbnails();
                }
            }
        }

        #region ITimelineVM

        /// <summary>
        /// While a speed change is in progress, keeps the cursor inside the selected item: for an
        /// item at 100 with duration 50 the allowed range is 100..149, so a cursor at 200 moves to
        /// 149. Inside that range it follows _speedChangingPosition, capped at 149.
        /// </summary>
        public void MakeTimeCursorInItem(VisualItemViewModel item)
        {
            if (!_isSpeedChanging)
                return;

            if (!item.IsSelected)
                return;

            if (CurrentTime < item.StartTime)
            {
                CurrentTime = item.StartTime;
            }
            else if (CurrentTime >= item.StartTime + item.Duration)
            {
                CurrentTime = item.StartTime + item.Duration - 1;
            }
            else
            {
                var time = Math.Min(_speedChangingPosition, item.StartTime + item.Duration - 1);
                if (time != CurrentTime)
                    CurrentTime = time;
            }
        }

        /// <summary>
        /// Needs the loaded control in _tlCtrl. Converts the scroll viewer's visible range to times
        /// and reports whether the cursor lies within it, both ends included.
        /// </summary>
        internal bool DetectTimeCursorVisible()
        {
            ScrollViewer scrollViewer = _tlCtrl.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;

            if (scrollViewer != null)
            {
                double startPos = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom, scrollViewer.HorizontalOffset);
                long startTime = TimeLineConstant.ConvertUIWidthToTime(Zoom, startPos);
                double endPos = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom,
                                            scrollViewer.HorizontalOffset + scrollViewer.ViewportWidth);
                long endTime = TimeLineConstant.ConvertUIWidthToTime(Zoom, endPos);

                if (CurrentTime >= startTime && CurrentTime <= endTime)
                {
                    return true;
                }
            }

            return false;
        }

        //Track Move Request
        public void MoveTrack(int oldIndex, int newIndex)
        {
            // After the move the moved track becomes the only selected track, provided newIndex is
            // inside Children.
            UndoHistory.Start("Move track", EditingViewSolution.OnTimelineChanged);
            _model.MoveTrack(oldIndex, newIndex);
            UndoHistory.Commit();

            ClearTrackSelectors();

            if (Children.Count > newIndex)
            {
                var track = Children[newIndex] as TrackViewModel;
                if (track != null)
                {
                    track.IsSelected = true;
                    SelectTracks.Clear();
                    SelectTracks.Add(Children[newIndex] as TrackViewModel);
                }
            }
        }

        /// <summary>
        /// Only motion-tracking track view models take the scale setting; other selected tracks are
        /// skipped.
        /// </summary>
        public void SetTrackerScale(bool useScale)
        {
            foreach (var track in SelectTracks)
            {
                var motionTrack = track as MotionTrackingTrackViewModel;
                if (motionTrack != null)
                {
                    motionTrack.IsTrackerScaleUsed = useScale;
                }
            }
        }

        /// <summary>
        /// Sensitivity goes to motion-tracking or segment-tracking tracks; other selected tracks
        /// are skipped.
        /// </summary>
        public void SetTrackerModerate(int moderate)
        {
            foreach (var track in SelectTracks)
            {
                var motionTrack = track as MotionTrackingTrackViewModel;
                if (motionTrack != null)
                {
                    motionTrack.TrackerModerate = moderate;
                }
                else
                {
                    var segmentTrack = track as SegmentTrackingTrackViewModel;
                    if (segmentTrack != null)
                    {
                        segmentTrack.TrackerModerate = moderate;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the tracker view model's mode; the setter stores nothing and only raises a
        /// notification so bindings re-read the getter.
        /// </summary>
        public TrackMode TrackMode
        {
            get
            {
                return EditingViewSolution.EditViewModel.TrackerViewModel.TrackMode;
            }
            set
            {
                OnPropertyChanged("TrackMode");
            }
        }
        #endregion

        /// <summary>
        /// True while at least one paste started through _progressDialog_SourceInitialized is still
        /// running.
        /// </summary>
        internal bool IsAddingAsyn { get { return AddingAsynItemCount > 0; } }

        public TimelineEventHelper TimelineEventHelper
        {
            get { return this._tlEventHelper; }
            set
            {
                this._tlEventHelper = value;
                this.OnPropertyChanged("TimelineEventHelper");
            }
        }

        public FrameworkElement View
        {
            get { return this._tlCtrl; }
        }
        internal TimeBarEventHelper TBHelper
        {
            get { return this._tbHelper; }
        }
        /// <summary>
        /// The setter writes to the model only when the model's value differs, which keeps it from
        /// looping with timeline_PropertyChanged.
        /// </summary>
        public TrackHeight Height
        {
            get { return _height; }
            set
            {
                _height = value;
                if (_model != null && _model.Height != value)
                {
                    _model.Height = value;
                }
                this.OnPropertyChanged("Height");
            }
        }

        internal Timeline DataModel
        {
            get { return _model; }
        }

        public History UndoHistory
        {
            get
            {
                return _model.UndoHistory;
            }
        }

        /// <summary>
        /// Only the first selected item's type is checked; tone-pitcher and chain audio items block
        /// copying.
        /// </summary>
        public bool IsCopyItemsEnable
        {
            get
            {
                if (_selectItems.Count <= 0)
                    return false;

                if (_selectItems[0].AssetType == AssetType.AudioTonePitcher || _selectItems[0].AssetType == AssetType.AudioChain)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Delete is blocked if any selected keyframe is sticky; otherwise it needs at least one
        /// selected item.
        /// </summary>
        public bool IsCanDeleteItems
        {
            get
            {
                var relatedKeyframeItem = GetKeyFrameSelectedEffectItem();
                if (relatedKeyframeItem != null)
                {
                    var keys = relatedKeyframeItem.GetSelectedKeyFramesInteral();
                    if (keys != null && keys.Count > 0)
                    {
                        foreach (var key in keys)
                        {
                            if (key.IsSticky)
                                return false;
                        }
                    }
                }

                return _selectItems.Count > 0;
            }
        }

        public bool IsCutItemsEnable
        {
            get
            {
                var relatedKeyframeItem = GetKeyFrameSelectedEffectItem();
                if (relatedKeyframeItem != null)
                {
                    var keys = relatedKeyframeItem.GetSelectedKeyFramesInteral();
                    if (keys != null && keys.Count > 0)
                    {
                        foreach (var key in keys)
                        {
                            if (key.IsSticky)
                                return false;
                        }
                    }
                }
                return IsCopyItemsEnable;
            }
        }

        /// <summary>
        /// Paste is enabled by whichever clipboard the last copy or cut filled, items or keyframes.
        /// </summary>
        public bool IsPasteItemsEnable
        {
            get
            {
                if (_copyFormat == CopyFormat.Item)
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
            get { return _copyFormat; }
        }

        /// <summary>
        /// Answers the same overlap test PasteVisualItems applies in Overlay mode, so a paste it
        /// allows passes that check; any non-Overlay mode is allowed for item clipboards, and
        /// keyframe clipboards never are.
        /// </summary>
        internal bool CanItemsPaste(TrackViewModel targetTrack, TrackOperateMode mode)
        {
            if (_copyFormat != CopyFormat.Item)
                return false;

            if (mode != TrackOperateMode.Overlay)
                return true;

            var currentTracks = GetAllTracks();
            foreach (var tk in _copyItems)
            {
                if (currentTracks.Contains(tk.Key))
                {
                    var track = tk.Key;
                    double offset = 0;
                    foreach (var item in tk.Value)
                    {
                        offset = this.CurrentTime + item.StartTime;
                        var rst = track.Children.Count(vItem => (vItem as VisualItemViewModel).StartTime <= offset && ((vItem as VisualItemViewModel).Duration + (vItem as VisualItemViewModel).StartTime) > offset);
                        if (rst > 0)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// True as soon as any selected source or effect item accepts the copied keyframes; false
        /// for an empty selection.
        /// </summary>
        internal bool CanKeyFramesPaste(VisualItemViewModel item, TrackOperateMode mode)
        {
            bool result = false;
            foreach (var tmpItem in SelectItems.ToList())
            {
                if (tmpItem is SourceItemViewModel)
                {
                    result = (tmpItem as SourceItemViewModel).CanPasteKeyFrames(_copyKeyframes);
                }
                else if (tmpItem is EffectItemViewModel)
                {
                    result = (tmpItem as EffectItemViewModel).CanPasteKeyFrames(_copyKeyframes);
                }

                if (result == true)
                {
                    return result;
                }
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

        /// <summary>
        /// ZoomBarValue 0 (Zoom 1) is the zoom-in limit and MinZoom the zoom-out limit; the
        /// commands step between them.
        /// </summary>
        public bool IsCanZoomIn
        {
            get
            {
                return ZoomBarValue < 0;
            }
        }

        public bool IsCanZoomOut
        {
            get
            {
                return ZoomBarValue > MinZoom;
            }
        }

        /// <summary>
        /// Trim needs a lone unlinked item, or exactly two items where the first has a linked
        /// partner.
        /// </summary>
        public bool IsTrimEnable
        {
            get
            {
                if (SelectItems.Count > 2 || SelectItems.Count < 1)
                {
                    return false;
                }

                var item = SelectItems[0];
                bool hasLinkedItem = false;
                var sourceItem = item as SourceItemViewModel;
                if (sourceItem != null && sourceItem.LinkedItem != null)
                {
                    hasLinkedItem = true;
                }

                if ((hasLinkedItem && SelectItems.Count == 2) || (!hasLinkedItem && SelectItems.Count == 1))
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
                return false;
            }

        }

        /// <summary>
        /// Computes a pixel aspect ratio as width:height. PAL frame sizes give 16:11 for 16:9 and
        /// 12:11 for 4:3, and NTSC sizes give 40:33 and 10:11. Other sizes return the display ratio
        /// times the frame height over the frame width: 1440x1080 at 16:9 gives 17280:12960, that
        /// is 4:3, and 1920x1080 gives 1:1.
        /// </summary>
        public static Size GetPixelAspectRatio(int sourceWidth, int sourceHeight, AspectRatio videoAspectRatio)
        {
            var result = new Size(1.0, 1.0);
            var item = new Size(sourceWidth, sourceHeight);
            var prop = videoAspectRatio;
            int par = 0;
            int pab = 0;
            if ((item.Width == 720 && item.Height == 576) ||
                (item.Width == 704 && item.Height == 576) ||
                (item.Width == 352 && item.Height == 288))
            {
                if (prop == AspectRatio._16_9)
                {
                    result.Width = 16;
                    result.Height = 11;
                }
                else if (prop == AspectRatio._4_3)
                {
                    result.Width = 12;
                    result.Height = 11;
                }

                return result;
            }
            if ((item.Width == 720 && item.Height == 480) ||
               (item.Width == 704 && item.Height == 480) ||
               (item.Width == 352 && item.Height == 240))
            {
                if (prop == AspectRatio._16_9)
                {
                    result.Width = 40;
                    result.Height = 33;
                }
                else if (prop == AspectRatio._4_3)
                {
                    result.Width = 10;
                    result.Height = 11;
                }
                return result;
            }

            // Source makes both products equal, giving 1:1; an AspectRatio not listed here leaves
            // both factors at 0, so the result is 0 by 0.
            if (prop == AspectRatio._16_9)
            {
                par = 16;
                pab = 9;
            }
            else if (prop == AspectRatio._9_16)
            {
                par = 9;
                pab = 16;
            }
            else if (prop == AspectRatio._4_3)
            {
                par = 4;
                pab = 3;
            }
            else if (prop == AspectRatio._2_21To1)
            {
                par = 221;
                pab = 100;
            }
            else if (prop == AspectRatio._2_1)
            {
                par = 2;
                pab = 1;
            }
            else if (prop == AspectRatio.Source)
            {
                par = (int)item.Width;
                pab = (int)item.Height;
            }
            result.Width = par * item.Height;
            result.Height = pab * item.Width;
            return result;
        }

        #region PublicProperty

        public long Duration
        {
            get { return _model.Duration; }
        }

        public long DurationWithInvisilbleItems
        {
            get { return _model.DurationWithInvisilbleItems; }
        }

        public TrackHeight TrackHeight { get; set; }

        /// <summary>
        /// Reads the current movie setting each time, so it reports the rate in force when the
        /// getter runs.
        /// </summary>
        public double FrameRate
        {
            get
            {
                return EditingViewSolution.Current.Setting.FrameRate.DoubleValue;
            }
        }

        public Double AspectRatioValue
        {
            get
            {
                return EditingViewSolution.Current.Setting.AspectRatio.DoubleValue;
            }
        }

        /// <summary>
        /// Width from 3840 pixels upwards counts as 4K.
        /// </summary>
        public Boolean Is4KResolution
        {
            get
            {
                return EditingViewSolution.Current.Setting.Resolution.Width >= 3840;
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

        /// <summary>
        /// Raises a notification only on a real change.
        /// </summary>
        public Boolean IsMagnetSelected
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
        /// Created on first use and kept for the instance's lifetime.
        /// </summary>
        public MagnetHelper MagnetHelper
        {
            get
            {
                if (_magnetHelper == null)
                    _magnetHelper = new MagnetHelper();
                return _magnetHelper;
            }
        }

        /// <summary>
        /// Reports Standard when the view is not loaded; the setter only raises a notification.
        /// </summary>
        public ToolButtonValue SelectedTool
        {
            get
            {
                if (_toolGroup != null)
                    return _toolGroup.SelectedTool;
                return ToolButtonValue.Standard;
            }
            set
            {
                OnPropertyChanged("SelectedTool");
            }
        }

        /// <summary>
        /// Keeps MarkIn below MarkOut: with MarkOut 100, a value of 120 is stored as 99. When
        /// MarkOut is 0 there is no limit. A real change marks the project modified, while the
        /// notification is raised on every set.
        /// </summary>
        public long MarkIn
        {
            get { return _model.MarkIn; }
            set
            {
                var startTime = value;
                if (startTime >= this.MarkOut - 1 && this.MarkOut > 0)
                {
                    startTime = this.MarkOut - 1;
                }

                if (_model.MarkIn != startTime)
                {
                    ProjectManager.Instance.IsProjectModified = true;
                    _model.MarkIn = startTime;
                }
                OnPropertyChanged("MarkIn");
            }
        }

        /// <summary>
        /// Keeps MarkOut above MarkIn: with MarkIn 50, a value of 40 is stored as 51, and 0 with
        /// MarkIn 0 becomes 1. A real change marks the project modified.
        /// </summary>
        public long MarkOut
        {
            get { return _model.MarkOut; }
            set
            {
                var endTime = value;
                if (endTime <= this.MarkIn + 1)
                {
                    endTime = this.MarkIn + 1;
                }

                if (_model.MarkOut != endTime)
                {
                    ProjectManager.Instance.IsProjectModified = true;
                    _model.MarkOut = endTime;
                }
                OnPropertyChanged("MarkOut");
            }
        }

        internal SelectedLayer CurrentSeletedLayer
        {
            get
            {
                if (!IsOneSelected)
                    return SelectedLayer.VisualItem;

                var item = SelectItems[0];
                if (item.IsGrouped)
                    return SelectedLayer.VisualItem;

                foreach (var VItem in SelectItems)
                {
                    if (VItem.IsSelectedContent)
                        return SelectedLayer.VisualItem;
                }

                return SelectedLayer.VisualItem;
            }
        }

        /// <summary>
        /// Offsets and actual size of the content scroll viewer, or Rect.Empty when the view is not
        /// loaded.
        /// </summary>
        public Rect TimelineViewOffset
        {
            get
            {
                if (this._timelineScrollViewer != null)
                {
                    return new Rect(this._timelineScrollViewer.HorizontalOffset, _timelineScrollViewer.VerticalOffset, _timelineScrollViewer.ActualWidth, _timelineScrollViewer.ActualHeight);
                }

                return Rect.Empty;
            }
        }

        /// <summary>
        /// Yields every item on every child track, hidden tracks included, with a video track's
        /// items followed by its audio track's items; unlike GetAllItems it does not filter by
        /// visibility.
        /// </summary>
        public IEnumerable<VisualItemViewModel> AllTrackItems
        {
            get
            {

                foreach (var track in Children)
                {
                    var videoTrackVM = track as VideoTrackViewModel;
                    if (videoTrackVM != null)
                    {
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

        public TrackingType TrackingType
        {
            get { return _trackingType; }
            set
            {
                _trackingType = value;
                OnPropertyChanged("TrackingType");
            }
        }

        public Boolean IsCutting
        {
            get { return _isCutting; }
            set
            {
                _isCutting = value;
                OnPropertyChanged("IsCutting");
            }
        }

        /// <summary>
        /// Pixel scale derived from ZoomBarValue as 2^value; OnCoerceZoom runs before each change
        /// and OnZoomChanged after it.
        /// </summary>
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        /// <summary>
        /// Stores the new zoom in the model and picks how to scroll: centred during InitZoomRatio,
        /// centred or anchored to viewTime while sliding depending on isKeepTimeCursorMiddle,
        /// centred when the cursor was visible, and otherwise anchored to the time that was at the
        /// viewport's middle.
        /// </summary>
        private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var vm = d as TimelineViewModel;
            if (vm != null)
            {
                vm.SyncZoomRatio();
                if (vm.TimelineEventHelper != null)
                {
                    if (vm.isInitZoom)
                    {
                        vm.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                    }
                    else if (vm.isSlidingZoom)
                    {
                        if (vm.isKeepTimeCursorMiddle)
                        {
                            vm.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                        }
                        else
                        {
                            vm.TimelineEventHelper.ScrollKeepView(vm.viewTime);
                        }
                    }
                    else if (vm.isTimeCursorVisible)
                    {
                        vm.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                    }
                    else
                    {
                        vm.TimelineEventHelper.ScrollKeepView(vm.viewTime);
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the new value is stored, so vm.Zoom is still the old zoom. It records the
        /// time at the viewport's middle and whether the cursor was visible, for OnZoomChanged to
        /// use; the value itself is returned unchanged.
        /// </summary>
        private static object OnCoerceZoom(DependencyObject d, object baseValue)
        {
            var vm = d as TimelineViewModel;
            if (vm != null)
            {
                vm.isTimeCursorVisible = false;
                if (vm._tlCtrl != null)
                {
                    ScrollViewer scrollViewer = vm._tlCtrl.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;

                    if (scrollViewer != null)
                    {
                        double startPos = TimeLineConstant.GetRoundUIWidthFromUIWidth(vm.Zoom, scrollViewer.HorizontalOffset + scrollViewer.ViewportWidth / 2);
                        vm.viewTime = TimeLineConstant.ConvertUIWidthToTime(vm.Zoom, startPos);
                        vm.isTimeCursorVisible = vm.DetectTimeCursorVisible();
                    }
                }
            }

            return baseValue;
        }

        /// <summary>
        /// The default 2^-15 stands until ZoomBarValue is first set, because a default value does
        /// not run the change callback.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(double),
                typeof(TimelineViewModel),
                new UIPropertyMetadata(1.0 / Math.Pow(2, 15),
                    new PropertyChangedCallback(OnZoomChanged),
                    new CoerceValueCallback(OnCoerceZoom)));

        public double ZoomBarValue
        {
            get { return (double)GetValue(ZoomBarValueProperty); }
            set { SetValue(ZoomBarValueProperty, value); }
        }

        /// <summary>
        /// The default -1 does not run OnZoomBarValueChanged, so Zoom stays at its own default
        /// until the bar is set.
        /// </summary>
        public static readonly DependencyProperty ZoomBarValueProperty =
            DependencyProperty.Register("ZoomBarValue", typeof(double),
                typeof(TimelineViewModel),
                new FrameworkPropertyMetadata(-1.0,
                    new PropertyChangedCallback(OnZoomBarValueChanged)));

        /// <summary>
        /// Derives Zoom from the exponent: 0 gives 1, -5 gives 1/32, -10 gives 1/1024.
        /// </summary>
        private static void OnZoomBarValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var vm = d as TimelineViewModel;
            if (vm != null)
            {
                vm.Zoom = Math.Pow(2, (double)e.NewValue);
            }
        }

        protected virtual void OnZoomBarValueChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        public double MinZoom
        {
            get { return (double)GetValue(MinZoomProperty); }
            set { SetValue(MinZoomProperty, value); }
        }

        public static readonly DependencyProperty MinZoomProperty =
            DependencyProperty.Register("MinZoom", typeof(double),
                typeof(TimelineViewModel),
                new FrameworkPropertyMetadata(-10.0,
                    new PropertyChangedCallback(OnMinZoomValueChanged)));

        /// <summary>
        /// Lifts ZoomBarValue up to a raised minimum: with the bar at -9 and a new MinZoom of -8,
        /// the bar becomes -8. A lowered minimum leaves it unchanged.
        /// </summary>
        private static void OnMinZoomValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var vm = d as TimelineViewModel;
            if (vm != null)
            {
                vm.ZoomBarValue = vm.ZoomBarValue < (double)e.NewValue ? (double)e.NewValue : vm.ZoomBarValue;
            }
        }

        public long CurrentTime
        {
            get { return (long)GetValue(CurrentTimeProperty); }
            internal set
            {
                SetValue(CurrentTimeProperty, value);
            }
        }

        /// <summary>
        /// The cursor value before the latest change, written by OnCurrentTimeChanged; -1 until the
        /// first change.
        /// </summary>
        internal long preCurrentTime = -1;
        public static readonly DependencyProperty CurrentTimeProperty =
            DependencyProperty.Register("CurrentTime", typeof(long),
                typeof(TimelineViewModel),
                new FrameworkPropertyMetadata((long)0, OnCurrentTimeChanged));

        /// <summary>
        /// Both fields are static, so every instance shares them; HandlePlaybackTimeChangedAction
        /// sets _playingSeek around playback-driven cursor moves.
        /// </summary>
        private static bool _playingSeek = false;
        private static PlaybackState _playbackState = PlaybackState.Stopped;
        /// <summary>
        /// Syncs the model's cursor, publishes PlayPositionChanged, then either publishes a
        /// time-show change from old to new time or, during a playback seek, only updates the
        /// preview selection, so playback is not told to seek to where it already is.
        /// </summary>
        private static void OnCurrentTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var vm = d as TimelineViewModel;
            if (vm != null)
            {
                vm.preCurrentTime = (long)e.OldValue;
                vm.SyncCurrentTime((long)e.NewValue);

                EditingSolution.GetEvent<TimelineActionEvent>().Publish(new TimelineActionEventArgs(TimelineAction.PlayPositionChanged, (long)e.NewValue));
                if (!_playingSeek)
                {
                    EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Publish(new MovieTimeShowChangedEventArgs((long)e.OldValue, (long)e.NewValue));
                }
                else
                {
                    EditingViewSolution.EditViewModel.PreviewViewModel.UpdatePreviewSelect((long)e.NewValue);
                }
            }
        }

        public double InsertOffset
        {
            get { return (double)GetValue(InsertOffsetProperty); }
            set { SetValue(InsertOffsetProperty, value); }
        }

        public static readonly DependencyProperty InsertOffsetProperty =
            DependencyProperty.Register("InsertOffset", typeof(double),
                typeof(TimelineViewModel),
                new FrameworkPropertyMetadata(0.0, OnInsertOffsetChanged));

        /// <summary>
        /// Converts the insertion line's UI offset to a time at the current zoom and publishes it
        /// as an item position; does nothing when the current movie is a Timeline with no duration.
        /// </summary>
        private static void OnInsertOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var model = EditingViewSolution.Current.Movie as Timeline;
            if (model != null && model.Duration <= 0)
                return;

            long sTime = TimeLineConstant.ConvertUIWidthToTime(((TimelineViewModel)d).Zoom, (double)e.NewValue);
            EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.Position, null, sTime, -1));
        }

        public bool IsInsertLineVisible
        {
            get { return (bool)GetValue(IsInsertLineVisibleProperty); }
            set { SetValue(IsInsertLineVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsInsertLineVisibleProperty =
            DependencyProperty.Register("IsInsertLineVisible", typeof(bool),
                typeof(TimelineViewModel),
                new FrameworkPropertyMetadata(false, OnIsInsertLineVisibleChanged));

        /// <summary>
        /// Needs TimelineEventHelper, which exists only while the view is loaded.
        /// </summary>
        private static void OnIsInsertLineVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimelineViewModel)d).TimelineEventHelper.SetInsertLineVisibility((bool)e.NewValue);
        }

        public bool IsLeftMarkerVisible
        {
            get { return (bool)GetValue(IsLeftMarkerVisibleProperty); }
            set { SetValue(IsLeftMarkerVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsLeftMarkerVisibleProperty =
            DependencyProperty.Register("IsLeftMarkerVisible", typeof(bool),
                typeof(TimelineViewModel),
                new UIPropertyMetadata(false));

        public double LeftMarkerPosition
        {
            get { return (double)GetValue(LeftMarkerPositionProperty); }
            set { SetValue(LeftMarkerPositionProperty, value); }
        }

        public static readonly DependencyProperty LeftMarkerPositionProperty =
            DependencyProperty.Register("LeftMarkerPosition", typeof(double),
                typeof(TimelineViewModel),
                new UIPropertyMetadata(0.0));

        public bool IsRollMarkerVisible
        {
            get { return (bool)GetValue(IsRollMarkerVisibleProperty); }
            set { SetValue(IsRollMarkerVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsRollMarkerVisibleProperty =
            DependencyProperty.Register("IsRollMarkerVisible", typeof(bool),
                typeof(TimelineViewModel),
                new UIPropertyMetadata(false));

        public double RollMarkerPosition
        {
            get { return (double)GetValue(RollMarkerPositionProperty); }
            set { SetValue(RollMarkerPositionProperty, value); }
        }

        public static readonly DependencyProperty RollMarkerPositionProperty =
            DependencyProperty.Register("RollMarkerPosition", typeof(double),
                typeof(TimelineViewModel),
                new UIPropertyMetadata(0.0));

        public bool IsRightMarkerVisible
        {
            get { return (bool)GetValue(IsRightMarkerVisibleProperty); }
            set { SetValue(IsRightMarkerVisibleProperty, value);}
        }

        public static readonly DependencyProperty IsRightMarkerVisibleProperty =
            DependencyProperty.Register("IsRightMarkerVisible", typeof(bool),
                typeof(TimelineViewModel),
                new UIPropertyMetadata(false));

        public double RightMarkerPosition
        {
            get { return (double)GetValue(RightMarkerPositionProperty); }
            set { SetValue(RightMarkerPositionProperty, value); }
        }

        public static readonly DependencyProperty RightMarkerPositionProperty =
            DependencyProperty.Register("RightMarkerPosition", typeof(double),
                typeof(TimelineViewModel),
                new UIPropertyMetadata(0.0));

        public bool ShowProgressiveBackgroundRenderingIndicator
        {
            get { return (bool)GetValue(ShowProgressiveBackgroundRenderingIndicatorProperty); }
            set 
            {
                SetValue(ShowProgressiveBackgroundRenderingIndicatorProperty, value); 
            }
        }

        public static readonly DependencyProperty ShowProgressiveBackgroundRenderingIndicatorProperty =
            DependencyProperty.Register("ShowProgressiveBackgroundRenderingIndicator", typeof(bool),
                typeof(TimelineViewModel),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Cursor time when the latest tracking run started; MotionTrackerChanged seeks back to it
        /// after TrackingAll runs.
        /// </summary>
        public long MotionTrackStartTime
        {
            get { return (long)GetValue(MotionTrackStartTimeProperty); }
            internal set
            {
                SetValue(MotionTrackStartTimeProperty, value);
            }
        }

        public static readonly DependencyProperty MotionTrackStartTimeProperty =
            DependencyProperty.Register("MotionTrackStartTime", typeof(long),
                typeof(TimelineViewModel),
                new FrameworkPropertyMetadata((long)0));

        public ObservableCollection<VisualItemViewModel> SelectItems
        {
            get
            {
                return _selectItems;
            }
        }

        public ObservableCollection<TrackViewModel> SelectTracks
        {
            get { return _selectTracks; }
        }

        /// <summary>
        /// True for one selected item, or when the first item's related items account for all the
        /// others: three selected items count when the first reports exactly two related ones.
        /// </summary>
        public bool IsOneSelected
        {
            get
            {
                if (SelectItems.Count <= 0)
                    return false;
                if (SelectItems.Count == 1)
                    return true;

                var relatedItems = SelectItems[0].GetRelatedItems();
                if (relatedItems == null || relatedItems.Count != SelectItems.Count - 1)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Raises a notification only on a real change.
        /// </summary>
        public bool EnableTrackingUI
        {
            get { return  _uiEnabled; }
            set
            {
                if (value != _uiEnabled)
                {
                     _uiEnabled = value;
                    OnPropertyChanged("EnableTrackingUI");
                }
            }
        }

        public TrackingMethod TrackingMethod
        {
            get { return _trackingMethod; }
            set
            {
                _trackingMethod = value;
                OnPropertyChanged("TrackingMethod");
            }
        }

        public ObservableCollection<TreeViewItemViewModel> AutoTrackChildren { get { return _autoTrackChildren; } }

        #endregion

        #region Selection

        /// <summary>
        /// Re-queries the clipboard commands, then marks each selected source item: IsClipEffect is
        /// true only for a multiple selection, and ZIndex is InfoLiftTime for a single selection
        /// and 0 otherwise.
        /// </summary>
        public void UpdateSelectionCommands()
        {
            TimelineCommands.CutItemsCommand.RaiseCanExecuteChanged();
            TimelineCommands.CopyItemsCommand.RaiseCanExecuteChanged();
            TimelineCommands.PasteItemsCommand.RaiseCanExecuteChanged();
            TimelineCommands.DeleteItemsCommand.RaiseCanExecuteChanged();

            bool isOneSelected = IsOneSelected;
            foreach (var item in SelectItems)
            {
                var sourceItem = item as SourceItemViewModel;
                if (sourceItem != null)
                {
                    sourceItem.IsClipEffect = !isOneSelected;
                    sourceItem.ZIndex = isOneSelected ? InfoLiftTime : 0;
                }
            }
        }

        /// <summary>
        /// Makes item the selection. A null item clears everything. When item is already the single
        /// selected content on a selected track, nothing changes. Otherwise track selection is
        /// cleared, selected items that are neither item's selection target nor related to it are
        /// unselected, and unless that target is locked its content is selected and its track
        /// flagged selected.
        /// </summary>
        public void SetSelector(VisualItemViewModel item)
        {
            if (item == null)
            {
                ClearAllSelectors();
                return;
            }

            if (IsOneSelected && item.IsSelected && item.IsSelectedContent && item.ParentTrack != null && item.ParentTrack.IsSelected)
                return;

            ClearTrackSelectors();
            var relatedItems = item.SelectItem.GetRelatedItems();
            foreach (var selectedItem in new List<VisualItemViewModel>(SelectItems))
            {
                if (item.SelectItem != selectedItem && (relatedItems == null || !relatedItems.Contains(selectedItem)))
                {
                    selectedItem.UnSetSelected();
                    if (selectedItem.ParentTrack != null && !selectedItem.ParentTrack.IsSelected)
                        selectedItem.ParentTrack.IsSelected = false;
                }
            }

            if (!item.SelectItem.IsLocked)
            {
                item.SelectItem.SetSelectedContent(item);
                if (item.ParentTrack != null && !item.ParentTrack.IsSelected)
                    item.ParentTrack.IsSelected = true;
            }
        }

        /// <summary>
        /// Replaces the selection with the given items plus their related items, skipping locked
        /// ones and duplicates. Items no longer wanted are unselected before the new ones are set,
        /// so the final set is exactly the gathered list.
        /// </summary>
        public void SetSelectors(IEnumerable<VisualItemViewModel> items)
        {
            if (items == null || items.Count() <= 0)
            {
                ClearAllSelectors();
                return;
            }

            var itemsToSelect = new List<VisualItemViewModel>();
            foreach (var item in items)
            {
                if (!itemsToSelect.Contains(item.SelectItem) && !item.SelectItem.IsLocked)
                    itemsToSelect.Add(item.SelectItem);

                var relatedItems = item.SelectItem.SelectItem.GetRelatedItems();
                if (relatedItems != null)
                {
                    foreach (var relatedItem in relatedItems)
                    {
                        if (!itemsToSelect.Contains(relatedItem.SelectItem) && !relatedItem.SelectItem.IsLocked)
                            itemsToSelect.Add(relatedItem.SelectItem);
                    }
                }
            }

            foreach (var selectedItem in new List<VisualItemViewModel>(SelectItems))
            {
                if (!itemsToSelect.Contains(selectedItem))
                    selectedItem.UnSetSelected();
            }

            foreach (var item in items)
            {
                if (!item.SelectItem.IsLocked)
                    item.SelectItem.SetSelectedContent(item);
            }
        }

        /// <summary>
        /// A sub-item, whose SelectItem is another object, cannot join a multiple selection and
        /// goes through SetSelector instead. For an ordinary item, every selected item is first
        /// made to select its own content, then the new item is added unless locked.
        /// </summary>
        public void AddSelector(VisualItemViewModel item)
        {
            if (item == null)
                return;

            if (item.SelectItem != item)
            {
                SetSelector(item);
                return;
            }

            foreach (var selectedItem in SelectItems)
            {
                if (!selectedItem.IsSelectedContent)
                    selectedItem.SetSelectedContent(selectedItem);
            }

            if (!item.SelectItem.IsLocked)
                item.SelectItem.SetSelectedContent(item);
        }

        public void AddSelectors(IEnumerable<VisualItemViewModel> items)
        {
            foreach (var item in items)
            {
                AddSelector(item);
            }
        }

        /// <summary>
        /// Unselects the item's selection target, so removing a sub-item unselects its owner.
        /// </summary>
        public void RemoveSelector(VisualItemViewModel item)
        {
            if (item == null)
                return;

            item.SelectItem.UnSetSelected();
        }

        /// <summary>
        /// Clears the track selection every time, then unselects items from a copy of SelectItems,
        /// since unselecting can change the collection being read.
        /// </summary>
        public void ClearAllSelectors()
        {
            ClearTrackSelectors();
            if (SelectItems.Count <= 0)
                return;

            foreach (var selectedItem in new List<VisualItemViewModel>(SelectItems))
            {
                selectedItem.UnSetSelected();
            }
            SelectItems.Clear();
        }

        /// <summary>
        /// Resets the flag on every child track before emptying SelectTracks.
        /// </summary>
        public void ClearTrackSelectors()
        {
            foreach (TrackViewModel track in Children)
            {
                track.IsSelected = false;
            }
            SelectTracks.Clear();
        }

        /// <summary>
        /// Selects each unselected, unlocked item on the visible tracks without clearing what is
        /// already selected.
        /// </summary>
        public void SelectAllItems()
        {
            var items = GetAllItems();
            if (items != null && items.Count > 0)
            {
                foreach (var item in items)
                {
                    if (!item.SelectItem.IsSelected && !item.SelectItem.IsLocked)
                        item.SelectItem.SetSelectedContent(item.SelectItem);
                }
            }
        }

        #endregion

        public bool IsMotionTracking()
        {
            return EditingViewSolution.EditViewModel.IsTracking;
        }

        /// <summary>
        /// Brings the bar into line with the model's stored ratio when it lies in (0, 1]; a
        /// difference below 0.000001 is ignored, so no zoom callbacks fire for rounding noise.
        /// </summary>
        public void UpdateZoomBarValue()
        {
            if (_model.ZoomRatio > 0 && _model.ZoomRatio <= 1)
            {
                double zoomBarValue = Math.Log(_model.ZoomRatio, 2);
                if (!(Math.Abs(ZoomBarValue - zoomBarValue) < 0.000001))
                {
                    ZoomBarValue = zoomBarValue;
                }
            }
        }

        /// <summary>
        /// Hands the check to the application dispatcher so any dialog runs on the UI thread,
        /// whichever thread raised FileChanged.
        /// </summary>
        private void OnMediaFileChanged(object sender, FileChangedEventArgs e)
        {
            Application.Current.Dispatcher.TryInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                HandleMediaFileChanged();
            }));
        }

        /// <summary>
        /// Returns true when the tracker's video still exists. Otherwise the user is asked for the
        /// new location; on success the watcher moves from the old path to the new one, the project
        /// and tracker options take the new path and the model is updated. Cancelling returns false
        /// and changes nothing.
        /// </summary>
        public bool HandleMediaFileChanged()
        {
            string videoPath = EditingSolution.TrackerOption.video.path;
            if (File.Exists(videoPath))
                return true;

            BrowseDialog dialog = new BrowseDialog(videoPath);
            if (dialog.ShowDialog() == true)
            {
                FileWatcher.Instance.UnRegister(videoPath);
                ProjectManager.Instance.CurVideoName = dialog.NewVideoPath;
                EditingSolution.TrackerOption.video.path = dialog.NewVideoPath;
                FileWatcher.Instance.Register(dialog.NewVideoPath);
                _model.NeeUpdateVideoPath(EditingSolution.TrackerOption.video.path);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Centres the menu under the button: an 80-wide button and a 120-wide menu give an offset
        /// of -20.
        /// </summary>
        private void FixedAreaContextMenu_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _fixedAreaButton.ContextMenu.HorizontalOffset = (_fixedAreaButton.ActualWidth - _fixedAreaButton.ContextMenu.ActualWidth) / 2;
        }

        #region IMagneticObject

        /// <summary>
        /// Snap targets are the timeline start and the cursor, plus both marks when the workspace
        /// is enabled.
        /// </summary>
        public List<long> GetMagnetPosList()
        {
            var positions = new List<long>() { 0, CurrentTime };
            if (IsWorkSpaceEnabled)
            {
                positions.Add(MarkIn);
                positions.Add(MarkOut);
            }
            return positions;
        }

        /// <summary>
        /// Shows an arrow adorner above each snap target that equals the snapped position, so a
        /// cursor at 0 shows both the start and cursor arrows; -1 means no snap and shows nothing.
        /// </summary>
        public void ShowMagnetIndicator(long magnetedPos, TimelineMagnetAction action)
        {
            if (magnetedPos == -1)
                return;

            if (_tlCtrl == null)
                return;

            FrameworkElement container = _tlCtrl.FindChildByName("TimeBarContentContainer");
            if (container == null)
                return;

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(container);
            if (layer == null)
                return;

            double position = TimeLineConstant.ConvertTimeToUIWidth(Zoom, magnetedPos);
            if (magnetedPos == 0)
            {
                ReplaceMagnetAdorner(layer, ref timelineStartAdorner, container, position);
            }
            if (magnetedPos == CurrentTime)
            {
                ReplaceMagnetAdorner(layer, ref timeCursorAdorner, container, position);
            }
            if (IsWorkSpaceEnabled)
            {
                if (MarkIn == magnetedPos)
                {
                    ReplaceMagnetAdorner(layer, ref markInAdorner, container, position);
                }
                if (MarkOut == magnetedPos)
                {
                    ReplaceMagnetAdorner(layer, ref markOutAdorner, container, position);
                }
            }
        }

        /// <summary>
        /// Removes all four arrows; each RemoveMagnetAdorner call is a no-op when its adorner is
        /// absent.
        /// </summary>
        public void HideMagnetIndicator(TimelineMagnetAction action)
        {
            if (_tlCtrl == null)
                return;

            FrameworkElement container = _tlCtrl.FindChildByName("TimeBarContentContainer");
            if (container == null)
                return;

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(container);
            if (layer == null)
                return;

            RemoveMagnetAdorner(layer, ref timelineStartAdorner);
            RemoveMagnetAdorner(layer, ref timeCursorAdorner);
            RemoveMagnetAdorner(layer, ref markInAdorner);
            RemoveMagnetAdorner(layer, ref markOutAdorner);
        }

        /// <summary>
        /// Removes any previous arrow for this target before adding a new one, so each target holds
        /// at most one adorner.
        /// </summary>
        private void ReplaceMagnetAdorner(AdornerLayer layer, ref Adorner adorner, FrameworkElement container, double position)
        {
            RemoveMagnetAdorner(layer, ref adorner);
            adorner = new MagnetUpArrowAdorner(container, position, 30);
            layer.Add(adorner);
            IsShowMagnetIndicator = true;
        }

        private static void RemoveMagnetAdorner(AdornerLayer layer, ref Adorner adorner)
        {
            if (adorner != null)
            {
                layer.Remove(adorner);
                adorner = null;
            }
        }

        public bool IsShowMagnetIndicator { get; set; }

        #endregion

        #region PRIVATE FIELD
        /// <summary>
        /// Narration insert position set by AddNarrationItem; -1 until a recording is added.
        /// </summary>
        private long _timelinePosBeforeAudioRecording = -1;
        private TrackHeight _height = TrackHeight.Small;
        private FrameworkElement _tlCtrl = null;
        private Boolean _ignoreCursorNotify = false;
        private ScrollViewer _timelineScrollViewer = null;
        private Boolean _isMagnetSelected = true;
        private bool _isSpeedChanging = false;
        private long _speedChangingPosition = 0;
        /// <summary>
        /// Time at the viewport's middle, recorded in OnCoerceZoom so OnZoomChanged can keep it in
        /// view.
        /// </summary>
        private long viewTime;
        private bool isInitZoom;
        private bool isTimeCursorVisible;
        internal bool isSlidingZoom; //Judge if changing zoom by sliding.
        internal bool isKeepTimeCursorMiddle;//refresh view while zooming: keep time cursor middle or not

        private ObservableCollection<VisualItemViewModel> _selectItems;
        private ObservableCollection<TrackViewModel> _selectTracks;
        private Dictionary<TrackViewModel, List<VisualItem>> _copyItems;
        private IDictionary<EffectItem, IList<KeyFrame>> _copyKeyframes;
        private CopyFormat _copyFormat;
        private long _leftCopyTime;
        private Boolean _isLoaded = false;
        /// <summary>
        /// ZIndex given to the selected source item when a single item is selected.
        /// </summary>
        private const Int32 InfoLiftTime = 10;
        private MagnetHelper _magnetHelper;
        private ToolGroupBox _toolGroup = null;
        private Adorner timelineStartAdorner = null;
        private Adorner timeCursorAdorner = null;
        private Adorner markInAdorner = null;
        private Adorner markOutAdorner = null;
        private Button _fixedAreaButton = null;
        private TrackingType _trackingType;
        private TrackingMethod _trackingMethod;
        private TimelineEventHelper _tlEventHelper = null;
        internal TimeBarEventHelper _tbHelper = null;
        private bool _isCutting = false;
        private bool _uiEnabled = true;
        private readonly ObservableCollection<TreeViewItemViewModel> _autoTrackChildren = new ObservableCollection<TreeViewItemViewModel>();
        private TrackOperateMode _pasteMode = TrackOperateMode.Overlay;

        internal int AddingAsynItemCount = 0;
        #endregion

        /// <summary>
        /// Adds a new effect track in one undo unit, only in manual track mode. Segment tracking
        /// then hides all segment effects and resets the tracker; other methods put the new track's
        /// default area and shape into the preview.
        /// </summary>
        private void AddEffectTrack(Object param)
        {
            if (EditingViewSolution.EditViewModel.TrackerViewModel.TrackMode == TrackMode.Manual)
            {
                UndoHistory.Start("Add effect track", EditingViewSolution.OnTimelineChanged);
                ClearAllSelectors();
                _model.AddNewEffectTrack(true);
                UpdateRemoveTrackCommandStatus();
                UndoHistory.Commit();

                if (_trackingMethod == TrackingMethod.SegmentTracking)
                {
                    _model.HideAllSegmentEffects();
                    EditingViewSolution.EditViewModel.TrackerViewModel.Reset();
                }
                else
                {
                    EditingViewSolution.PreivewView.SetTrackArea(_model.SelectEffectTrack.DefaultRect);
                    EditingViewSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = (TrackerShape)_model.SelectEffectTrack.DefaultShape;
                }
            }
        }

        #region ITimelineView Interface
        /// <summary>
        /// Each read wraps this instance in a new adapter; the adapters hold no state of their own.
        /// </summary>
        ISelected IMovieView.Selected
        {
            get { return new SelectedImpl(this); }
        }

        ITimeShow IMovieView.TimeShow
        {
            get { return new TimeShowImpl(this); }
        }

        /// <summary>
        /// Exposes the selection as movie items through ISelected.
        /// </summary>
        class SelectedImpl : ISelected
        {
            TimelineViewModel @this;
            public SelectedImpl(TimelineViewModel timelineVM)
            {
                @this = timelineVM;
            }
            public List<IMovieItem> SelectedItems
            {
                get
                {
                    var result = new List<IMovieItem>();
                    foreach (var selecteditem in @this.SelectItems)
                    {
                        result.Add(selecteditem.DataModel);
                    }

                    return result;
                }
            }

            /// <summary>
            /// Selected items whose span includes the cursor, both ends included: an item at 100
            /// with duration 50 counts for cursor times 100 through 150.
            /// </summary>
            public List<IMovieItem> SelectedItemsUnderCurrentTime
            {
                get
                {
                    var result = new List<IMovieItem>();
                    foreach (var item in @this.SelectItems)
                    {
                        // Compares the cursor with the item's end time, StartTime + Duration.
                        if (item.StartTime <= @this.CurrentTime && item.StartTime + item.Duration >= @this.CurrentTime)
                        {
                            result.Add(item.DataModel);
                        }
                    }

                    return result;
                }
            }

            /// <summary>
            /// Returns the one selected item, or, for exactly two, the video or image item whose
            /// linked item is the selected audio item; otherwise null.
            /// </summary>
            public IMovieItem OnlySelectedItem
            {
                get
                {
                    var selectitems = @this.SelectItems;
                    if (selectitems.Count == 1)
                    {
                        return selectitems[0].DataModel;
                    }
                    else if (selectitems.Count == 2)
                    {
                        VideoItem videoItem = null;
                        AudioItem audioItem = null;
                        ImageItem imageItem = null;
                        foreach (VisualItemViewModel item in selectitems)
                        {
                            if (videoItem == null)
                            {
                                videoItem = item.DataModel as VideoItem;
                            }
                            if (audioItem == null)
                            {
                                audioItem = item.DataModel as AudioItem;
                            }
                            if (imageItem == null)
                            {
                                imageItem = item.DataModel as ImageItem;
                            }
                        }

                        if (audioItem != null)
                        {
                            if (videoItem != null && videoItem.LinkedItem == audioItem)
                            {
                                return videoItem;
                            }
                            if (imageItem != null && imageItem.LinkedItem == audioItem)
                            {
                                return imageItem;
                            }
                        }
                    }
                    return null;
                }
                // Setting the already-selected item does nothing. Otherwise the whole selection is
                // cleared, and a non-null value marks its GetVirtualItem target, when that is a
                // VisualItem, as selected.
                set
                {
                    var selectedItem = OnlySelectedItem;
                    if (selectedItem != null)
                    {
                        if (value == selectedItem)
                            return;
                    }

                    @this.ClearAllSelectors();
                    if (value != null)
                    {
                        var target = value.GetVirtualItem as VisualItem;
                        if (target != null)
                            target.IsSelected = true;
                    }
                }
            }
        }
        /// <summary>
        /// Exposes the cursor time and the items under it through ITimeShow.
        /// </summary>
        class TimeShowImpl : ITimeShow
        {
            TimelineViewModel @this;
            public TimeShowImpl(TimelineViewModel timelineVM)
            {
                @this = timelineVM;
            }

            public long CurrentTime
            {
                get
                {
                    return @this.CurrentTime;
                }
            }

            /// <summary>
            /// Items on visible tracks whose span includes the cursor, both ends included, as in
            /// SelectedItemsUnderCurrentTime.
            /// </summary>
            public List<IMovieItem> ItemsUnderCurrentTime
            {
                get
                {
                    var result = new List<IMovieItem>();
                    var items = @this.GetAllItems();
                    foreach (var item in items)
                    {
                        // Compares the cursor with the item's end time, StartTime + Duration.
                        if (this.CurrentTime >= item.StartTime && this.CurrentTime <= item.StartTime + item.Duration)
                        {
                            result.Add(item.DataModel);
                        }
                    }

                    return result;
                }
            }
        }
        #endregion
    }
}
