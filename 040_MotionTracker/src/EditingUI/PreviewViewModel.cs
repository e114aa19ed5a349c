/*
 * Runs the preview pane of the tracking editor: it owns a player (_model), turns the player's
 * events into position, selection and overlay updates, and exposes playback commands and tracking
 * operations to the UI. Solution-wide events arrive through handlers that mostly return early
 * unless the solution's current tracking method equals the one given to the constructor, so only
 * the matching instance reacts. An import runs a background media-info worker, then either
 * publishes FileImportedEvent or closes the open player, whose Closed event publishes it.
 * EngineTimelineInitialized then creates and binds the player. Rectangle tracking keeps a
 * normalized track area in step with the crop overlay (CropSettings); the Segement method keeps
 * area-action tags and an object mask instead. Flags such as _isPreviewSeek, _isClosingPlayer and
 * _forceReloadTimeline coordinate these paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MFEditing;
using MotionTracker.Converters;
using MotionTracker.Controls;
using MotionTracker.EditingView;
using MotionTracker.Helper;
using MotionTracker.MTResources;
using SelleVan.AssetsManager;
using SelleVan.AssetsManager.Frame;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Editing.Interface;
using SelleVan.Movie.Interface;
using SelleVan.MovieOption;
using SelleVan.MovieOption.Interface;
using SelleVan.Preview.Interface;
using SelleVan.Utilities.UndoRedo;

namespace MotionTracker.EditingUI
{
    public class PreviewViewModel : TreeViewItemViewModel, IPlaybackController, IPreviewView, IVosTrackerEvent
    {
        #region PasteEffectOption

        /// <summary>
        /// Chooses how a pasted, cloned or newly created effect is placed. PasteEffect acts on
        /// Custmize and ShortcutPaste and leaves other options with zero translation.
        /// ClonePreviewEffectItem acts on KeepLastPosition, KeepInCenter and CenterInTrackBox, and
        /// treats any other option as an offset from the source item. CreateNewClipArtItem acts on
        /// DropPlace and KeepInCenter.
        /// </summary>
        public enum PasteEffectOption
        {
            KeepInCenter,
            KeepLastPosition,
            CenterInTrackBox,
            Custmize, // For On-Editing Item's Copy & Paste
            DropPlace,
            ShortcutPaste
        }

        #endregion
        
        #region Fields

        /// <summary>
        /// Volume saved by SaveVolume and put back by RestoreVolume. Shuttle sets the player volume
        /// to 0, so this is the value to return to after a shuttle.
        /// </summary>
        private double _oldVolume = 1.0;
        /// <summary>
        /// Bound to the seek slider. It starts false, the TotalDuration setter makes it true once
        /// the duration is positive, and Enable sets it directly.
        /// </summary>
        public static readonly DependencyProperty IsSeekSliderEnableProperty =
            DependencyProperty.Register("IsSeekSliderEnable", typeof(bool), typeof(PreviewViewModel),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Reflects the HWA setting shown in the UI. It starts true, and EnableHWA writes it
        /// together with the player's own setting. The change callback does no work, so setting the
        /// property alone does not reach the player.
        /// </summary>
        public static readonly DependencyProperty IsEnableHWAProperty =
            DependencyProperty.Register("IsEnableHWA", typeof(bool), typeof(PreviewViewModel),
                                        new UIPropertyMetadata(true, OnIsEnableHWAChanged));

        /// <summary>
        /// When this is false, GetEnableHWA reports -1 whatever IsEnableHWA holds.
        /// </summary>
        public static readonly DependencyProperty IsSupportHWAProperty =
            DependencyProperty.Register("IsSupportHWA", typeof(bool), typeof(PreviewViewModel),
                                        new UIPropertyMetadata(true));

        public static readonly DependencyProperty TrackModeProperty =
            DependencyProperty.Register("TrackMode", typeof(TrackMode), typeof(PreviewViewModel),
                                        new UIPropertyMetadata(TrackMode.Auto));

        /// <summary>
        /// The registered default of 5 is replaced by the configured value at the end of the
        /// constructor.
        /// </summary>
        public static readonly DependencyProperty MinFaceTrackingBoxProperty =
            DependencyProperty.Register("MinFaceTrackingBox", typeof(int), typeof(PreviewViewModel),
                                        new FrameworkPropertyMetadata(5));

        /// <summary>
        /// Set from a tracker seek in UpdateTrackArea, UpdateCurrentPosition and
        /// UpdatePreviewItems. It is true only when exactly one effect track is selected and a
        /// tracked rectangle exists at the position sought.
        /// </summary>
        public static readonly DependencyProperty HasTrackeObjectAtCurrentTimeProperty =
            DependencyProperty.Register("HasTrackeObjectAtCurrentTime", typeof(bool), typeof(PreviewViewModel),
                                        new UIPropertyMetadata(false));

        /// <summary>
        /// The player. It is created in the constructor and recreated by Onloaded or
        /// EngineTimelineInitialized if it has been dropped. It is set to null by Dispose and by
        /// the deferred release in OnUnloaded. Many calls cast it to MFPlayer or IBackgroundRender.
        /// </summary>
        private IPlaybackControl _model;
        /// <summary>
        /// Written through the PlaybackState setter, mainly from the player's StateChanged event,
        /// and reset to Stopped when a file is cleared or an import completes. Play, Pause and
        /// Flush compare against it.
        /// </summary>
        private PlaybackState _playbackState;

        /// <summary>
        /// Backs SelectablePreviewItems; IsSelectMenuEnabled reports whether it holds any items.
        /// </summary>
        private ObservableCollection<ItemPreviewViewModel>
            _selectablePreviewItems = new ObservableCollection<ItemPreviewViewModel>();
        private bool _trackerVisible = true;
        private bool _modifyArea = true;

        
        private EditPreview _editPreview;
        /// <summary>
        /// Read only when the player reports MediaOpened on a system whose major OS version is
        /// below 6. There it triggers one deferred Play and is then cleared.
        /// </summary>
        private bool _isPrevPlaying;
        /// <summary>
        /// True while an item is being dragged or the selected effect is changing. During that
        /// time, TimeChanged events do not move the play position and Flush skips its refresh.
        /// ItemPositionChanged, ItemTrimmed, FileCleared and OnUnloaded set it back to false.
        /// </summary>
        private bool _isPreviewSeek;
        /// <summary>
        /// Set after an item move or trim. While it is set, TimeChanged ignores frames until the
        /// player reports the timeline's CurrentTime, so stale frames decoded before the edit do
        /// not move the cursor.
        /// </summary>
        private bool _isCuttingEnding;
        /// <summary>
        /// Last frame the preview was positioned on. The player is re-seeked here after MediaOpened
        /// and DurationChanged, and track-area edits and effect checks read it. Unlike
        /// CurrentPlayPosition, it raises no notification.
        /// </summary>
        private long _currentSeekPosition;
        private long _currentPlayPosition;
        private long _totalDuration;
        /// <summary>
        /// Sentinel of -1. Passed as a position, it means "use the current play position"; in Seek
        /// and _vosObjectFrameIndex it means "no frame".
        /// </summary>
        private const long InvalidFrameIndex = -1;
        /// <summary>
        /// Set when the player reports an invalid subtype, and cleared by OpenTimeline. Play,
        /// Pause, Stop, Seek, Shuttle and Flush check it first and reopen the timeline, so the
        /// reload happens on the next interaction instead of inside the error handler.
        /// </summary>
        private bool _forceReloadTimeline;
        /// <summary>
        /// Set by a non-Segement tracking Seek, so that the player's next StartTracking event shows
        /// the tracking area and animates the selected track. That handler then clears it.
        /// </summary>
        private bool _startTracking;
        private bool _isSpeedChanging;
        private WarningDialog _warningDlg = null;
        
       
        private PreviewEventHelper _eventHelper;
        private ObservableCollection<ItemPreviewViewModel> _previewItems;
        public FrameworkElement _playbackPanel;

        private bool _trackerShapeCircle = false;
        
        
        /// <summary>
        /// Option file path produced by the media-info worker. An empty value after the worker
        /// finishes means the import failed, and _curErrorCode holds the reason.
        /// </summary>
        private string _curMTOptionPath = "";
        /// <summary>
        /// False from the moment ImportFile accepts a file until the import completes or fails.
        /// While false, ImportFile refuses new files and CanEditVOSObject refuses edits.
        /// </summary>
        private bool _importFinished = true;
        
        /// <summary>
        /// Screen DPI divided by 96, measured in the constructor. Screen-pixel mouse offsets are
        /// divided by these values to get device-independent units.
        /// </summary>
        private double _dpiX = 1.0;
        private double _dpiY = 1.0;
        /// <summary>
        /// _isPlayerInited means the player has a timeline, and _isPlayerBinded means it has also
        /// been moved onto the panel's SamplePlayer. Binding needs both a timeline and a loaded
        /// panel, so EngineTimelineInitialized and Onloaded each bind whichever comes second.
        /// </summary>
        private bool _isPlayerBinded = false;
        private bool _isPlayerInited = false;
        /// <summary>
        /// Clipboard for effect copy and paste. copyAttributes fills it and pasteAttributes applies
        /// it to a new item.
        /// </summary>
        public EffectAttributes CopyEffectItem = new EffectAttributes();
        private bool _previewProcess = false;
        /// <summary>
        /// Created on the first manual-mode tracking Seek, with a 5 ms interval. Each tick polls
        /// the tracker for the current rectangle, and the tick handler stops the timer once
        /// tracking has ended.
        /// </summary>
        private DispatcherTimer timeTrackingROITimer = null;
        private IDragDropHandler _dropZoneDragDropHandler;
        /// <summary>
        /// Set by ClosePlayer until the player's Closed event has been handled. While it is set,
        /// Seek and UpdateCurrentTimeline do nothing and Error events are dropped. A Stopped state
        /// change shuts the player down and releases the engine timeline.
        /// </summary>
        private bool _isClosingPlayer = false;
        /// <summary>
        /// Created on demand by ImportFile. The completion handler unhooks it and drops it, so each
        /// import gets a fresh worker.
        /// </summary>
        private BackgroundWorker _getMediaInfoWorker;

        /// <summary>
        /// The initial value is replaced by the constructor argument. This value is what each event
        /// handler compares against the solution-wide tracking method.
        /// </summary>
        private TrackingMethod _trackingMethod = EditingSolution.TrackingMethod;

        /// <summary>
        /// Error from the last media-info run or decoder failure. It is shown in the codec warning,
        /// and it decides the HWA setting used when the player is rebuilt after a decoding-mode
        /// change.
        /// </summary>
        private MFEditingErrorCode _curErrorCode = MFEditingErrorCode.Ok;
        private bool _hasUnsupportedAudio = false;
        
        /// <summary>
        /// _isChangeDecodingMode asks the next Closed event to rebuild the player with a different
        /// HWA setting. _hasChangedDecodingMode limits this to one fallback per file and keeps the
        /// HWA button disabled. DoDecodeCheck resets both.
        /// </summary>
        private bool _isChangeDecodingMode = false;
        private bool _hasChangedDecodingMode = false;

        /// <summary>
        /// Set when an import completes before CategoryManager is initialized.
        /// LibraryLoadedFinished then publishes the deferred FileImportedEvent.
        /// </summary>
        private bool _delayLoadFile = false;
        private NEEPro.TLRect _trackedRect;

        /// <summary>
        /// True only inside FileCleared, so that UpdateTrackerShape does not refresh a player that
        /// is being torn down.
        /// </summary>
        private bool _isClearing;
        private TrackAreaAction _trackAreaAction = TrackAreaAction.AddArea;
        
        /// <summary>
        /// Lazily created by the CropSettings getter. Many methods read the field directly and rely
        /// on that getter or ResetOverlay having run first.
        /// </summary>
        protected VideoCropVM _cropSettings;
        /// <summary>
        /// Modal progress dialog. It is non-null while open, and CloseProgressDialog nulls it so
        /// that ShowProgressDialog can open a new one.
        /// </summary>
        private ProgressDlg _progressDialog;

        private bool _isModifyed = false;
        /// <summary>
        /// Set by Segement edits so that the next StartTracking event refreshes the object mask.
        /// </summary>
        private bool _isChangeVOSObject = false;
        private bool _isTracking = false;
        /// <summary>
        /// Frame whose mask was last shown by UpdateVOSObject; FileCleared resets it to
        /// InvalidFrameIndex.
        /// </summary>
        private long _vosObjectFrameIndex = InvalidFrameIndex;
        /// <summary>
        /// Guards ShowOutofCacheMessage so repeated out-of-cache errors do not stack several modal
        /// dialogs.
        /// </summary>
        private bool _isShowingCacheError = false;
        /// <summary>
        /// Bound flags for the medium and low VOS play resolutions. VosReady sets them from the
        /// source size.
        /// </summary>
        private bool _canToMedium = true;
        private bool _canToLow = true;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the player, measures the DPI scale, subscribes to solution events and copies the
        /// face-tracking minimum from configuration. The player is created here but has no timeline
        /// until EngineTimelineInitialized.
        /// </summary>
        public PreviewViewModel(TrackingMethod trackingMethod)
            : base(null)
        {            
            _trackingMethod = trackingMethod;

            // Create the model
            _model = new MFPlayer();
            _isPrevPlaying = false;
            _currentPlayPosition = 0;
            _totalDuration = 0;

            try
            {
                // A GDI Graphics for the null window handle reports the desktop DPI; the using
                // block releases it right after reading.
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    _dpiX = g.DpiX;
                    _dpiY = g.DpiY;
                }

                // Converts DPI to a scale factor: 144 DPI gives 144 / 96 = 1.5, and the standard
                // 96 DPI gives 1.0.
                _dpiX = _dpiX/96;
                _dpiY = _dpiY/96;
            }
            catch (Exception ex)
            {
            }

            // Assigned before any event can fire, because event handlers and the XAML binding read
            // PreviewItems.
            _previewItems = new ObservableCollection<ItemPreviewViewModel>();
            SelectedItem = null;

            // Every subscription routes to a handler that filters on the tracking method, so the
            // instances created for each method share the same event stream.
            EditingSolution.GetEvent<EditingSwitchViewModeEvent>().Subscribe(HandleSwitchViewModeEvent);
            EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Subscribe(HandleMovieTimeShowChangedEvent);
            EditingSolution.GetEvent<EditingLoadedEvent>().Subscribe(HandleEditingLoadEvent);
            EditingSolution.GetEvent<ItemActionEvent>().Subscribe(HandleItemActionEvent);
            EditingSolution.GetEvent<ItemAddedEvent>().Subscribe(HanldeItemAddedEvent);
            EditingSolution.GetEvent<MovieSelectedChangedEvent>().Subscribe(HandleMovieSelectedChangedEvent);
            EditingSolution.GetEvent<MovieOptionChangedEvent>().Subscribe(HandleMovieOptionChanged);
            EditingSolution.GetEvent<EngineTimeInitializedEvent>().Subscribe(EngineTimelineInitialized);
            EditingSolution.GetEvent<FileClearedEvent>().Subscribe(FileCleared);
            EditingSolution.GetEvent<LibraryLoadedEvent>().Subscribe(LibraryLoadedFinished);
            EditingSolution.GetEvent<VosReadyEvent>().Subscribe(VosReady);
            DropZoneDragDrop = new DropZoneDragDrop();

            // AreaActions exists only for the Segement method and stays null otherwise.
            // ClearAreaActionItems and UpdateAreaActionItems return before touching it for any
            // other method.
            if (_trackingMethod == TrackingMethod.Segement)
            {
                AreaActions = new ObservableCollection<AreaActionViewModel>();
            }

            MinFaceTrackingBox = EditingSolution.Configuration.Editing.MinFaceTrackingBox;
        }

        /// <summary>
        /// Runs when the engine timeline is ready. It refreshes format bindings, initializes the
        /// player with the timeline and video path, binds it to the panel if the panel is already
        /// loaded, and resets the crop overlay to the timeline size. It returns early when no live
        /// engine timeline exists or when this instance's tracking method is not the active one.
        /// </summary>
        private void EngineTimelineInitialized(EngineTimeInitializedEventArgs args)
        {
            if (CurrentTimeline?.EngineTimeline == null || CurrentTimeline.EngineTimeline.IsDisposed)
            {
                return;
            }

            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            // A new timeline starts at frame 0, so MediaOpened and DurationChanged re-seek there
            // rather than to a frame of the previous file.
            _currentSeekPosition = 0;

            EditingViewSolution.EditViewModel.TrackerViewModel.IsIdle = true;
            OnPropertyChanged("RatioValue");
            OnPropertyChanged("VideoWidth");
            OnPropertyChanged("VideoHeight");
            OnPropertyChanged("FrameRate");

            ProjectManager.Instance.CurVideoName = EditingSolution.TrackerOption.video.path;

            // An unnamed project is marked modified so the user is asked to save the newly
            // imported video.
            if (string.IsNullOrEmpty(ProjectManager.Instance.CurProjectName))
            {
                ProjectManager.Instance.IsProjectModified = true;
            }

            if (_model == null)
            {
                _model = new MFPlayer();
            }

            // Without an engine-side timeline the player cannot be initialized, so the overlay
            // reset below is skipped as well.
            var timeline = CurrentTimeline.EngineTimeline.Timeline;
            if (timeline == null)
            {
                return;
            }

            (_model as MFPlayer).Initialize(timeline, EditingSolution.TrackerOption.video.path, _trackingMethod);
            _isPlayerInited = true;

            // If the panel has not loaded yet, Onloaded binds the player later, because
            // _isPlayerInited is now true and _isPlayerBinded is still false.
            if (_playbackPanel != null)
            {
                _isPlayerBinded = true;
                (_model as MFPlayer).MoveTo((_playbackPanel as PlaybackPanel).SamplePlayer);
                // Each newly bound player starts with HWA on and the one-time decoding fallback
                // re-armed.
                DoDecodeCheck();

                // A named project is an opened project rather than a fresh import, so its media
                // info is requested from the engine timeline.
                if (!string.IsNullOrEmpty(ProjectManager.Instance.CurProjectName))
                {
                    CurrentTimeline.EngineTimeline.GetMediaInfo();
                }

                // The player mode follows the timeline's step: Segement while objects are being
                // segmented, Effects afterwards.
                SetVOSPlayerMode(CurrentTimeline.TrackStep == TrackStep.Segement ? PlayerMode.Segement : PlayerMode.Effects);
            }

            // The crop source resolution is set to the tracker's timeline size before
            // ResetOverlay, because ResetOverlay scales its default box by this resolution.
            CropSettings.SourceResolution
                = new Resolution((int) EditingSolution.TrackerOption.timeline.width,
                                 (int) EditingSolution.TrackerOption.timeline.height);            
            
            ResetOverlay();
            // TotalDuration is only raised from a positive duration here, which also enables the
            // seek slider and re-evaluates command availability.
            if (CurrentTimeline != null && CurrentTimeline.Duration > 0)
            {
                TotalDuration = CurrentTimeline.Duration;     
            }
        }

        /// <summary>
        /// Re-arms decoding for a freshly bound player. HWA is switched on, the one-time fallback
        /// flags are cleared, support is assumed, and the slider, HWA button and tracking UI are
        /// enabled.
        /// </summary>
        private void DoDecodeCheck()
        {
            EnableHWA(true);
            _isChangeDecodingMode = false;
            _hasChangedDecodingMode = false;
            IsSupportHWA = true;
            Enable(true);
        }

        /// <summary>
        /// Registers playback commands under this instance's hash code, which UnRegisterCommands
        /// uses as the key to remove them. Most playback commands can execute only while
        /// TotalDuration is positive, so they are disabled until a timeline with content is open.
        /// </summary>
        private void RegisterCommands()
        {
            // Toggles between playing and paused. In any other state, such as Stopped, the command
            // does nothing.
            PreviewCommands.PlayPauseCommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    delegate
                    {
                        if (PlaybackState == PlaybackState.Playing)
                        {
                            Pause();
                        }
                        else if (PlaybackState == PlaybackState.Paused)
                        {
                            Play();
                        }
                    }, param => TotalDuration > 0));

            PreviewCommands.JumpToNextCutCommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    param =>
                    {
                        // The command is announced on PlaybackCommandChangedEvent before seeking,
                        // so listeners know which navigation caused the following time change.
                        EditingSolution.GetEvent<PlaybackCommandChangedEvent>()
                            .Publish(new PlaybackCommandChangedEventArgs(PlaybackCommand.NextEdit));
                        SeekToNextEdit();
                    }, param => TotalDuration > 0));

            PreviewCommands.JumpToPreviousCutCommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    param => {
                        EditingSolution.GetEvent<PlaybackCommandChangedEvent>()
                            .Publish(new PlaybackCommandChangedEventArgs(PlaybackCommand.PreviousEdit));
                        SeekToPreviousEdit();
                    }, param => TotalDuration > 0));

            PreviewCommands.JumpToFirstFrameCommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    param =>
                    {
                        EditingSolution.GetEvent<PlaybackCommandChangedEvent>()
                            .Publish(new PlaybackCommandChangedEventArgs(PlaybackCommand.GotoFirstFrame));
                        SeekToFirstFrame();
                    }, param => TotalDuration > 0));

            PreviewCommands.JumpToLastFrameCommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    param =>
                    {
                        EditingSolution.GetEvent<PlaybackCommandChangedEvent>()
                            .Publish(new PlaybackCommandChangedEventArgs(PlaybackCommand.GotoLastFrame));
                        SeekToLastFrame();
                    }, param => TotalDuration > 0));

            // Accepts a frame offset as a string or a long; anything else or an unparsable string
            // gives 0 and does nothing. Only +1 and -1 publish a one-frame command event; "5"
            // would seek five frames forward with no event.
            PreviewCommands.SeekFrameCommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    param =>
                        {
                            long val = 0;
                            if (param is string)
                            {
                                long.TryParse((string) param, out val);
                            }
                            else if (param is long)
                            {
                                val = (long) param;
                            }

                            if (val == 1)
                            {
                                EditingSolution.GetEvent<PlaybackCommandChangedEvent>()
                                    .Publish(new PlaybackCommandChangedEventArgs(PlaybackCommand.ForwardOneFrame));
                            }
                            else if (val == -1)
                            {
                                EditingSolution.GetEvent<PlaybackCommandChangedEvent>()
                                    .Publish(new PlaybackCommandChangedEventArgs(PlaybackCommand.BackwardOneFrame));
                            }

                            if (val != 0)
                            {
                                SeekFrames(val);
                            }
                        }, param => TotalDuration > 0));

            PreviewCommands.PlayCommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    delegate
                        {
                            if (PlaybackState != PlaybackState.Playing)
                            {
                                Play();
                            }
                        }, param => TotalDuration > 0));

            PreviewCommands.PauseCommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    delegate { Pause(); }, param => TotalDuration > 0));

            // Publishes the Stop command and then rewinds through Stop(), which seeks to frame 0
            // instead of stopping the player.
            PreviewCommands.StopCommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    param => {
                        EditingSolution.GetEvent<PlaybackCommandChangedEvent>()
                            .Publish(new PlaybackCommandChangedEventArgs(PlaybackCommand.Stop));
                        Stop();
                    }, param => TotalDuration > 0));
        
            // Uses RegisterCommand instead of RegisterOnlyCommand. The action does nothing, and
            // can-execute is true while a preview item is selected.
            PreviewCommands.EscapeCommand.RegisterCommand(
                GetHashCode(), new DelegateCommand<object>(
                    delegate { return; }, param => SelectedItem != null));
            
            // Enabling or disabling HWA applies to the player, refreshes the frame, and persists
            // the choice to configuration immediately.
            PreviewCommands.EnableHWACommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    param =>
                    {
                        EnableHWA(true);

                        if (_model != null)
                        {
                            _model.Refresh();
                        }
                        
                        ShowProgressDialog(false);
                        EditingSolution.Configuration.Editing.IsEnableHWA = true;
                        EditingSolution.Configuration.Save();
                    }, param => true));
      
            PreviewCommands.DisableHWACommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    param =>
                    {
                        EnableHWA(false);
                        if (_model != null)
                        {
                            _model.Refresh();
                        }
                        
                        ShowProgressDialog(false);
                        EditingSolution.Configuration.Editing.IsEnableHWA = false;
                        EditingSolution.Configuration.Save();
                    }, param => true));

            PreviewCommands.BrowseFilesCommand.RegisterOnlyCommand(
                GetHashCode(), new DelegateCommand<object>(
                    param =>
                    {
                        BrowseFiles();
                    }, param => true));
        }

        /// <summary>
        /// Removes the registrations that share this instance's hash-code key, including display
        /// commands registered elsewhere under the same key.
        /// </summary>
        private void UnRegisterCommands()
        {
            PreviewCommands.FullScreenCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.SetSafeAreaCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.SetRulersCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.SnapShotCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.PlayPauseCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.JumpToNextCutCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.JumpToPreviousCutCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.JumpToFirstFrameCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.JumpToLastFrameCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.SeekFrameCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.PlayCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.PauseCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.StopCommand.UnregisterCommand(GetHashCode());
            PreviewCommands.EscapeCommand.UnregisterCommand(GetHashCode());
        }

        #endregion

        #region Properties

        /// <summary>
        /// A new command object is created on every read; each one forwards to Onloaded.
        /// </summary>
        public ICommand Loaded
        {
            get
            {
                return new DelegateCommand<object>(Onloaded);
            }
        }

        public ICommand UnLoaded
        {
            get
            {
                return new DelegateCommand<object>(OnUnloaded);
            }
        }

        public PlaybackState PlaybackState
        {
            get
            {
                return _playbackState;
            }
            set
            {
                _playbackState = value;
                OnPropertyChanged("PlaybackState");
            }
        }

        /// <summary>
        /// Clamped to TotalDuration from above only: with a duration of 300, a value of 320 is
        /// stored as 300. A notification is raised only when the stored value changes.
        /// </summary>
        public long CurrentPlayPosition
        {
            get
            {
                return _currentPlayPosition;
            }
            set
            {
                value = Math.Min(TotalDuration, value);

                if (_currentPlayPosition != value)
                {
                    _currentPlayPosition = value;
                    OnPropertyChanged("CurrentPlayPosition");
                }
            }
        }

        /// <summary>
        /// A change notifies bindings, enables the seek slider only for a positive duration, and
        /// asks every preview command to re-evaluate its can-execute, since most of them depend on
        /// TotalDuration &gt; 0.
        /// </summary>
        public long TotalDuration
        {
            get
            {
                return _totalDuration;
            }
            set
            {
                if (_totalDuration != value)
                {
                    _totalDuration = value;
                    OnPropertyChanged("TotalDuration");
                    // seek slider is only enabled when there is content
                    IsSeekSliderEnable = _totalDuration > 0;
                    UpdatePrevewCommands();
                }
            }
        }

        public bool IsTracking
        {
            get { return _isTracking; }
            set
            {
                if (_isTracking != value)
                {
                    _isTracking = value;
                    OnPropertyChanged("IsTracking");
                }
            }
        }

        /// <summary>
        /// An ArgumentException from raising CanExecuteChanged is logged and swallowed, so the
        /// remaining commands in the list are skipped but the caller continues.
        /// </summary>
        private void UpdatePrevewCommands()
        {
            try
            {
                PreviewCommands.FullScreenCommand.RaiseCanExecuteChanged();
                PreviewCommands.JumpToNextCutCommand.RaiseCanExecuteChanged();
                PreviewCommands.JumpToPreviousCutCommand.RaiseCanExecuteChanged();
                PreviewCommands.PauseCommand.RaiseCanExecuteChanged();
                PreviewCommands.PlayCommand.RaiseCanExecuteChanged();
                PreviewCommands.StopCommand.RaiseCanExecuteChanged();
                PreviewCommands.PlayPauseCommand.RaiseCanExecuteChanged();
                PreviewCommands.SeekFrameCommand.RaiseCanExecuteChanged();
                PreviewCommands.SetRulersCommand.RaiseCanExecuteChanged();
                PreviewCommands.SetSafeAreaCommand.RaiseCanExecuteChanged();
                PreviewCommands.SnapShotCommand.RaiseCanExecuteChanged();
                PreviewCommands.JumpToFirstFrameCommand.RaiseCanExecuteChanged();
                PreviewCommands.JumpToLastFrameCommand.RaiseCanExecuteChanged();
            }
            catch (ArgumentException ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }
        
        /// <summary>
        /// This and the following display toggles store their state in the preview configuration
        /// rather than in this object, so the values persist with configuration.
        /// </summary>
        public bool IsRulerVisible
        {
            get
            {
                return EditingSolution.Configuration.Preview.IsRulerVisible;
            }
            set
            {
                if (EditingSolution.Configuration.Preview.IsRulerVisible != value)
                {
                    EditingSolution.Configuration.Preview.IsRulerVisible = value;
                    OnPropertyChanged("IsRulerVisible");
                }
            }
        }

        public bool IsGuideLineVisible
        {
            get
            {
                return EditingSolution.Configuration.Preview.IsGuidelineVisible;
            }
            set
            {
                if (EditingSolution.Configuration.Preview.IsGuidelineVisible != value)
                {
                    EditingSolution.Configuration.Preview.IsGuidelineVisible = value;
                    OnPropertyChanged("IsGuideLineVisible");
                }

                // display rulers if guidelines are shown
                if (value && !IsRulerVisible)
                {
                    // This assignment goes through IsRulerVisible, so the ruler change raises its
                    // own notification.
                    IsRulerVisible = true;
                }
            }
        }

        public bool IsSafeAreaVisible
        {
            get
            {
                return EditingSolution.Configuration.Preview.IsSafeAreaVisible;
            }
            set
            {
                if (value != EditingSolution.Configuration.Preview.IsSafeAreaVisible)
                {
                    EditingSolution.Configuration.Preview.IsSafeAreaVisible = value;
                    OnPropertyChanged("IsSafeAreaVisible");
                }
            }
        }

        public bool IsSnapToGuide
        {
            get
            {
                return EditingSolution.Configuration.Preview.IsSnappingToGuide;
            }
            set
            {
                if (EditingSolution.Configuration.Preview.IsSnappingToGuide != value)
                {
                    EditingSolution.Configuration.Preview.IsSnappingToGuide = value;
                    OnPropertyChanged("IsSnapToGuide");
                }
            }
        }

        public bool IsSnapToObject
        {
            get
            {
                return EditingSolution.Configuration.Preview.IsSnappingToObject;
            }
            set
            {
                if (EditingSolution.Configuration.Preview.IsSnappingToObject != value)
                {
                    EditingSolution.Configuration.Preview.IsSnappingToObject = value;
                    OnPropertyChanged("IsSnapToObject");
                }
            }
        }
        
        public History History
        {
            get
            {
                return EditingViewSolution.Current.History;
            }
        }

        public EffectItem TiltShiftEffectItem
        {
            get;
            set;
        }

        /// <summary>
        /// Selects the given item and clears the selection flag on all others; see
        /// UnSelectAllButThis.
        /// </summary>
        public void SelectOne(ItemPreviewViewModel current)
        {
            UnSelectAllButThis(current);
        }

        /// <summary>
        /// With preview items present, it matches by ItemID and makes the match SelectedItem. With
        /// none, it sets IsSelected directly on the editable hidden effects of each selected
        /// motion-tracking track. In that branch SelectedItem is left unchanged.
        /// </summary>
        internal void UnSelectAllButThis(ItemPreviewViewModel current)
        {
            if (PreviewItems.Count > 0)
            {
                foreach (ItemPreviewViewModel item in PreviewItems)
                {
                    if (item.ItemID == current.ItemID)
                    {
                        item.IsSelected = true;
                        SelectedItem = item;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
            }
            else
            {
                foreach (Track track in CurrentTimeline.ReadOnlyTracks)
                {
                    if (track is MotionTrackingTrack && track.IsSelected)
                    {
                        int index = CurrentTimeline.ReadOnlyTracks.IndexOf(track);
                        
                        MotionTrackingTrack mTrack = track as MotionTrackingTrack;
                        if (mTrack != null)
                        {
                            foreach (EffectItem effectItem in mTrack.HiddenEffects)
                            {
                                if (effectItem.IsEditableInPreview)
                                {
                                    if (effectItem.ItemID == current.ItemID)
                                    {
                                        effectItem.IsSelected = true;
                                    }
                                    else
                                    {
                                        effectItem.IsSelected = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Closes the text-edit state of every preview item, ending any in-progress text editing.
        /// </summary>
        internal void ExitTextEdit()
        {
            if (PreviewItems.Count > 0)
            {
                foreach (ItemPreviewViewModel item in PreviewItems)
                {       
                    item.SetEditStatus(EditStatus.Close);
                }
            }
        }

        public ObservableCollection<AreaActionViewModel> AreaActions
        {
            get;
            set;
        }

        public EditPreview EditPreview
        {
            get
            {
                return _editPreview;
            }
        }

        /// <summary>
        /// Returns null when no timeline is current, so bindings must tolerate a null collection.
        /// </summary>
        public ObservableCollection<GuideLine> GuideLines
        {
            get
            {
                if (CurrentTimeline != null)
                {
                    return CurrentTimeline.GuideLines;
                }

                return null;
            }
        }

        public PreviewEventHelper EventHelper
        {
            get
            {
                return _eventHelper;
            }
            private set
            {
                if(_eventHelper != value)
                {
                    _eventHelper = value;
                    OnPropertyChanged("EventHelper");
                }
            }
        }

        /// <summary>
        /// The current movie cast to Timeline. This is null when no editing view exists or the
        /// movie is another type, and many callers read members from it without checking.
        /// </summary>
        internal Timeline CurrentTimeline
        {
            get
            {
                if (EditingViewSolution.Current == null)
                {
                    return null;
                }
                return EditingViewSolution.Current.Movie as Timeline;
            }
        }

        public ObservableCollection<ItemPreviewViewModel> PreviewItems
        {
            get { return _previewItems; }
        }
        public ObservableCollection<ItemPreviewViewModel> SelectablePreviewItems 
        {
            get{
                return _selectablePreviewItems;
            }
        }
        public bool IsSelectMenuEnabled
        {
            get
            {
                if(SelectablePreviewItems == null || SelectablePreviewItems.Count <= 0)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Item whose properties the preview acts on. It is set from UpdatePreviewItems, selection
        /// calls and RefreshSelectedItem, and cleared whenever the play position leaves the item's
        /// time range.
        /// </summary>
        ItemPreviewViewModel SelectedItem
        {
            get; set;
        }

        /// <summary>
        /// Reads the configured size and caps it at what the project width allows. Custom needs
        /// width &gt;= 1440 and High needs width &gt; 768. At width 1280, Custom reads as High; at
        /// width 640, both Custom and High read as Normal.
        /// </summary>
        public PreviewSize PreviewSize
        {
            get
            {
                if (EditingSolution.Configuration.Preview.PreviewSize == PreviewSize.Custom &&
                    !VeryHighPreviewQualityAllowed)
                {
                    if (HighPreviewQualityAllowed)
                    {
                        return PreviewSize.High;
                    }
                    
                    return PreviewSize.Normal;
                }
                
                if (EditingSolution.Configuration.Preview.PreviewSize == PreviewSize.High &&
                    !HighPreviewQualityAllowed)
                {
                    return PreviewSize.Normal;
                }

                return EditingSolution.Configuration.Preview.PreviewSize;
            }
            // Applies the same caps before storing. Only an actual change is written to
            // configuration and followed by UpdateFormat, which reopens the timeline and resumes
            // playback if it was playing.
            set
            {
                PreviewSize result = value;

                if (result == PreviewSize.Custom &&
                    !VeryHighPreviewQualityAllowed)
                {
                    if (HighPreviewQualityAllowed)
                    {
                        result = PreviewSize.High;
                    }
                    else
                    {
                        result = PreviewSize.Normal;
                    }
                }

                // Preview resolution limits to source res
                if (result == PreviewSize.High &&
                    !HighPreviewQualityAllowed)
                {
                    result = PreviewSize.Normal;
                }

                if (EditingSolution.Configuration.Preview.PreviewSize != result)
                {
                    EditingSolution.Configuration.Preview.PreviewSize = result;
                    OnPropertyChanged("PreviewSize");
                    UpdateFormat();
                }
            }
        }

        /// <summary>
        /// The project width must exceed 768 for the High preview size and reach 1440 for Custom;
        /// MaximumStep and PreviewSize both use these thresholds.
        /// </summary>
        public bool HighPreviewQualityAllowed
        {
            get
            {
                return EditingViewSolution.Current.Setting.Resolution.Width > 768;
            }
        }

        public bool VeryHighPreviewQualityAllowed
        {
            get
            {
                return EditingViewSolution.Current.Setting.Resolution.Width >= 1440;
            }
        }

        public bool IsCroppingAvailable
        {
            get
            {
                return true;
            }
        }

        public bool IsEditMode
        {
            get { return true; }
        }
        
        public String SelectionColor
        {
            get { return "White"; }
        }

        /// <summary>
        /// Paste is offered only when the clipboard holds a text effect or clip art. Any exception
        /// while reading the GUID yields false.
        /// </summary>
        public bool IsCopyEffectEnabled
        {
            get
            {
                try
                {
                    Guid guid = CopyEffectItem.EffectGuid;
                    return guid == SelleVan.AssetsManager.EffectGuids.TextEffect ||
                           guid == SelleVan.AssetsManager.EffectGuids.ClipArt;
                }
                catch
                {

                }
                return false;
            }
            set
            {
                OnPropertyChanged("IsCopyEffectEnable");
            }
        }

        public bool TrackerShapeRectangle
        {
            get { return !_trackerShapeCircle; }
        }

        public bool TrackerVisible
        {
            get { return _trackerVisible; }
            set
            {
                if (value != _trackerVisible)
                {
                    _trackerVisible = value;
                    OnPropertyChanged("TrackerVisible");
                }
            }
        }

        public bool ModifyTracker
        {
            get { return _modifyArea; }
            set
            {
                if (value != _modifyArea)
                {
                    _modifyArea = value;
                    OnPropertyChanged("ModifyTracker");
                }
            }
        }

        public bool IsPreviewing
        {
            get
            {
                return _previewProcess;
            }
            set
            {
                if (value != _previewProcess)
                {
                    _previewProcess = value;
                    OnPropertyChanged("IsPreviewing");
                }
            }
        }

        public bool TrackerShapeCircle
        {
            get { return _trackerShapeCircle; }
        }

        public String EditMode
        {
            get { return "Crop"; }
        }

        /// <summary>
        /// Created on first read with the project resolution, and its OnModifyed event is wired to
        /// OnTrackerModify at that time. Dragging the overlay box then writes the new area back
        /// into the selected track.
        /// </summary>
        public VideoCropVM CropSettings
        {
            get
            {
                if (_cropSettings == null)
                {
                    _cropSettings = new VideoCropVM(EditingViewSolution.Current.Setting.Resolution.Width,
                                                    EditingViewSolution.Current.Setting.Resolution.Height);
                    _cropSettings.OnModifyed += OnTrackerModify;
                }

                return _cropSettings;
            }
            set
            {
                if (_cropSettings != value)
                {
                    _cropSettings = value;
                    OnPropertyChanged("CropSettings");
                }
            }
        }

        /// <summary>
        /// Number of preview-size steps the project width allows: 3 at width &gt;= 1440, 2 above
        /// 768, otherwise 1. For example, 1920 gives 3, 1280 gives 2 and 640 gives 1.
        /// </summary>
        public int MaximumStep
        {
            get
            {
                return VeryHighPreviewQualityAllowed ? 3 : (HighPreviewQualityAllowed ? 2 : 1);
            }
        }

        public NEEPro.TLRect TrackedRect
        {
            get { return _trackedRect; }
            set
            {
                _trackedRect = value;
                OnPropertyChanged("TrackedRect");
            }
        }

        public TrackingMethod TrackingMethod
        {
            get { return _trackingMethod; }
            set
            {
                if (_trackingMethod != value)
                {
                    _trackingMethod = value;
                    OnPropertyChanged("TrackingMethod");
                }
            }
        }

        public TrackAreaAction TrackAreaAction
        {
            get { return _trackAreaAction; }
            set
            {
                if (_trackAreaAction != value)
                {
                    _trackAreaAction = value;
                    OnPropertyChanged("TrackAreaAction");
                }
            }
        }

        /// <summary>
        /// Display aspect ratio of the tracked video, taken from the tracker timeline and not from
        /// project settings. A non-square display aspect replaces the height with an even value
        /// derived from width and aspect.
        /// </summary>
        public double RatioValue
        {
            get
            {
                uint videoWidth = EditingSolution.TrackerOption.timeline.width;
                uint videoHeight = EditingSolution.TrackerOption.timeline.height;

                uint ratioDenominator = EditingSolution.TrackerOption.timeline.displayAspectDenominator;
                uint ratioNunerator = EditingSolution.TrackerOption.timeline.displayAspectNumerator;
                // Example: width 1000 at 16:9 gives 1000 / 16 * 9 + 0.5 = 563, truncated to 563.
                // The shifts clear the low bit, giving 562, so the ratio is 1000 / 562 ≈ 1.779. A
                // numerator of 0 or equal terms keeps the stored height.
                if (ratioNunerator != ratioDenominator && ratioNunerator > 0)
                {
                    // calculate and round to an even value
                    videoHeight = (uint) (videoWidth * 1.0 / ratioNunerator * ratioDenominator + 0.5) >> 1 << 1;
                }

                // A zero height from the option gives an infinite ratio rather than an exception,
                // since this is floating-point division.
                return 1.0 * videoWidth / videoHeight;
            }
        }

        public int VideoHeight
        {
            get { return EditingViewSolution.Current.Setting.Resolution.Height; }
        }

        public int VideoWidth
        {
            get { return EditingViewSolution.Current.Setting.Resolution.Width; }
        }

        public double FrameRate
        {
            get { return EditingViewSolution.Current.Setting.FrameRate.DoubleValue; }
        }

        public long Duration
        {
            get
            {
                if (CurrentTimeline != null)
                {
                    return CurrentTimeline.Duration;
                }

                return 0;
            }
        }

        public IDragDropHandler DropZoneDragDrop 
        {
            get
            {
                return _dropZoneDragDropHandler;
            }
            set
            {
                _dropZoneDragDropHandler = value;
                OnPropertyChanged("DropZoneDragDrop");
            }
        }

        public bool IsSeekSliderEnable
        {
            get { return (bool) GetValue(IsSeekSliderEnableProperty); }
            set { SetValue(IsSeekSliderEnableProperty, value); }
        }

        public bool IsEnableHWA
        {
            get { return (bool) GetValue(IsEnableHWAProperty); }
            set { SetValue(IsEnableHWAProperty, value); }
        }

        /// <summary>
        /// Encodes the HWA state as -1 when unsupported, 1 when enabled, and 0 when supported but
        /// disabled.
        /// </summary>
        public int GetEnableHWA()
        {
            if (!IsSupportHWA)
            {
                return -1;
            }
            
            return IsEnableHWA ? 1 : 0;
        }

        private static void OnIsEnableHWAChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public bool IsSupportHWA
        {
            get { return (bool)GetValue(IsSupportHWAProperty); }
            set { SetValue(IsSupportHWAProperty, value); }
        }

        public TrackMode TrackMode
        {
            get { return (TrackMode)GetValue(TrackModeProperty); }
            set { SetValue(TrackModeProperty, value); }
        }

        public int MinFaceTrackingBox
        {
            get { return (int)GetValue(MinFaceTrackingBoxProperty); }
            internal set { SetValue(MinFaceTrackingBoxProperty, value); }
        }

        public bool HasTrackeObjectAtCurrentTime
        {
            get { return (bool)GetValue(HasTrackeObjectAtCurrentTimeProperty); }
            set { SetValue(HasTrackeObjectAtCurrentTimeProperty, value); }
        }

        /// <summary>
        /// When disposing, it detaches the listed event handlers so the solution's events no longer
        /// reach this instance, then closes the player and drops the reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Unsubscribe(HandleMovieTimeShowChangedEvent);
                EditingSolution.GetEvent<EditingSwitchViewModeEvent>().Unsubscribe(HandleSwitchViewModeEvent);
                EditingSolution.GetEvent<EditingLoadedEvent>().Unsubscribe(HandleEditingLoadEvent);
                EditingSolution.GetEvent<ItemActionEvent>().Unsubscribe(HandleItemActionEvent);
                EditingSolution.GetEvent<ItemAddedEvent>().Unsubscribe(HanldeItemAddedEvent);
                EditingSolution.GetEvent<MovieSelectedChangedEvent>().Unsubscribe(HandleMovieSelectedChangedEvent);
                EditingSolution.GetEvent<MovieOptionChangedEvent>().Unsubscribe(HandleMovieOptionChanged);
                EditingSolution.GetEvent<EngineTimeInitializedEvent>().Unsubscribe(EngineTimelineInitialized);

                if (_model != null)
                {
                    _model.Close();
                    _model = null;
                }
            }

            base.Dispose(disposing);
        }
        
        /// <summary>
        /// A change is wrapped in a History transaction, so it becomes an undoable step that calls
        /// OnTimelineChanged. OnTrackerModify writes the field directly and bypasses this.
        /// </summary>
        public bool IsModifyed
        {
            get { return _isModifyed; }
            set
            {
                if (_isModifyed != value)
                {
                    History.Start("IsModifyed", EditingViewSolution.OnTimelineChanged);
                    _isModifyed = value;
                    History.Commit();
                }
            }
        }

        /// <summary>
        /// Runs when the crop overlay is edited. The box is converted to a normalized rectangle and
        /// written into the selected motion-tracking track at the last seek position, and the
        /// player is refreshed to show it.
        /// </summary>
        private void OnTrackerModify(object sender, EventArgs e)
        {
            if (CurrentTimeline != null && CurrentTimeline.SelectEffectTrack != null)
            {
                MotionTrackingTrack track = CurrentTimeline.SelectEffectTrack as MotionTrackingTrack;
                if (track != null)
                {
                    NEEPro.TLRect tRect = GetTrackArea();
                    // First update the effect property so that they can take effect in preivew.
                    
                    _isModifyed = track.ModifyEffectArea(_currentSeekPosition, tRect);

                    // When the track reports no modification at that frame, the rectangle becomes
                    // the track's default area instead, so the edit is still kept.
                    if (!_isModifyed)
                    {
                        CurrentTimeline.SelectEffectTrack.DefaultRect = tRect;
                    }
                    
                    _model.Refresh();
                }
            }
        }
        
        /// <summary>
        /// Rebuilds the overlay collections for the current position: area-action tags for
        /// Segement, preview items otherwise. It clears the reload flag and refreshes the player
        /// once it has a timeline. It returns true in every path.
        /// </summary>
        private bool OpenTimeline(Timeline timeline, bool isUpdateFormat = false)
        {
            if (_trackingMethod == TrackingMethod.Segement)
            {
                UpdateAreaActionItems();
            }
            else
            {
                UpdatePreviewItems(InvalidFrameIndex);
            }
            
            _forceReloadTimeline = false;
            if (_model != null && _isPlayerInited)
            {
                _model.Refresh();
            }

            return true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs when the preview view loads during a page switch, and does nothing otherwise. It
        /// registers commands, wires player events, attaches UI helpers once the playback panel is
        /// loaded, binds an initialized player, and resumes any pending import.
        /// </summary>
        private void Onloaded(object sender)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            // Loads that are not part of a page switch return here, so commands and handlers are
            // not registered twice for the same view.
            if(mainWindow != null && !mainWindow._isSwitchingPage)
            {
                return;
            }

            if (_model == null)
            {
                _model = new MFPlayer();
            }

            Mouse.SetCursor(Cursors.Arrow);
            RegisterCommands();

            EditPreview editPreview = sender as EditPreview;

            // The tracking area stays hidden until a tracked position or user action shows it.
            HideTrackingArea();
            
            _editPreview = editPreview;
            if (editPreview != null)
            {
                FrameworkElement playbackPanel = _playbackPanel = editPreview.PlaybcakPanel;
                // Player events are handled by model_PlaybackEventHandler, which moves them onto
                // this object's dispatcher.
                _model.EventHappened += model_PlaybackEventHandler;
                // The helper needs a loaded panel. If the panel is not loaded yet, playback_Loaded
                // attaches it later.
                if (playbackPanel.IsLoaded)
                {
                    EventHelper = new PreviewEventHelper(this, editPreview.ControlPanel, playbackPanel);
                    EventHelper.AttachUI();

                    if (_model is MFPlayer)
                    {
                        if (_playbackPanel != null && !_isPlayerBinded && _isPlayerInited)
                        {
                            // Binding is queued on the application dispatcher. It runs only when
                            // the timeline arrived before the view, because otherwise
                            // EngineTimelineInitialized binds the player itself.
                            Application.Current.Dispatcher.BeginInvoke((Action)(delegate()
                            {
                                _isPlayerBinded = true;
                                (_model as MFPlayer).MoveTo((_playbackPanel as PlaybackPanel).SamplePlayer);
                                SetVOSPlayerMode(CurrentTimeline.TrackStep == TrackStep.Segement ? PlayerMode.Segement : PlayerMode.Effects);

                                DoDecodeCheck();

                                if (!string.IsNullOrEmpty(ProjectManager.Instance.CurProjectName))
                                {
                                    CurrentTimeline.EngineTimeline.GetMediaInfo();
                                }
                            }));
                        }
                        ResetOverlay();
                        // The DX11 check is queued after the load completes. An unsupported system
                        // gets a modal warning and the application shuts down; exceptions from the
                        // check are ignored.
                        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, 
                        (Action)(delegate()
                                     {
                                         try
                                         {
                                             if (!(_model as MFPlayer).SupportDX11())
                                             {
                                                 _warningDlg =
                                                     new WarningDialog(WarningType.DX11UnsupportedWarning,
                                                                       MFEditingErrorCode.MmInitfehw);
                                                 _warningDlg.ShowDialog();
                                                 Application.Current.Shutdown();
                                             }
                                         }
                                         catch
                                         { }
                                     }));
                    }
                }
                else
                {
                    playbackPanel.Loaded += playback_Loaded;
                }
                playbackPanel.Unloaded += playback_Unloaded;
            }

            if (CurrentTimeline != null && CurrentTimeline.Duration > 0)
            {
                TotalDuration = CurrentTimeline.Duration;
            }

            // With no video open, the slider and tracking UI stay disabled, and the tracker panel
            // is idle.
            if (String.IsNullOrEmpty(ProjectManager.Instance.CurVideoName))
            {
                IsSupportHWA = true;
                Enable(false);
                EditingViewSolution.EditViewModel.TrackerViewModel.IsIdle = true;
            }

            EditingSolution.GetEvent<MotionTrackerChangedEvent>().Subscribe(MotionTrackerChanged);
            
            // A video name recorded before the switch is imported once the load finishes, so the
            // page switch done by ImportFile can complete first.
            Dispatcher.BeginInvoke((Action)(delegate()
            {
                if (!String.IsNullOrEmpty(ProjectManager.Instance.ImportingVideoName))
                {
                    string fileName = ProjectManager.Instance.ImportingVideoName;
                    ImportFile(fileName);
                }
            }));

            mainWindow._isSwitchingPage = false;
        }

        /// <summary>
        /// When motion tracking finishes or is terminated, every track's animation is stopped and
        /// the crop overlay is redrawn without tracking mode.
        /// </summary>
        private void MotionTrackerChanged(MotionTrackerChangedEventArgs args)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            if ((args.Status == MotionTrackerStatus.Finish || args.Status == MotionTrackerStatus.Terminated))
            {
                foreach (var trackViewModel in EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks())
                {
                    trackViewModel.EndAnimation();
                }
                if (updator != null)
                    (updator as CropVideoOverlayControl).SelfRefresh(false);
            }
        }

        void playback_Unloaded(object sender, RoutedEventArgs e)
        {
            EventHelper = null;
        }

        /// <summary>
        /// Deferred half of Onloaded, for a panel that was not yet loaded. It attaches the UI
        /// helper and asks the player to open its source.
        /// </summary>
        void playback_Loaded(object sender, RoutedEventArgs e)
        {
            EventHelper = new PreviewEventHelper(this, _editPreview.ControlPanel, _playbackPanel);
            EventHelper.AttachUI();
            _model.OpenSource(null);
        }
        
        private void HandleSwitchViewModeEvent(EventArgs e)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            UpdateCurrentTimeline();
        }

        /// <summary>
        /// Re-targets the preview after a view-mode switch. Background rendering and any playback
        /// stop first, the selection is cleared, format bindings are refreshed, and the timeline is
        /// reopened at frame 0.
        /// </summary>
        private void UpdateCurrentTimeline()
        {
            if (_model != null)
            {
                (_model as IBackgroundRender).StopBR();
            }
            
            ClearSelectedItem();
            if (PlaybackState == PlaybackState.Playing)
            {
                Stop();
            }
            
            if (CurrentTimeline != null)
            {                
                OnPropertyChanged("RatioValue");
                OnPropertyChanged("VideoWidth");
                OnPropertyChanged("VideoHeight");
                OnPropertyChanged("FrameRate");
                OnPropertyChanged("GuideLines");                
            }
            _currentSeekPosition = 0;
            OpenTimeline(CurrentTimeline);
            TotalDuration = CurrentTimeline.Duration;

            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.UpdateExportButtonStatus();
            }
        }
        
        /// <summary>
        /// True only when both timelines exist and their MovieMode values differ.
        /// </summary>
        private static bool CheckEditingTypeChanged(Timeline currentTimeline, Timeline newTimeline)
        {
            return (currentTimeline != null) && (newTimeline != null) &&
                   (currentTimeline.MovieMode != newTimeline.MovieMode);
        }

        /// <summary>
        /// Tears the preview down during a page switch. The player is shut down synchronously,
        /// overlay collections and commands are released, and the engine timeline is freed. The
        /// player's own Release, the event unhook and the reset of the bind and init flags are
        /// queued afterwards.
        /// </summary>
        private void OnUnloaded(object sender)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null && !mainWindow._isSwitchingPage)
            {
                return;
            }

            Mouse.SetCursor(Cursors.Wait);
            // TimeCostHelper wraps the shutdown so its duration is measured under the "Player
            // Shutdown" label.
            using (new TimeCostHelper("Player Shutdown"))
            {
                if (_model != null)
                {
                    (_model as MFPlayer).Shutdown();
                }                    
            }
            _isPreviewSeek = false;
            ClearPreviewItems();
            ClearAreaActionItems();
            if (EventHelper != null)
            {
                EventHelper.DetachUI();
            }
            UnRegisterCommands();
            
            EditPreview editPreview = sender as EditPreview;
            if (editPreview != null)
            {
                _editPreview = null;
                _playbackPanel = null;
                EventHelper = null;
                EditingSolution.GetEvent<MotionTrackerChangedEvent>().Unsubscribe(MotionTrackerChanged);
            }

            if (CurrentTimeline.EngineTimeline != null)
            {
                CurrentTimeline.ReleaseEngineTimeline();
            }

            // Release is queued at normal priority, so it runs after the current unload work and
            // any dispatcher callbacks already queued. After it, a later load or engine init
            // creates a new player.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(delegate
                {
                    using (new TimeCostHelper("Player Release"))
                    {
                        if(_model != null)
                        {
                            (_model as MFPlayer).Release();
                        
                            _model.EventHappened -= model_PlaybackEventHandler;
                            _model = null;
                            _isPlayerInited = false;
                            _isPlayerBinded = false;
                        }
                    }
                })
                );
            Mouse.SetCursor(Cursors.Arrow);
        }

        /// <summary>
        /// Tick of the manual-tracking timer. Once tracking has ended, the timer is stopped but
        /// this tick still runs to the end. A rectangle found at the last seek position is pushed
        /// into the overlay and TrackedRect.
        /// </summary>
        private void timeTrackingTimer_Tick(object sender, EventArgs e)
        {
            if (!EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking())
            {
                timeTrackingROITimer.Stop();
            }
            
            MotionTrackingTrack track = CurrentTimeline.SelectEffectTrack as MotionTrackingTrack;
            if (track != null)
            {
                NEEPro.TLRect rect = new NEEPro.TLRect();

                if (track.MotionTrackerSeek(_currentSeekPosition, ref rect))
                {
                    SetTrackArea(rect);
                    TrackedRect = rect;
                }
            }
        }

        #endregion
        
        /// <summary>
        /// Places a default square track box in the middle of the frame, sized 15% of the tracker
        /// timeline height. The margins are scaled into the crop source resolution. For 1920x1080
        /// with matching source resolution, the box is 162x162, with Top and Bottom of 459 and Left
        /// and Right of 879.
        /// </summary>
        public void ResetOverlay()
        {
            _cropSettings = CropSettings;
            double sourceHeight = EditingSolution.TrackerOption.timeline.height;
            double sourceWidth = EditingSolution.TrackerOption.timeline.width;
            double defaultWidth = sourceHeight*0.15;
            // The ratios map tracker-timeline pixels into the crop's source resolution. For
            // example, a source resolution of 960x540 for a 1920x1080 timeline halves every
            // margin.
            double scalar = _cropSettings.SourceResolution.Vertical/sourceHeight;
            double scalarc = _cropSettings.SourceResolution.Horizontal/sourceWidth;
            
            // A zero source height would give a meaningless scale, so both factors fall back to
            // 1.0.
            if(_cropSettings.SourceResolution.Vertical == 0)
            {
                scalar = 1.0;
                scalarc = 1.0;
            }

            _cropSettings.Crop.Top = (sourceHeight - defaultWidth)/2;
            _cropSettings.Crop.Bottom = sourceHeight - defaultWidth - _cropSettings.Crop.Top;
            _cropSettings.Crop.Top *= scalar;
            _cropSettings.Crop.Bottom *= scalar;
            _cropSettings.Crop.Left = (sourceWidth - defaultWidth)/2;
            _cropSettings.Crop.Right = sourceWidth - defaultWidth - _cropSettings.Crop.Left;
            _cropSettings.Crop.Left *= scalarc;
            _cropSettings.Crop.Right *= scalarc;
            OnPropertyChanged("CropSettings");
        }

        /// <summary>
        /// Disposes the host's internal container, read through reflection from the non-public
        /// HostContainerInternal property, before disposing the host itself. A null host is
        /// ignored.
        /// </summary>
        public static void DisposeWindowsFormsHost(System.Windows.Forms.Integration.WindowsFormsHost host)
        {
            if (host != null)
            {
                object hostContainerInternal = typeof(System.Windows.Forms.Integration.WindowsFormsHost).GetProperty("HostContainerInternal", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty).GetValue(host, null);
                if (hostContainerInternal is IDisposable)
                    ((IDisposable)hostContainerInternal).Dispose();

                host.Dispose();
            }
        }

        /// <summary>
        /// Shows the editable box. Setting the backing fields and raising both notifications
        /// together keeps the two bindings in step.
        /// </summary>
        public void ShowModifyArea()
        {
            _modifyArea = true;
            _trackerVisible = true;
            OnPropertyChanged("ModifyTracker");       
            OnPropertyChanged("TrackerVisible");
        }

        /// <summary>
        /// Shows the tracked box in non-editable form.
        /// </summary>
        public void ShowTrackingArea()
        {
            _modifyArea = false;
            _trackerVisible = true;
            OnPropertyChanged("ModifyTracker");       
            OnPropertyChanged("TrackerVisible");           
        }

        public void HideTrackingArea()
        {

            _trackerVisible = false;
            OnPropertyChanged("TrackerVisible");           
        }

        /// <summary>
        /// Resets the preview after the open file is cleared. The tracking area is hidden and the
        /// out-of-cache flag reset, the tracker shape is hidden without a refresh (_isClearing),
        /// and the controls are disabled. The state returns to Stopped with no mask frame.
        /// </summary>
        private void FileCleared(FileClearedEventArgs args)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            HideTrackingArea();
            _isClearing = true;
            MemUsageHelper.OutOfCache = false;
            UpdateTrackerShape(false, 0, false);
            EditingViewSolution.EditViewModel.TrackerViewModel.IsIdle = false;
            Enable(false);
            _isClearing = false;
            
            PlaybackState = PlaybackState.Stopped;
            _isPreviewSeek = false;
            _vosObjectFrameIndex = InvalidFrameIndex;
        }

        /// <summary>
        /// Main dispatcher for player events, always run on this object's dispatcher. Each case
        /// updates position, state, dialogs or the player's lifecycle. Error, Closed and the
        /// import-finished part of TimeChanged are queued again so they run after the current
        /// event.
        /// </summary>
        private void HandlePlaybackEvent(object sender, PlaybackEventArgs e)
        {
            switch (e.Event)
            {
                case PlaybackEvent.Error:
                    // Errors raised while the player is being closed on purpose are dropped.
                    if (_isClosingPlayer)
                        return;
                
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(delegate()
                        {
                            MFEditingErrorCode code = (MFEditingErrorCode) e.Data;
                            // Out of memory is fatal. The project is cleared, the player closed, a
                            // modal warning shown, and the application shut down.
                            if (code == MFEditingErrorCode.OutOfMemory)
                            {
                                ProjectManager.Instance.Clear();

                                ClosePlayer();
                                CloseProgressDialog();
                                _importFinished = false;

                                _warningDlg = new WarningDialog(WarningType.OutOfMemoryWarning, (MFEditingErrorCode)e.Data);
                                _warningDlg.ShowDialog();
                                Application.Current.Shutdown();
                                return;
                            }

                            // The first decoder-initialization failure for a file does not surface
                            // to the user. The HWA button is disabled and the player is closed
                            // with _isChangeDecodingMode set, so the Closed event rebuilds it with
                            // the other decoding setting. Later failures fall through to the
                            // import-failure path.
                            if (!_hasChangedDecodingMode)
                            {
                                if (code == MFEditingErrorCode.MmInithwaccfail
                                    || code == MFEditingErrorCode.MmInithwDecfail)
                                {
                                    NVTrace.TraceOutput("Decode error, try to change decoding mode, error: {0}", code.ToString());
                                    EnableHWAButton(false);

                                    _curErrorCode = code;
                                    _isChangeDecodingMode = true;
                                    _hasChangedDecodingMode = true;
                                    ClosePlayer();
                                    return;
                                }
                            }

                            UpdateTrackerShape(false, 0, false);
                            // A warning already on screen suppresses this path. Otherwise the file
                            // is cleared, the project reset and the player closed. _importFinished
                            // is held false while the optional codec dialog is shown and is then
                            // restored, so another import can start.
                            if (_warningDlg == null)
                            {
                                NVTrace.TraceOutput("Failed to import video, error: {0}", code.ToString());
                                
                                EditingSolution.GetEvent<FileClearedEvent>().Publish(new FileClearedEventArgs());

                                ProjectManager.Instance.Clear();
                                ClosePlayer();
                                CloseProgressDialog();
                                _importFinished = false;

                                if (LicenseHelper.CanOpenWebLink)
                                {
                                    _warningDlg =
                                        new WarningDialog(WarningType.CodecErrorWarning, (MFEditingErrorCode) e.Data);
                                    _warningDlg.ShowDialog();
                                    _warningDlg = null;
                                }

                                _importFinished = true;
                            }
                        }));
                    break;
                                        
                // Progress is reported as a timestamp; it is converted to a frame index before the
                // position is updated.
                case PlaybackEvent.TimeChanged:
                    {
                        // The first time reports after an import close the progress dialog and
                        // publish FileReadyEvent once. For Segement, the dialog is kept open until
                        // the engine's VOS inference exists, and then the cache-folder dialog is
                        // offered.
                        if (_progressDialog != null && !_progressDialog.IsFinished)
                        {
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(delegate()
                            {
                                if (_trackingMethod == TrackingMethod.Segement)
                                {
                                    EngineTimeline engTimeline = CurrentTimeline?.EngineTimeline;
                                    if (EngineTimeline.VosEngine != null && engTimeline != null &&
                                        !engTimeline.IsDisposed && engTimeline.VosInfer != null)
                                    {
                                        CloseProgressDialog();
                                        ShowCacheSettingDialog();
                                    }
                                }
                                else
                                {
                                    CloseProgressDialog();
                                }

                                if (!ImportFinished)
                                {
                                    ImportFinished = true;
                                    EditingSolution.GetEvent<FileReadyEvent>().Publish(new FileReadyEventArgs());
                                }
                            }));
                            ShowTrackingArea();
                        }

                        // While an item is being dragged, positions from the player are ignored so
                        // the cursor stays where the drag put it.
                        if (_isPreviewSeek)
                        {
                            break;
                        }

                        try
                        {
                            // Example: at 30 fps, a timestamp of one second converts to frame 30.
                            // Conversion errors are swallowed, so a bad timestamp leaves the
                            // position unchanged.
                            long frameIndex = RefTime.DurationToFrameCount((long)e.Data, FrameRate);

                            // After a move or trim, only the frame equal to the timeline's
                            // CurrentTime is accepted; earlier in-flight frames are skipped.
                            if (_isCuttingEnding)
                            {
                                if (frameIndex == CurrentTimeline.CurrentTime)
                                {
                                    _isCuttingEnding = false;
                                    UpdateCurrentPosition(frameIndex);
                                }
                            }
                            else
                            {
                                UpdateCurrentPosition(frameIndex);
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                        break;
                    }

                // The tracker started. For rectangle tracking requested by Seek, the tracking area
                // is shown and the first selected track animated. For Segement, the object mask is
                // refreshed at the frame where tracking began, and a pending object change is
                // cleared.
                case PlaybackEvent.StartTracking:
                    if (_startTracking)
                    {
                        ShowTrackingArea();
                        foreach (var trackViewModel in EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks())
                        {
                            if (trackViewModel.IsSelected)
                            {
                                trackViewModel.BeginAnimation();
                                break;
                            }
                        }
                    }
                    _startTracking = false;
                    if (_trackingMethod == TrackingMethod.Segement)
                    {
                        long frameIndex = RefTime.DurationToFrameCount((long)e.Data, FrameRate);
                        if (_isChangeVOSObject)
                        {
                            _isChangeVOSObject = false;
                            UpdateVOSObject(frameIndex);
                        }
                        else
                        {
                            UpdateVOSObject(frameIndex);
                        }
                    }
                    break;
                    
                // After a duration change, the player is re-seeked to the last known frame so the
                // preview keeps its position. An empty timeline puts the cursor at 0.
                case PlaybackEvent.DurationChanged:
                    {
                        if (CurrentTimeline.Duration > 0)
                        {
                            long timestamp = RefTime.FrameCountToDuration(_currentSeekPosition, FrameRate);
                            _model.Seek(timestamp, false);
                        }
                        else
                        {
                            CurrentPlayPosition = 0;
                        }                           
                    }
                    break;

                    
                // At the end of media, playback pauses and parks at frame 0 when running backwards
                // (negative speed ratio), or at the last frame otherwise.
                case PlaybackEvent.MediaEnded:
                    {
                        Pause();                        
                        if(_model.SpeedRatio < 0)
                        {
                            _model.Seek(0, false);
                        }
                        else
                        {
                            long timestamp = RefTime.FrameCountToDuration(TotalDuration, FrameRate);
                            _model.Seek(timestamp, false);
                        }
                    }
                    break;

                // A new state is published once with the current position, and the overlays are
                // rebuilt for it. IsPreviewing is true only while playing outside motion tracking.
                case PlaybackEvent.StateChanged:
                    if (PlaybackState != (PlaybackState)e.Data)
                    {
                        PlaybackState = (PlaybackState)e.Data;
                        EditingSolution.GetEvent<PlaybackStateChangedEvent>().Publish(
                        new PlaybackStateChangedEventArgs(PlaybackState, CurrentPlayPosition));
                        if (EditingSolution.TrackingMethod == TrackingMethod.Segement)
                        {
                            UpdateAreaActionItems();
                        }
                        else
                        {
                            UpdatePreviewSelect(CurrentPlayPosition);
                        }
                    }

                    
                    var isMotionTracking = EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking();
                    EditingViewSolution.EditViewModel.TrackerViewModel.IsPlaying = (PlaybackState == PlaybackState.Playing);
                    
                    IsPreviewing = (PlaybackState == PlaybackState.Playing && !isMotionTracking) ? true : false;
                    // Stopping or pausing during motion tracking ends the tracking run. Finish is
                    // published, the tracker shape is made visible and editable (shape -1 changes
                    // only visibility), and the controls are re-enabled. A track with a
                    // non-Infinit default shape then shows its editable box.
                    if (((PlaybackState)e.Data == PlaybackState.Stopped || (PlaybackState)e.Data == PlaybackState.Paused)
                        )
                    {
                        if (isMotionTracking)
                        {
                            EditingSolution.GetEvent<MotionTrackerChangedEvent>().Publish(
                                           new MotionTrackerChangedEventArgs(MotionTrackerStatus.Finish, CurrentPlayPosition));
                            EditingViewSolution.PreivewView.UpdateTrackerShape(true, -1, true);
                            EditingViewSolution.PreivewView.MainPlayback.Enable(true);
                            IsTracking = false;
                        }
                        EditingViewSolution.EditViewModel.TrackerViewModel.IsPlaying = false;
                        EffectTrack selectEffectTrack = CurrentTimeline.SelectEffectTrack;
                        if (selectEffectTrack != null)
                        {
                            if (selectEffectTrack.DefaultShape != TLGeometry.Infinit)
                            {
                                ShowModifyArea();
                            }
                        }
                    }

                    // HWA can only be toggled while not playing.
                    EnableHWAButton(PlaybackState != PlaybackState.Playing);

                    // An intentional close that has reached Stopped shuts the player down, clears
                    // the file from the timeline, and frees the engine timeline. The Closed event
                    // follows and finishes the sequence.
                    if (_isClosingPlayer && PlaybackState == PlaybackState.Stopped)
                    {

                        EnableHWAButton(false);

                        if (_model != null)
                        {
                            (_model as MFPlayer).Shutdown();
                        }

                        if (CurrentTimeline != null)
                        {
                            CurrentTimeline.FileCleared();
                        }
                        if (CurrentTimeline.EngineTimeline != null)
                        {
                            CurrentTimeline.ReleaseEngineTimeline();
                        }
                    }
                    break;

                // On open, the player seeks to the remembered frame and selection is refreshed. A
                // progress-dialog call is queued; ShowProgressDialog opens a dialog only if none
                // exists.
                case PlaybackEvent.MediaOpened:
                    {
                        NVTrace.TraceOutput("MediaOpened");

                        long timestamp = RefTime.FrameCountToDuration(_currentSeekPosition, FrameRate);
                        _model.Seek(timestamp, false);
                        UpdatePreviewSelect(CurrentPlayPosition);

                        if (Environment.OSVersion.Version.Major < 6 && _isPrevPlaying)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(delegate { Play(); }));
                            _isPrevPlaying = false;
                        }

                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(delegate
                                                                                                   {
                                                                                                       ShowProgressDialog(false);
                                                                                                   }));
                    }
                    break;

                // On an intentional close, the follow-up is queued. After a decoder fallback, the
                // player is rebuilt on the same engine timeline with HWA on exactly when the error
                // was MmInithwDecfail. Otherwise the pending import proceeds through
                // FileImportedEvent.
                case PlaybackEvent.Closed:
                    NVTrace.TraceOutput("Player Closed");
                    if (_isClosingPlayer)
                    {
                        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                        {
                            _isClosingPlayer = false;
                            if (!String.IsNullOrEmpty(ProjectManager.Instance.CurVideoName))
                            {
                                if (_isChangeDecodingMode)
                                {
                                    _isChangeDecodingMode = false;
                                    Timeline timeline = (CurrentTimeline);
                                    if (timeline != null)
                                    {
                                        EngineTimeline engTimeline = timeline.EngineTimeline;
                                        if (engTimeline != null && !engTimeline.IsDisposed)
                                        {
                                            var tl = engTimeline.Timeline;
                                            if (tl != null)
                                            {
                                                (_model as MFPlayer).Initialize(tl, EditingSolution.TrackerOption.video.path, _trackingMethod);
                                                _isPlayerInited = true;

                                                if (_playbackPanel != null)
                                                {
                                                    Enable(true);
                                                    _isPlayerBinded = true;
                                                    (_model as MFPlayer).MoveTo((_playbackPanel as PlaybackPanel).SamplePlayer);
                                                    SetVOSPlayerMode(CurrentTimeline.TrackStep == TrackStep.Segement ? PlayerMode.Segement : PlayerMode.Effects);
                                                    EnableHWA(_curErrorCode == MFEditingErrorCode.MmInithwDecfail);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    EditingSolution.GetEvent<FileImportedEvent>().Publish(new FileImportedEventArgs());
                                }
                            }

                            // Resumes the frame manager's work thread paused by ClosePlayer, on
                            // both branches above.
                            FrameManager.Instance.StartWorkThreadForClosingPlayer();
                        }));
                    }

                    CurrentPlayPosition = 0;

                    break;

                case PlaybackEvent.Error_Unknown:
                    object err = e.Data;
                    if (err != null)
                    {
                        Exception exc = err as Exception;
                        if (exc != null)
                        {
                            // Exceptions thrown from CreateVideoMixingRenderer9 end the handling
                            // here, before the COM error code is examined.
                            if (exc.TargetSite.Name.Contains("CreateVideoMixingRenderer9"))
                            {
                                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(delegate
                                {
                                    if (!isReenter)
                                    {
                                        isReenter = true;
                                        isReenter = false;
                                    }
                                }));
                                return;
                            }
                        }

                        var ex = err as COMException;
                        if (ex != null)
                        {
                            // An invalid subtype defers a timeline reload to the next user action;
                            // a wrong-state error reopens the format immediately through
                            // UpdateFormat; every other code is ignored.
                            switch ((uint)ex.ErrorCode)
                            {
                                case 0x80040210:
                                    // VFW_E_INVALIDSUBTYPE
                                    _forceReloadTimeline = true;
                                    return;
                                case 0x80040217:
                                    // VFW_E_WRONG_STATE
                                    break;
                                default:
                                    return;
                            }
                            UpdateFormat();
                        }
                    }

                    break;
                case PlaybackEvent.NotEnoughPhysicalMemory:
                    NVTrace.DebugOutput("PlaybackEvent.NotEnoughPhysicalMemory");
                    break;
                case PlaybackEvent.PlayFinished:
                    break;
                case PlaybackEvent.ExportFinished:
                    break;
                
            }
        }

        /// <summary>
        /// Player events may arrive on another thread. They are handled inline when already on this
        /// object's dispatcher, and otherwise marshalled with a blocking Invoke, so the player
        /// waits until the event is processed.
        /// </summary>
        private void model_PlaybackEventHandler(object sender, PlaybackEventArgs e)
        {
            if (Dispatcher.CurrentDispatcher == Dispatcher)
            {
                HandlePlaybackEvent(sender, e);
            }
            else
            {
                Dispatcher.Invoke((Action)(() => HandlePlaybackEvent(sender, e)));
            }
        }

        /// <summary>
        /// Shows the track rectangle for a frame. It falls back to the track's default rectangle
        /// when the tracker has none there, and publishes whether a tracked object exists.
        /// </summary>
        public void UpdateTrackArea(long position)
        {  
            MotionTrackingTrack track = CurrentTimeline.SelectEffectTrack as MotionTrackingTrack;
            if(track != null)
            {
                NEEPro.TLRect rect = new NEEPro.TLRect();
                bool foundRect = track.MotionTrackerSeek(position, ref rect);
                HasTrackeObjectAtCurrentTime = CurrentTimeline.SelectEffectTrackCount == 1 ? foundRect : false;
                if (!foundRect)
                {
                    rect = track.DefaultRect; // is track item's rect
                }
                SetTrackArea(rect);
                TrackedRect = rect;
            }
        }

        private static bool isReenter = false;
        /// <summary>
        /// Moves the cursor to a frame reported by the player. The frame is clamped to the timeline
        /// duration, the selection is dropped once the cursor leaves its item, the time change is
        /// published, and the track box is shown, hidden or made editable depending on tracking
        /// results and playback state.
        /// </summary>
        private void UpdateCurrentPosition(long position)
        {
            if (PlaybackState == PlaybackState.Paused)
            {
                _currentSeekPosition = position;
            }

            if (position > CurrentTimeline.Duration)
            {
                position = CurrentTimeline.Duration;
            }
            _currentSeekPosition = position;

            // Notification runs when the frame differs from the bound position or when the
            // timeline's own CurrentTime lags behind, so the timeline cursor is resynchronized
            // even for an unchanged frame.
            if (Math.Abs(position - CurrentPlayPosition) > 0
                || (CurrentTimeline != null &&
                    CurrentTimeline.CurrentTime != CurrentPlayPosition))
            {
                CurrentPlayPosition = position;

                if(SelectedItem != null)
                {
                    // Item ranges are half-open: an item spanning frames 100 to 200 stays selected
                    // at 199 and is deselected at 200.
                    if(CurrentPlayPosition < SelectedItem.StartTime || CurrentPlayPosition >= SelectedItem.EndTime)
                    {
                        ClearSelectedItem();                            
                    }
                }

                // Publishing is suppressed while the timeline ignores cursor notifications, so a
                // cursor move that the timeline started is not echoed back to it.
                if (!EditingViewSolution.Manager.CurrentTimeline.IgnoreCursorNotify)
                {
                    EditingSolution.GetEvent<PlaybackTimeChangedEvent>().Publish(
                        new PlaybackTimeChangedEventArgs(PlaybackState, position));
                }
            }

            Timeline timeline = CurrentTimeline;
            if(timeline != null)
            {
                MotionTrackingTrack selectTrack = timeline.SelectEffectTrack as MotionTrackingTrack;
                if(selectTrack != null)
                {
                    NEEPro.TLRect rect = new NEEPro.TLRect();
                    bool foundRect = selectTrack.MotionTrackerSeek(position, ref rect);
                    bool shapeVisiable = selectTrack.DefaultShape == TLGeometry.Infinit;
                    bool isMotionTracking = EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking();
                    HasTrackeObjectAtCurrentTime = CurrentTimeline.SelectEffectTrackCount == 1 ? foundRect : false;
                    
                    // An empty track marks the property panel as having no valid items and expands
                    // the tracking options, so the user can start tracking.
                    if (selectTrack.Items.Count == 0)
                    {
                        EditingViewSolution.EditViewModel.PropertyViewModel.HasValidItems = false;
                        EditingViewSolution.EditViewModel.TrackerViewModel.IsTrackingOptionExpanded = true;
                    }
                    else
                    {
                        EditingViewSolution.EditViewModel.PropertyViewModel.HasValidItems = true;
                    }

                    // When the track's default shape is Infinit, the code below shows neither the
                    // tracking area nor the editable area.
                    if (foundRect)
                    {
                        if (!isMotionTracking)
                        {
                            SetTrackArea(rect);
                            TrackedRect = rect;

                            if (PlaybackState == PlaybackState.Playing)
                            {
                                // During playback, a track showing both its items and its effects
                                // hides the box, so the rendered effects are not covered.
                                if (timeline.SelectEffectTrack.IsItemsVisible && timeline.SelectEffectTrack.IsEffectsVisible)
                                {
                                    HideTrackingArea();
                                }
                                else
                                {
                                    if (!shapeVisiable)
                                    {
                                        ShowTrackingArea();
                                    }
                                }
                            }
                            else
                            {
                                if (!shapeVisiable)
                                {
                                    ShowModifyArea();
                                }
                            }                            
                        }
                    }
                    else
                    {
                        // With no tracked rectangle, the box is hidden during playback. When
                        // paused, the track's default rectangle is shown as editable, and a
                        // fixed-area track also reports it as TrackedRect.
                        if (PlaybackState == PlaybackState.Playing)
                        {
                            HideTrackingArea();
                        }
                        else
                        {
                            NEEPro.TLRect tRect = selectTrack.DefaultRect;
                            if (selectTrack.IsFixedArea)
                            {
                                TrackedRect = tRect;
                            }
                            SetTrackArea(tRect);
                            if (!shapeVisiable)
                            {
                                ShowModifyArea();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a change of selected tracks on the dispatcher. It marks the first selected track
        /// as highlighted only when several are selected, then, when not playing, rebuilds the
        /// overlays for the new selection.
        /// </summary>
        private void HandleMovieSelectedChangedEvent(MovieSelectedChangedEventArgs arg)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            Dispatcher.BeginInvoke((Action)(delegate
            {
                TimelineViewModel timelineVM = EditingViewSolution.EditViewModel.CurrentTimeline;

                // Example: three selected tracks highlight only index 0; a single selected track
                // is not highlighted.
                int trackCount = timelineVM.SelectTracks.Count;
                for (int i = 0; i < trackCount; i++)
                {
                    if (i == 0 && trackCount > 1)
                    {
                        timelineVM.SelectTracks[i].IsHighLight = true;
                    }
                    else
                    {
                        timelineVM.SelectTracks[i].IsHighLight = false;
                    }
                }

                if (PlaybackState != PlaybackState.Playing)
                {
                    if (_trackingMethod == TrackingMethod.Segement)
                    {
                        UpdateAreaActionItems();
                        UpdateVOSObject();
                    }
                    else
                    {
                        UpdateTrackArea(CurrentPlayPosition);
                        UpdatePreviewSelect(CurrentPlayPosition);
                    }
                }
            }));
        }

        /// <summary>
        /// A time change from the timeline is applied at background priority. The player seeks only
        /// if the time actually changed, and the overlays follow the new time when not playing.
        /// </summary>
        private void HandleMovieTimeShowChangedEvent(MovieTimeShowChangedEventArgs arg)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            if(_isSpeedChanging)
            {
                return;
            }

            Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(delegate()
                {
                    if (arg.NewTime != arg.OldTime)
                    {
                        Seek(arg.NewTime);
                    }
                    
                    if (PlaybackState != PlaybackState.Playing)
                    {
                        if (_trackingMethod == TrackingMethod.Segement)
                        {
                            UpdateAreaActionItems(arg.NewTime);
                        }
                        else
                        {
                            UpdatePreviewSelect(arg.NewTime);
                        }
                    }
                }));
        }

        /// <summary>
        /// Rebuilds selection overlays for a frame, but only when not playing, not in trim editing,
        /// and with a movie view present. Non-Segement tracking clears the selection first, and
        /// UpdatePreviewItems then restores it from the track's effect flags.
        /// </summary>
        internal void UpdatePreviewSelect(long curPos)
        {
            if (PlaybackState != PlaybackState.Playing)
            {
                if(EditingSolution.CurrentStatus == EditingStatus.TrimEdit)
                {
                    return;
                }

                if (EditingViewSolution.MovieView == null)
                {
                    return;
                }

                if (_trackingMethod == TrackingMethod.Segement)
                {
                    UpdateAreaActionItems(curPos);
                }
                else
                {
                    ClearSelectedItem();
                    UpdatePreviewItems(curPos);
                }
            }
        }
        
        /// <summary>
        /// A successful project load reopens the timeline so overlays match the loaded data.
        /// </summary>
        private void HandleEditingLoadEvent(EditingLoadedEventArgs arg)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            if (arg.Error != LoadError.HasError)
            {
                OpenTimeline(CurrentTimeline);
            }
        }

        /// <summary>
        /// Maps item edit events to seek behavior on the dispatcher. While a selection or position
        /// change is in progress, player time updates are muted, and the player seeks to the item's
        /// start when one is given. On completion it seeks to the timeline time and waits for that
        /// exact frame.
        /// </summary>
        private void HandleItemActionEvent(ItemActionEventArgs arg)
        {
            if (arg == null)
            {
                return;
            }

            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            Dispatcher.BeginInvoke((Action)(delegate()
            {
                switch (arg.Action)
                {
                    case ItemAction.SelectEffectChanging:
                        _isPreviewSeek = true;
                        break;

                    case ItemAction.SelectEffectChanged:
                        if (arg.StartPos >= 0)
                        {
                            Seek(arg.StartPos);
                        }
                        break;

                    case ItemAction.ItemPositionChanging:
                        if (!_isPreviewSeek)
                        {
                            _isPreviewSeek = true;
                        }
                        if (arg.StartPos >= 0)
                        {
                            Seek(arg.StartPos);
                        }
                        break;

                    case ItemAction.ItemPositionChanged:
                    case ItemAction.ItemTrimmed:
                        _isCuttingEnding = true;
                        Seek(CurrentTimeline.CurrentTime);
                        _isPreviewSeek = false;
                        break;
                }
            }));
        }

        private void HanldeItemAddedEvent(ItemAddedEventArgs arg )
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            Dispatcher.BeginInvoke(DispatcherPriority.Background,
            (Action) (delegate {
                if (arg.AddedItems != null && arg.AddedItems.Count > 0)
                {
                    VisualItem vs = arg.AddedItems[0].GetVirtualItem as VisualItem;

                }
            }));
        }

        /// <summary>
        /// Counts selected preview items and returns as soon as a second one is found.
        /// </summary>
        public bool IsEffectMultiSelect()
        {
            int effectItemCount = 0;
            foreach (var item in PreviewItems)
            {
                if (item.IsSelected)
                {
                    effectItemCount++;

                    if (effectItemCount >= 2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Selectable items whose half-open time range contains the cursor, in Index order. The
        /// query is deferred and is evaluated each time it is enumerated.
        /// </summary>
        internal IEnumerable<ItemPreviewViewModel> GetPreviewItemsAroundCursor()
        {
            return
                from item in PreviewItems
                where CurrentPlayPosition >= item.StartTime && CurrentPlayPosition < item.EndTime && item.IsSelectable
                orderby item.Index
                select item;
        }

        /// <summary>
        /// An audio format change on the shown timeline stops playback.
        /// </summary>
        private void OnAudioFormatChanged(Timeline timeline)
        {
            if (timeline != null && timeline == CurrentTimeline)
            {
                if (PlaybackState == PlaybackState.Playing)
                {
                    Stop();
                }
            }
        }

        /// <summary>
        /// Refreshes format bindings for any option change. When only the audio channel or sampling
        /// rate changed, with aspect, resolution and frame rate unchanged, playback is stopped
        /// through OnAudioFormatChanged.
        /// </summary>
        private void HandleMovieOptionChanged(MovieOptionChangedEventArgs args)
        {
            if (EditingSolution.TrackingMethod != _trackingMethod)
            {
                return;
            }

            OnPropertyChanged("RatioValue");            
            OnPropertyChanged("VideoWidth");
            OnPropertyChanged("VideoHeight");
            OnPropertyChanged("FrameRate");
            bool videoFormatChanged = args.OldSetting.AspectRatio != args.NewSetting.AspectRatio
                || args.OldSetting.Resolution != args.NewSetting.Resolution
                || args.OldSetting.FrameRate != args.NewSetting.FrameRate;
            if (!videoFormatChanged
                && (args.OldSetting.AudioChannel != args.NewSetting.AudioChannel
                    || args.OldSetting.SamplingRate != args.NewSetting.SamplingRate))
            {
                OnAudioFormatChanged(CurrentTimeline);
            }
        }

        internal void NotifySelectableChanged()
        {
            OnPropertyChanged("IsSelectMenuEnabled");
        }

        /// <summary>
        /// Brings the preview up to date: a deferred reload runs if not playing, and the frame is
        /// re-rendered unless a drag is in progress or the player has no timeline.
        /// </summary>
        internal void Flush()
        {
            if(
                _playbackState != PlaybackState.Playing && 
                _forceReloadTimeline)
            {
                OpenTimeline(CurrentTimeline);
            }

            if (_isPlayerInited && !_isPreviewSeek)
            {
                _model.Refresh();
            }
        }

        /// <summary>
        /// Reopens the timeline after a format change. Playback is paused first and, if it was
        /// playing, resumed through the dispatcher so play starts after the reopen has been
        /// processed. An empty timeline is left alone.
        /// </summary>
        internal void UpdateFormat()
        {            
            if (CurrentTimeline == null || CurrentTimeline.Duration <= 0)
                return;

            PlaybackState stat = PlaybackState;
            if (PlaybackState == PlaybackState.Playing)
            {
                Pause();
            }

            OpenTimeline(CurrentTimeline, true);

            if (PlaybackState.Playing == stat)
            {
                Dispatcher.BeginInvoke((Action)(delegate()
                    {
                        _model.Play();
                    }));
            }
        }

        internal void SaveVolume()
        {
            _oldVolume = _model.Volume;
        }

        internal void RestoreVolume()
        {
            _model.Volume = _oldVolume;
        }

        /// <summary>
        /// Plays at a shuttle speed with sound muted. It does nothing when the cursor is already at
        /// the end moving forward, or at 0 moving backward. A speed change pauses first and then
        /// restarts play; FinishShuttle restores normal speed.
        /// </summary>
        internal void Shuttle(double value)
        {
            if (_forceReloadTimeline)
            {
                OpenTimeline(CurrentTimeline);
            }

            if ((CurrentPlayPosition >= TotalDuration && value >= 0) ||
                (CurrentPlayPosition <= 0 && value <= 0))
                return;

            _model.Volume = 0;
            bool startPlay = PlaybackState != PlaybackState.Playing;
            if (_model.SpeedRatio != value)
            {
                Pause();
                startPlay = true;
                _model.SpeedRatio = value;
            }

            if (startPlay)
            {
                Play();
                ClearSelectedItem();
            }
        }

        /// <summary>
        /// Ends a shuttle by pausing and restoring a speed ratio of 1.0.
        /// </summary>
        internal void FinishShuttle()
        {
            if (PlaybackState != PlaybackState.Paused)
            {
                Pause();
            }

            if (_model.SpeedRatio != 1.0)
            {
                _model.SpeedRatio = 1.0;
            }
        }

        /// <summary>
        /// Numeric aspect ratio for a format. Example: a custom 21:9 gives 21 / 9 ≈ 2.333;
        /// unrecognized values keep the default ratio.
        /// </summary>
        internal static double ConvertRatioToDouble(TimelineVideoFormat vFormat)
        {
            var ratio = PreviewSizeConst.DefaultRatio;
            switch (vFormat.AspectRatio)
            {
                case AspectRatio.SixteenNine:
                    ratio = 16.0 / 9.0;
                    break;
                case AspectRatio.FourThree:
                    ratio = 4.0 / 3.0;
                    break;
                case AspectRatio.TwoOne:
                    ratio = 2.0;
                    break;
                case AspectRatio.Custom:
                    ratio = (double)vFormat.CustomAspectRatio.Width / (double)vFormat.CustomAspectRatio.Height;
                    break;
            }

            return ratio;
        }

        #region TVFormat Convert Functions

        /// <summary>
        /// Returns width or height for the TV formats: 720x480 for NTSC DV and 720x576 for PAL. Any
        /// other format gives 1.
        /// </summary>
        private int ConvertTVFormatToInt(SampleFormat format, bool widthNotHeight)
        {
            switch (format)
            {
                case SampleFormat.NTSC_DV:
                    if(widthNotHeight)
                        return 720;
                    return 480;
                case SampleFormat.PAL_DV:
                case SampleFormat.PAL_NTSC:
                    if(widthNotHeight)
                        return 720;
                    return 576;
            }

            return 1;
        }

        #endregion

        /// <summary>
        /// Saves a frame to the configured snapshot folder under the first free numbered name, such
        /// as &lt;name&gt;000001.png, then 000002 and so on. A missing folder or null frame saves
        /// nothing.
        /// </summary>
        private void SavePicture(BitmapFrame frame)
        {
            if (frame == null)
            {
                return;
            }

            long picNumber = 0;
            string extension = string.Format(".{0}", EditingSolution.Configuration.Editing.SavePictureFormat.ToString().ToLower());
            string path = EditingSolution.Configuration.Editing.SavePictureDirectory;
            string preferredFileName = Strings.EditingUISnapshotFileName;
            
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists)
            {
                return;
            }

            do
            {
                ++picNumber;
                // D6 pads the counter to six digits, so 7 becomes 000007.
                string uniqueName = string.Format("{0}{1}{2}{3}{4}", path, Path.DirectorySeparatorChar, preferredFileName, picNumber.ToString("D6"), extension);

                try
                {
                    FileInfo fi = new FileInfo(uniqueName);
                    if (fi.Exists)
                    {
                        // Inside a do-while, continue jumps to the loop condition, so the next
                        // number is tried.
                        continue;
                    }
                    else
                    {
                        BitmapEncoder encoder = null;
                        switch (EditingSolution.Configuration.Editing.SavePictureFormat)
                        {
                            case SavedPictureFormat.Jpeg:
                                encoder = new JpegBitmapEncoder();
                                break;
                            case SavedPictureFormat.Png:
                                encoder = new PngBitmapEncoder();
                                break;
                            case SavedPictureFormat.Tiff:
                                encoder = new TiffBitmapEncoder();
                                break;
                            case SavedPictureFormat.Gif:
                                encoder = new GifBitmapEncoder();
                                break;
                            default:
                                encoder = new BmpBitmapEncoder();
                                break;
                        }
                        using (FileStream stream = new FileStream(uniqueName, FileMode.Create))
                        {
                            encoder.Frames.Add(frame);
                            encoder.Save(stream);
                        }

                        if (File.Exists(uniqueName))
                        {
                            this.Dispatcher.Invoke(new Action(() => 
                            { 
                            }));
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                // After the first free name, whether the write succeeded or threw, the search
                // ends.
                break;
            }
            while (picNumber < Int64.MaxValue);
        }
        
        /// <summary>
        /// Stops whichever tracker is running. Segement tracking goes through the player's VOS
        /// call; rectangle tracking also redraws the overlay without tracking mode.
        /// </summary>
        public void StopMotionTracking()
        {
            if (_trackingMethod == TrackingMethod.Segement)
            {
                (_model as MFPlayer).StopVosTracking();
                return;
            }
            
            _model.StopMotionTracking();
            if (updator != null)
                (updator as CropVideoOverlayControl).SelfRefresh(false);
        }
        
        #region IPlaybackController Implementation

        /// <summary>
        /// Seeks the player to a frame or, with tracking set, starts tracking from it. A pending
        /// reload runs first, and calls during a player close are ignored. The two special negative
        /// frame values step one frame forward or back.
        /// </summary>
        public void Seek(long frameIndex, bool tracking = false)
        {
            if (_isClosingPlayer)
                return;

            if (_forceReloadTimeline)
            {
                OpenTimeline(CurrentTimeline);
            }

            if (tracking)
            {
                // Tracking cannot start on the frame equal to the duration, so it starts one
                // earlier: with a duration of 300, a request at 300 tracks from 299.
                if (frameIndex == EditingViewSolution.EditViewModel.CurrentTimeline.Duration)
                {
                    --frameIndex;
                }

                if (_trackingMethod != TrackingMethod.Segement)
                {
                    if (updator != null)
                        (updator as CropVideoOverlayControl).SelfRefresh(true);
                    long timestamp = RefTime.FrameCountToDuration(frameIndex, FrameRate);

                    bool autoTrack = (EditingViewSolution.EditViewModel.TrackerViewModel.TrackMode == TrackMode.Auto);
                    TrackerType type = TrackerType.Track_Forward;
                    // TrackingType None leaves the forward tracker type in place.
                    switch (EditingViewSolution.EditViewModel.CurrentTimeline.TrackingType)
                    {
                        case TrackingType.TrackingBackward:
                            type = TrackerType.Track_Backward;
                            break;

                        case TrackingType.TrackingBackwardOneFrame:
                            type = TrackerType.Track_Backward_One_Frame;
                            break;

                        case TrackingType.TrackingAll:
                            type = TrackerType.Track_Both;
                            break;

                        case TrackingType.TrackingForward:
                            type = TrackerType.Track_Forward;
                            break;

                        case TrackingType.TrackingForwardOneFrame:
                            type = TrackerType.Track_Forward_One_Frame;
                            break;

                        case TrackingType.FaceTracking:
                            type = TrackerType.Track_Without_Perspective;
                            break;

                        case TrackingType.None:
                            break;

                    }

                    _model.StartTracking(timestamp, type);
                    IsTracking = true;
                    _startTracking = tracking;

                    ShowTrackingArea();
                    // Manual mode polls the tracked box every 5 ms through the timer and animates
                    // the first selected track. Auto mode shows a progress dialog instead.
                    if (!autoTrack)
                    {
                        if (timeTrackingROITimer == null)
                        {
                            timeTrackingROITimer = new DispatcherTimer();
                            timeTrackingROITimer.Interval = TimeSpan.FromMilliseconds(5);
                            timeTrackingROITimer.Tick += new EventHandler(timeTrackingTimer_Tick);
                        }
                        timeTrackingROITimer.Start();
                        foreach (var trackViewModel in EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks())
                        {
                            if (trackViewModel.IsSelected)
                            {
                                trackViewModel.BeginAnimation();
                                break;
                            }
                        }
                    }
                    else
                    {
                        ShowProgressDialog(false);
                    }
                }
                else
                {
                    long timestamp = RefTime.FrameCountToDuration(frameIndex, FrameRate);
                    
                    // For Segement, one-frame modes move the start by one frame in their
                    // direction. Example: forward one frame from 10 starts at 11 when 10 is below
                    // TotalDuration; backward one frame from 0 stays at 0.
                    bool trackOneFrame = false;
                    VosTrackerType type = VosTrackerType.Forward;
                    switch (EditingViewSolution.EditViewModel.CurrentTimeline.TrackingType)
                    {
                        case TrackingType.TrackingBackward:
                            type = VosTrackerType.Backward;
                            break;

                        case TrackingType.TrackingBackwardOneFrame:
                            type = VosTrackerType.Backward;
                            if (frameIndex > 0)
                            {
                                timestamp = RefTime.FrameCountToDuration(--frameIndex, FrameRate);
                            }
                            trackOneFrame = true;
                            break;

                        case TrackingType.TrackingAll:
                            type = VosTrackerType.Bidirectional;
                            break;

                        case TrackingType.TrackingForwardOneFrame:
                            trackOneFrame = true;
                            if (frameIndex < TotalDuration)
                            {
                                timestamp = RefTime.FrameCountToDuration(++frameIndex, FrameRate);
                            }
                            break;
                        
                        case TrackingType.None:
                            break;
                    }

                    // VOS tracking needs a live engine timeline. It also registers this object to
                    // receive tracker errors through OnError.
                    EngineTimeline engTimeline = CurrentTimeline?.EngineTimeline;
                    if (engTimeline != null && !engTimeline.IsDisposed)
                    {
                        (_model as MFPlayer).StartVosTracking(timestamp, type, trackOneFrame, engTimeline.GPUInput);
                        (_model as MFPlayer).SetVosTrackerEvent(this);
                        IsTracking = true;

                    }
                }
            }
            else
            {
                if (_model != null)
                {
                    // InvalidFrameIndex means no target and is ignored. The seek passes true where
                    // the paused and tracking seeks above pass false.
                    if (frameIndex != InvalidFrameIndex)
                    {
                        if (frameIndex == -241)
                        {
                            SeekToNextFrame();
                        }
                        else if (frameIndex == -240)
                        {
                            SeekToPreviousFrame();
                        }
                        else
                        {
                            long timestamp = RefTime.FrameCountToDuration(frameIndex, FrameRate);
                            _model.Seek(timestamp, true);
                        }
                    }
                }
            }
        }

        internal void SeekToNextFrame()
        {
            SeekFrames(1);
        }

        internal void SeekToPreviousFrame()
        {
            SeekFrames(-1);
        }

        /// <summary>
        /// Moves by a frame offset when the result lies within 0 to TotalDuration inclusive.
        /// Example: from frame 0, an offset of -1 gives -1 and is ignored.
        /// </summary>
        private void SeekFrames(long frameCount)
        {
            long position = CurrentPlayPosition + frameCount;
            if (position < 0 || position > TotalDuration)
            {
                return;
            }

            Seek(position);
        }

        /// <summary>
        /// Seeks to the nearest cut after the cursor among all tracks and their attached audio
        /// tracks. Items not yet ended contribute their start if it lies ahead, otherwise their
        /// end. Example: with items 0-100 and 100-250 and the cursor at 40, the candidates are 100
        /// and 100, so the seek goes to 100.
        /// </summary>
        private void SeekToNextEdit()
        {
            var cutPoints =
                (from track in CurrentTimeline.ReadOnlyTracks.Select((track) => track).Union(
                     from vTrack in CurrentTimeline.ReadOnlyTracks
                     where vTrack is VideoTrack && (vTrack as VideoTrack).AudioTrack != null
                     select (vTrack as VideoTrack).AudioTrack)
                 from item in track.ReadOnlyItems
                 where item.StartTime + item.Duration > CurrentPlayPosition
                 select (item.StartTime > CurrentPlayPosition ? item.StartTime : item.StartTime + item.Duration));
            if (cutPoints.Count() > 0)
            {
                Seek(cutPoints.Min());
            }
        }

        /// <summary>
        /// Seeks to the nearest cut before the cursor, using the later of the cursor and the
        /// timeline time. Each earlier-starting item contributes its start if it reaches the
        /// cursor, otherwise its end. Example: with items 0-100 and 100-250, the cursor at 150
        /// gives 100, and at 100 gives 0.
        /// </summary>
        private void SeekToPreviousEdit()
        {
            var tracks = CurrentTimeline.ReadOnlyTracks.Select((track) => track).Union(
                from vTrack in CurrentTimeline.ReadOnlyTracks
                where vTrack is VideoTrack && (vTrack as VideoTrack).AudioTrack != null
                select (vTrack as VideoTrack).AudioTrack);

            long currentPosition = CurrentPlayPosition;
            if ((CurrentTimeline != null) && (CurrentTimeline.CurrentTime > currentPosition))
            {
                currentPosition = CurrentTimeline.CurrentTime;
            }

            var cutPoints = tracks.SelectMany(track =>
                from item in track.ReadOnlyItems
                where item.StartTime < currentPosition
                select (item.StartTime + item.Duration >= currentPosition ? item.StartTime : item.StartTime + item.Duration));
               
            if (cutPoints.Count() > 0)
            {
                Seek(cutPoints.Max());
            }
        }

        private void SeekToFirstFrame()
        {
            Seek(0);
        }

        private void SeekToLastFrame()
        {
            // A non-positive duration seeks to frame 0.
            Seek(_totalDuration > 0 ? _totalDuration : 0);
        }
        
        public void StartSeek()
        {
            NotifySliderSeek(true);
        }

        public void FinishSeek()
        {
            NotifySliderSeek(false);
        }
        #endregion

        /// <summary>
        /// Announces slider drags: StartSliderSeek on start, and SliderSeek when seeking finishes.
        /// </summary>
        private void NotifySliderSeek(bool isSeeking)
        {
            if (isSeeking)
            {
                EditingSolution.GetEvent<PreviewSliderSeekEvent>().Publish(
                    new PreviewSliderSeekEventArgs(PreviewSliderSeekAction.StartSliderSeek));
            }
            else
            {
                EditingSolution.GetEvent<PreviewSliderSeekEvent>().Publish(
                    new PreviewSliderSeekEventArgs(PreviewSliderSeekAction.SliderSeek));
            }
        }

        /// <summary>
        /// True only when a selected item exists and the list contains it.
        /// </summary>
        public bool ContainsSelectedItem(List<ItemPreviewViewModel> items)
        {
            ItemPreviewViewModel selectedItem = SelectedItem;
            return (selectedItem != null) && (items != null) && (items.Count > 0) && items.Contains(selectedItem);
        }
        /// <summary>
        /// Restores the last removed effect through the overlay control, when effect operations are
        /// allowed and an overlay control is attached.
        /// </summary>
        public void UndoEffectDelete()
        {
            if (!IsEffectOperationAvailable())
            {
                return;
            }

            if (updator != null)
            {
                (updator as CropVideoOverlayControl).UndoRemove();
            }
        }

        /// <summary>
        /// Removes every selected preview item and its effect as one undo step. The selection is
        /// copied to a list first, because removing from PreviewItems while enumerating it would
        /// throw. Nothing happens without an overlay control.
        /// </summary>
        public void DeleteSelectEffect()
        {
            if (SelectedItem != null)
            {    
                SelectedItem = null;
                if (updator != null)
                {
                    IList<ItemPreviewViewModel> list = new List<ItemPreviewViewModel>();
                    foreach (var item in PreviewItems)
                    {
                        if (item.IsSelected)
                            list.Add(item);
                    }
                    
                    History.Start("Remove attached effect", EditingViewSolution.OnTimelineChanged);
                    while (list.Count > 0)
                    {
                        var itemRemove = list[0];
                        list.RemoveAt(0);
                        PreviewItems.Remove(itemRemove);
                        itemRemove.RemoveEffect();
                    }
                    
                    History.Commit();
                }
            }
        }

        /// <summary>
        /// Effect edits are refused while several items are selected, or when the selected
        /// motion-tracking track has neither a tracked rectangle nor a fixed area at the last seek
        /// position. There the effects would have nothing to attach to.
        /// </summary>
        public bool IsEffectOperationAvailable()
        {
            if (IsEffectMultiSelect())
            {
                return false;
            }
            MotionTrackingTrack selectTrack = CurrentTimeline.SelectEffectTrack as MotionTrackingTrack;
            if (selectTrack != null)
            {
                NEEPro.TLRect rect = new NEEPro.TLRect();
                if (!selectTrack.MotionTrackerSeek(_currentSeekPosition, ref rect)
                    && !selectTrack.FixedAreaTrackerSeek(_currentSeekPosition))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A selected text effect reports its scale; anything else reports 1 by 1.
        /// </summary>
        public Point GetCurrentTextScale()
        {
            if (SelectedItem != null && SelectedItem.IsTextEffect())
            {
                return new Point(SelectedItem.ScaleHorizontal, SelectedItem.ScaleVertical);
            }
            return new Point(1, 1);
        }


        public void SetCurrentTextScale(Point scaleValue)
        {
            if (SelectedItem != null && SelectedItem.IsTextEffect())
            {
                SelectedItem.SetScaleX(scaleValue.X);
                SelectedItem.SetScaleY(scaleValue.Y);
            }
        }        

        public void CopyCurrentEffect()
        {
            InternalCopyEffect();
        }

        /// <summary>
        /// Copies the given item, or else the first selected preview item, into the clipboard when
        /// effect operations are allowed.
        /// </summary>
        public void InternalCopyEffect(ItemPreviewViewModel copyItem = null)
        {
            if (!IsEffectOperationAvailable())
            {
                return;
            }

            if (copyItem == null)
            {
                foreach (var item in PreviewItems)
                {
                    if (item.IsSelected)
                    {
                        CopyEffectItem.copyAttributes(item);                    
                        break;
                    }
                }
            }
            else
            {
                CopyEffectItem.copyAttributes(copyItem);
            }
            OnPropertyChanged("IsCopyEffectEnable");
        }
        
        /// <summary>
        /// Shortcut paste goes through the overlay control, which pastes with a small offset; see
        /// PasteEffect.
        /// </summary>
        public void PasteCurrentEffect()
        {
            if (updator != null)
            {
                (updator as CropVideoOverlayControl).PasteLastItem(PasteEffectOption.ShortcutPaste);
            }
        }

        public void TopCurrentEffect()
        {
            if (!IsEffectOperationAvailable())
            {
                return;
            }

            foreach (var item in PreviewItems)
            {
                if (item.IsSelected)
                {
                    item.MoveEffectTop();
                    break;
                }
            }
        }

        public void BottomCurrentEffect()
        {
            if (!IsEffectOperationAvailable())
            {
                return;
            }
            foreach (var item in PreviewItems)
            {
                if (item.IsSelected)
                {
                    item.MoveEffectBottom();
                    break;
                }
            }
        }
        
        /// <summary>
        /// Toggles the selected clip art's horizontal flip between 0 and 1 inside one undo step;
        /// any other flip value is left as it is.
        /// </summary>
        public void HorizontalFlipEffect()
        {
            if (!IsEffectOperationAvailable())
            {
                return;
            }
            if (SelectedItem != null && SelectedItem.IsClipArt())
            {
                History.Start("HorizontalFlipEffect", EditingViewSolution.OnTimelineChanged);
                int value = SelectedItem.FlipHorizontal;
                if (value == 1)
                {
                    SelectedItem.SetFlipX(0);
                }
                else if (value == 0)
                {
                    SelectedItem.SetFlipX(1);
                }
                History.Commit();
            }
 
        }

        public void VerticalFlipEffect()
        {
            if (!IsEffectOperationAvailable())
            {
                return;
            }
            if (SelectedItem != null && SelectedItem.IsClipArt())
            {
                History.Start("VerticalFlipEffect", EditingViewSolution.OnTimelineChanged);
                int value = SelectedItem.FlipVertical;
                if (value == 1)
                {
                    SelectedItem.SetFlipY(0);
                }
                else if (value == 0)
                {
                    SelectedItem.SetFlipY(1);
                }
                History.Commit();
            }
        }
        /// <summary>
        /// Adds the same rotation angle to every selected item, then refreshes the preview.
        /// </summary>
        public void ClockWiseEffectItem(double angle)
        {
            if (!IsEffectOperationAvailable())
            {
                return;
            }

            foreach (var item in PreviewItems)
            {
                if (item.IsSelected)
                {
                    item.AddRotateAngle(angle);
                }
            }

            Refresh();
        }

        /// <summary>
        /// Without a selected clip art, with a text effect selected or with several items selected,
        /// a new centered clip art is added. A selected clip art is replaced instead, keeping its
        /// attributes, z-order and on-screen diagonal size, all inside one undo step.
        /// </summary>
        public void UpdateSelectedClipArtUrl(string url)
        {
            if (SelectedItem == null || SelectedItem.IsTextEffect() || IsEffectMultiSelect())
            {               
                History.Start("Add clip art", EditingViewSolution.OnTimelineChanged);
                CreateNewClipArtItem(url, PasteEffectOption.KeepInCenter);
                History.Commit();
            }
            else
            {
                if (SelectedItem.IsClipArt())
                {
                    ItemPreviewViewModel item = SelectedItem;
                    double preDiaLength = Math.Sqrt(item.EffectWidth * item.EffectWidth + item.EffectHeight * item.EffectHeight);
                    
                    EffectAttributes attributes = new EffectAttributes();
                    attributes.copyAttributes(SelectedItem);
                    attributes.ResetScale();

                    History.Start("Add clip art", EditingViewSolution.OnTimelineChanged);
                    ItemPreviewViewModel newItem = CreateNewClipArtItem(url, PasteEffectOption.KeepInCenter);
                    attributes.pasteAttributes(newItem, 0, 0, false);
                    newItem.CopyBelow(item);

                    double curDialLength = Math.Sqrt(newItem.EffectWidth * newItem.EffectWidth + newItem.EffectHeight * newItem.EffectHeight);

                    // Example: replacing a 100x100 item (diagonal 141.4) with a 200x100 image
                    // (diagonal 223.6) gives a factor of 1.58. Dividing both scales by it brings
                    // the diagonal back to about 141.4.
                    double factor = curDialLength / preDiaLength;
                    newItem.ScaleHorizontal /= factor;
                    newItem.ScaleVertical /= factor;
                    newItem.EffectZIndex = item.EffectZIndex;
                    item.RemoveEffect();
                    History.Commit();
                }
            }
        }

        public void MoveAllSelectedEffect(double offsetX, double offsetY)
        {
            foreach (var item in PreviewItems)
            {
                if (item.IsSelected)
                {
                    item.MoveX(offsetX);
                    item.MoveY(offsetY);
                }
            }
        }

        public void DrawAdornRectForClipArt(Point point, string uri)
        {
            if (updator != null)
            {
                (updator as CropVideoOverlayControl).DrawAdornRect(point, uri);
            }
        }

        /// <summary>
        /// Adds clip art to the selected motion-tracking track and wraps it in a selected preview
        /// item. The item is placed at the mouse (DropPlace) or at the frame center (KeepInCenter).
        /// Returns null if no motion-tracking track is selected or no effect track is selected.
        /// </summary>
        public ItemPreviewViewModel CreateNewClipArtItem(string clipArtUrl,
            PasteEffectOption option = PasteEffectOption.DropPlace)
        {
            MotionTrackingTrack track = CurrentTimeline.SelectEffectTrack as MotionTrackingTrack;
            if (track == null)
            {
                return null;
            }

            EffectItem effect = track.AddClipArt(clipArtUrl);
            Track selTrack = null;
            foreach (Track trackBase in CurrentTimeline.ReadOnlyTracks)
            {
                // Without a break, the last selected effect track in track order is the one used.
                if (trackBase is EffectTrack && trackBase.IsSelected)
                {
                    selTrack = trackBase;
                }
            }

            ItemPreviewViewModel item = null;
            if (selTrack != null)
            {
                item = new ItemPreviewViewModel(effect, selTrack, this, true);
                item.IsSelected = true;
                // Index is assigned before the item is added, so it equals the count before the
                // addition minus one.
                item.Index = PreviewItems.Count - 1;

                double surfaceWidth = (_playbackPanel as PlaybackPanel).SamplePlayer.ActualWidth;
                double surfaceHeight = (_playbackPanel as PlaybackPanel).SamplePlayer.ActualHeight;

                if (option == PasteEffectOption.DropPlace)
                {
                    // The position is replaced by the screen mouse position in pixels. Subtracting
                    // the player's screen origin and dividing by the DPI scale gives
                    // device-independent units: at 1.5 scale, 300 pixels right of the origin
                    // becomes 200.
                    Point pnt = System.Windows.Input.Mouse.GetPosition((_playbackPanel as PlaybackPanel).SamplePlayer);
                    pnt.X = (double) System.Windows.Forms.Control.MousePosition.X;
                    pnt.Y = (double) System.Windows.Forms.Control.MousePosition.Y;

                    Point absPoint = (_playbackPanel as PlaybackPanel).SamplePlayer.PointToScreen(new Point(0, 0));
                    pnt.X -= absPoint.X;
                    pnt.Y -= absPoint.Y;

                    pnt.X /= _dpiX;
                    pnt.Y /= _dpiY;

                    double itemLeft = _cropSettings.Crop.Left;
                    double itemTop = _cropSettings.Crop.Top;
                    double itemWidth = _cropSettings.SourceResolution.Horizontal - _cropSettings.Crop.Left -
                                       _cropSettings.Crop.Right;
                    double itemHeight = _cropSettings.SourceResolution.Vertical - _cropSettings.Crop.Top -
                                        _cropSettings.Crop.Bottom;
                    double w = EffectWidthToUI(itemWidth / 2 + itemLeft);
                    double h = EffectHeightToUI(itemHeight / 2 + itemTop);

                    // The offset is measured from the centre of the crop box in UI units. Example:
                    // on an 800-wide surface with the box centre at 400 and a drop at 600, the
                    // offset is 200; adding a half-width of 50 gives PositionValueX = 250 / 800 =
                    // 0.3125.
                    double translationX = pnt.X - w;
                    double translationY = pnt.Y - h;

                    item.PositionValueX =
                        (EffectWidthToUI(item.ItemWidth/2) + translationX)/surfaceWidth;
                    item.PositionValueY =
                        (EffectHeightToUI(item.ItemHeight/2) + translationY)/surfaceHeight;
                }

                else if (option == PasteEffectOption.KeepInCenter)
                {                    
                    double itemLeft = _cropSettings.Crop.Left;
                    double itemTop = _cropSettings.Crop.Top;
                    double itemWidth = _cropSettings.SourceResolution.Horizontal - _cropSettings.Crop.Left -
                                       _cropSettings.Crop.Right;
                    double itemHeight = _cropSettings.SourceResolution.Vertical - _cropSettings.Crop.Top -
                                        _cropSettings.Crop.Bottom;
                    double w = EffectWidthToUI(itemWidth / 2 + itemLeft);
                    double h = EffectHeightToUI(itemHeight / 2 + itemTop);

                    double translationX = surfaceWidth/2 - w;
                    double translationY = surfaceHeight/2 - h;

                    item.PositionValueX = (translationX)/surfaceWidth;                    
                    item.PositionValueY = (translationY)/surfaceHeight;
                }

                // Items on hidden tracks are created but not added to the visible preview list.
                if (selTrack.IsItemsVisible)
                {
                    PreviewItems.Add(item);
                }

                (updator as CropVideoOverlayControl).CleanAdornRect();
                
                item.ItemLinkedTrack.IsItemsVisible = selTrack.IsItemsVisible;
                UnSelectAllButThis(item);
            }

            return item;
        }

        /// <summary>
        /// True while the selected text effect has its editor open.
        /// </summary>
        public bool IsTextEditingProcessing {
            get
            {
                if (SelectedItem != null && SelectedItem.IsTextEffect() && SelectedItem.CurrentStatus == EditStatus.Open) {
                    return true;
                }
                return false;
            }
        }

        public void CancelTextEditingProcessing() {
            if (SelectedItem != null && SelectedItem.IsTextEffect()) {
                SelectedItem.CurrentStatus = EditStatus.Close;
            }
        }

        /// <summary>
        /// Makes an item that is already in PreviewItems the selection, pausing playback first.
        /// PreviewSelectedChangedEvent is published only when the selected item's ID actually
        /// changes.
        /// </summary>
        public void RefreshSelectedItem(ItemPreviewViewModel item)
        {
            if (!PreviewItems.Contains(item))
                return;

            if (PlaybackState == PlaybackState.Playing)
            {
                Pause();
            }
            
            var previous = SelectedItem;
            ClearSelectedItem();
            SelectedItem = item;
            item.IsSelected = true;

            if (previous == null || previous.ItemID != item.ItemID)
            {
                EditingSolution.GetEvent<PreviewSelectedChangedEvent>().Publish(
                    new PreviewSelectedChangedEventArgs(item.ItemID));
            }
        }

        internal void ClearSelectedItem()
        {
            if (SelectedItem != null)
            {
                SelectedItem = null;
            }
        }

        /// <summary>
        /// Disposes items from the end and then clears the list; an empty list is not cleared,
        /// avoiding a needless collection notification.
        /// </summary>
        private void ClearPreviewItems()
        {
            for (int i = PreviewItems.Count - 1; i >= 0; i--)
            {
                PreviewItems[i].Dispose();
            }

            if (PreviewItems.Count > 0)
            {
                PreviewItems.Clear();
            }
        }

        /// <summary>
        /// For the Segement method, disposes and clears the area-action tags; for other methods it
        /// returns at once, because AreaActions is null there.
        /// </summary>
        private void ClearAreaActionItems()
        {
            if (_trackingMethod != TrackingMethod.Segement)
            {
                return;
            }
            for (int i = AreaActions.Count - 1; i >= 0; i--)
            {
                AreaActions[i].Dispose();
            }

            if (AreaActions.Count > 0)
            {
                AreaActions.Clear();
            }
        }

        public EffectItem GetTopTrackBottomEffect()
        {
            return CurrentTimeline.TopSelectEffectItem;
        }

        /// <summary>
        /// Finds the hidden effect with the highest ZIndex on the selected motion-tracking track.
        /// The initial bound is far below any expected ZIndex, so the first effect always
        /// qualifies; this search does not check IsEditableInPreview.
        /// </summary>
        public EffectItem GetTopEditableEffect()
        {
            EffectItem effectItem = null;
            int maxZIndex = -210000000;
            MotionTrackingTrack tTrack = CurrentTimeline.SelectEffectTrack as MotionTrackingTrack;

            if (tTrack != null)
            {
                foreach (EffectItem iTerTem in tTrack.HiddenEffects)
                {
                    if (iTerTem.ZIndex > maxZIndex)
                    {
                        effectItem = iTerTem;
                        maxZIndex = iTerTem.ZIndex;
                    }
                }
            }           
            return effectItem;
        }

        /// <summary>
        /// Tells every preview item that z-order changed so its display order can update.
        /// </summary>
        public void NotifyPreviewItemsZIndexChanged()
        {
            foreach (var pview in PreviewItems)
            {
                pview.ZIndexChanged();
            }
        }
        
        /// <summary>
        /// Finds the editable hidden effect with the lowest ZIndex; null if the track has none or
        /// no motion-tracking track is selected.
        /// </summary>
        public EffectItem GetBottomEditableEffect()
        {
            EffectItem effectItem = null;
            int minZIndex = 210000000;
            MotionTrackingTrack tTrack = CurrentTimeline.SelectEffectTrack as MotionTrackingTrack;

            if (tTrack != null)
            {
                foreach (EffectItem iTerTem in tTrack.HiddenEffects)
                {
                    if (iTerTem.IsEditableInPreview)
                    {
                        if (iTerTem.ZIndex < minZIndex)
                        {
                            effectItem = iTerTem;
                            minZIndex = iTerTem.ZIndex;
                        }
                    }
                }
            }
            return effectItem;
        }

        /// <summary>
        /// Rebuilds the preview items for a frame from the selected motion-tracking track's
        /// editable effects, in ZIndex order. The list is replaced only when its sequence of
        /// ItemIDs changed; otherwise the existing items just update their properties. Does nothing
        /// for Segement or before the playback grid exists.
        /// </summary>
        internal void UpdatePreviewItems(long curPos = InvalidFrameIndex)
        {
            if (_trackingMethod == TrackingMethod.Segement)
            {
                return;
            }

            if(FrameworkElementExtension.FindChildByName(_editPreview, "PlaybackGrid") != null)
            {      
                if (curPos < 0 )
                {
                    curPos = CurrentPlayPosition;
                }

                bool parsed = false;
                List<ItemPreviewViewModel> items = new List<ItemPreviewViewModel>();
                Track track = CurrentTimeline.SelectEffectTrack;

                if (track != null)
                {
                    int index = CurrentTimeline.ReadOnlyTracks.IndexOf(track);

                    MotionTrackingTrack mTrack = track as MotionTrackingTrack;                        
                    if (mTrack != null)
                    {
                        NEEPro.TLRect rect = new NEEPro.TLRect();
                        bool foundRect = mTrack.MotionTrackerSeek(curPos, ref rect);
                        HasTrackeObjectAtCurrentTime = CurrentTimeline.SelectEffectTrackCount == 1 ? foundRect : false;
                        // Effects are built when a tracked rectangle exists or the track has a
                        // fixed area. A fixed-area track lists them only where
                        // FixedAreaTrackerSeek succeeds for the frame.
                        if (foundRect || mTrack.IsFixedArea)
                        {
                            bool shouldParse = true;
                            if (mTrack.IsFixedArea)
                            {
                                shouldParse = mTrack.FixedAreaTrackerSeek(curPos);
                            }

                            foreach (EffectItem effect in mTrack.HiddenEffects.Cast<EffectItem>().OrderBy((e) => e.ZIndex).ToList())
                            {
                                if (effect.IsEditableInPreview)
                                {
                                    ItemPreviewViewModel item = new ItemPreviewViewModel(effect, track, this, false);
                                    item.IsSelected = effect.IsSelected;
                                    item.Index = index;

                                    if (mTrack.IsItemsVisible && shouldParse)
                                    {
                                        items.Add(item);
                                    }

                                    if (item.IsSelected)
                                    {
                                        SelectedItem = item;
                                    }
                                }
                            }
                        }
                    }
                }

                // Example: items [A, B] against current [A, B] keep the old view models; [A, C] or
                // [A] against [A, B] forces a rebuild.
                if (items.Count == PreviewItems.Count)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].ItemID != PreviewItems[i].ItemID)
                        {
                            parsed = true;
                            break;
                        }
                    }
                }
                else
                {
                    parsed = true;
                }

                if (parsed)
                {
                    ClearSelectedItem();
                    ClearPreviewItems();

                    int count = 0;
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].IsSelected)
                        {
                            count++;
                            if (SelectedItem == null)
                            {
                                SelectedItem = items[i];
                            }
                        }

                        PreviewItems.Add(items[i]);
                    }

                    // After undo or redo, when several items are selected, the selection is
                    // reduced to the first item.
                    if (CurrentTimeline.UndoHistory.IsInUndoRedo && count > 1)
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            items[i].IsSelected = false;
                        }
                        PreviewItems[0].IsSelected = true;
                        SelectedItem = PreviewItems[0];
                    }
                }
                else
                {
                    ClearSelectedItem();
                    for (int i = 0; i < PreviewItems.Count; i++)
                    {
                        PreviewItems[i].UpdateEffectProperty();
                        if (PreviewItems[i].IsSelected && SelectedItem == null)
                        {
                            SelectedItem = PreviewItems[i];
                        }
                    }
                }

                PrintPreviewItem();
            }
        }

        /// <summary>
        /// Writes the preview item list and the selected item to the trace, only when editing debug
        /// is enabled in configuration.
        /// </summary>
        private void PrintPreviewItem()
        {
            if(!EditingSolution.Configuration.Debug.IsEditingDebugEnable)
            {
                return;
            }

            NVTrace.TraceOutput("Start to Print Preview Items...");
            foreach (var item in PreviewItems)
            {
                if (item.IsTextEdit)
                {
                    NVTrace.TraceOutput("PreviewItem, Name:{0}, Selected: {1}, Text:{2}", 
                        item.Model == null ? "" : item.Model.Name, item.IsSelected, item.TextValue);
                }
                else
                {
                    NVTrace.TraceOutput("PreviewItem, Name:{0}, Selected: {1}, ClipArt:{2}",
                        item.Model == null ? "" : item.Model.Name, item.IsSelected, item.ClipArtUrl);
                }
            }

            if (SelectedItem != null)
            {
                if (SelectedItem.IsTextEdit)
                {
                    NVTrace.TraceOutput("SelectedItem, Name:{0}, Selected: {1}, Text:{2}", SelectedItem.Model == null ? "" : SelectedItem.Model.Name, SelectedItem.IsSelected, SelectedItem.TextValue);
                }
                else
                {
                    NVTrace.TraceOutput("SelectedItem, Name:{0}, Selected: {1}, ClipArt:{2}", SelectedItem.Model == null ? "" : SelectedItem.Model.Name, SelectedItem.IsSelected, SelectedItem.ClipArtUrl);
                }
            }
            else
            {
                NVTrace.TraceOutput("SelectedItem is null");
            }
            NVTrace.TraceOutput("End to Print Preview Items...\n");
        }

        public long Position {
            get { return CurrentPlayPosition; }
        }

        public PlaybackState State {
            get { return PlaybackState; }
        }

        public void OpenFile(string file)
        {
        }

        /// <summary>
        /// Reopens the timeline after an edit, calls Play when the playback state changed while
        /// playing, prints the engine's effect set, and refreshes the export button. Ignored during
        /// a player close.
        /// </summary>
        public void UpdateCurrentTimeline(bool playbackStateChanged, bool isNeedRebuild = false)
        {
            if(_isClosingPlayer)
            {
                return;
            }

            if (playbackStateChanged &&
                _playbackState == PlaybackState.Playing)
            {
                OpenTimeline(CurrentTimeline, isNeedRebuild);
                Play();
            }
            else
            {
                OpenTimeline(CurrentTimeline, isNeedRebuild);
            }

            if (CurrentTimeline.EngineTimeline != null)
            {
                CurrentTimeline.EngineTimeline.PrintEffectSet();
            }

            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.UpdateExportButtonStatus();
            }
        }

        /// <summary>
        /// Overlay element of the playback panel. The panel must be a PlaybackPanel and must be
        /// set.
        /// </summary>
        public FrameworkElement GetPlayerPanel()
        {
            return (_playbackPanel as PlaybackPanel).VideoOverlay;
        }

        public void CleanAdornCache()
        {
            (updator as CropVideoOverlayControl).CleanAdornRect();
        }

        /// <summary>
        /// Starts playback unless already playing. A missing source file first gets a chance to be
        /// resolved; if that fails, nothing plays. A pending reload runs first, and the selection
        /// is dropped so no item is edited during play.
        /// </summary>
        public void Play()
        {
            if (!File.Exists(EditingSolution.TrackerOption.video.path) && !EditingViewSolution.EditViewModel.CurrentTimeline.HandleMediaFileChanged())
            {
                return;
            }

            if (_playbackState != PlaybackState.Playing)
            {
                if (_forceReloadTimeline)
                {
                    OpenTimeline(CurrentTimeline);
                }
                _model.Play();
                ClearSelectedItem();
            }
        }

        /// <summary>
        /// Pauses only while playing, after any pending reload.
        /// </summary>
        public void Pause()
        {
            if (_playbackState == PlaybackState.Playing)
            {
                if (_forceReloadTimeline)
                {
                    OpenTimeline(CurrentTimeline);
                }
                
                _model.Pause();
                EditingViewSolution.EditViewModel.TrackerViewModel.IsPlaying = false;
            }
        }

        /// <summary>
        /// Implements Stop as a seek to frame 0; _model.Stop is called only from ClosePlayer.
        /// </summary>
        public void Stop()
        {
            EditingViewSolution.EditViewModel.TrackerViewModel.IsPlaying = false;
            if (_forceReloadTimeline)
            {
                OpenTimeline(CurrentTimeline);
            }
            
            _model.Seek(0, false);
        }

        /// <summary>
        /// Updates the export button and then flushes the preview.
        /// </summary>
        public void Refresh()
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.UpdateExportButtonStatus();
            }
            Flush();
        }

        public void UpdateTrackerPosition()
        {
        }

        /// <summary>
        /// Reopens with a null timeline through the dispatcher; TryInvoke's handling of a shut-down
        /// dispatcher decides whether this runs.
        /// </summary>
        public void Close()
        {
            Dispatcher.TryInvoke((Action)(() => OpenTimeline(null)));
        }

        /// <summary>
        /// Turns the slider, the HWA button and the timeline's tracking UI on or off together.
        /// </summary>
        public void Enable(bool enable)
        {
            IsSeekSliderEnable = enable;
            
            EnableHWAButton(enable);
            EditingViewSolution.EditViewModel.CurrentTimeline.EnableTrackingUI = enable;
        }

        /// <summary>
        /// Sets the bound flag and, for an MFPlayer, the player's decoder setting. A refresh is
        /// needed for the current frame to reflect it.
        /// </summary>
        public void EnableHWA(bool enable)
        {
            IsEnableHWA = enable;
            if (_model is MFPlayer)
            {
                (_model as MFPlayer).EnableHWA(enable);
            }
        }
        
        /// <summary>
        /// Starts the asynchronous browse and returns without waiting for the dialog.
        /// </summary>
        public void BrowseFiles()
        {
            BrowseFilesAsync();
        }

        /// <summary>
        /// Shows an open-file dialog through the dialog host, imports the chosen file, and
        /// remembers its folder for next time. The request is marked pending, registered, and
        /// cleared in finally, so the host's bookkeeping is released on every exit. Cancel, an
        /// empty selection or a refused import return without changing the folder.
        /// </summary>
        public async Task BrowseFilesAsync()
        {
            string initDir = EditingSolution.Configuration.Editing.OpenVideoInitialDirectory;
            if (string.IsNullOrEmpty(initDir))
            {
                initDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonVideos);
            }

            DialogHostSync.MarkPending();
            var browseRequest = new SelleVan.Common.DialogHostClient.DialogRequest
            {
                Mode = SelleVan.Common.DialogHostClient.DialogMode.Open,
                Filter = Strings.EditingUIEditPageFileBrowserFilter,
                InitialDirectory = initDir,
                MultiSelect = false
            };
            var browseTask = SelleVan.Common.DialogHostClient.TryShowAsync(browseRequest);
            DialogHostSync.Register(browseTask);
            try
            {
                var browseResult = await browseTask;

                if (!browseResult.Ok)
                {
                    return;
                }

                var fileName = (browseResult.SelectedPaths != null && browseResult.SelectedPaths.Length > 0)
                    ? browseResult.SelectedPaths[0]
                    : null;
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }

                if (!ImportFile(fileName))
                {
                    return;
                }

                string directory = Path.GetDirectoryName(fileName);
                if (!string.IsNullOrEmpty(directory))
                {
                    EditingSolution.Configuration.Editing.OpenVideoInitialDirectory =
                        directory;
                }
            }
            finally
            {
                DialogHostSync.Clear(browseTask);
            }
        }

        /// <summary>
        /// After a decoding-mode change, the HWA button stays disabled whatever is requested.
        /// </summary>
        public void EnableHWAButton(bool enable)
        {
            if (_editPreview != null)
            {
                _editPreview.EnableHWAButton.IsEnabled = _hasChangedDecodingMode ? false : enable;
            }
        }

        private void FileBrowser_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Opens the progress dialog if none is open. ShowDialog runs a nested message loop, so
        /// queued callbacks such as CloseProgressDialog still run while it is shown.
        /// </summary>
        public void ShowProgressDialog(bool bCanCancel)
        {
            if (_progressDialog == null)
            {
                _progressDialog = new ProgressDlg(bCanCancel);
                _progressDialog.IsFinished = false;
                _progressDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Closing marks the dialog finished and drops it. TimeChanged checks IsFinished, so later
        /// time updates no longer treat the import as in progress.
        /// </summary>
        public void CloseProgressDialog()
        {
            if (_progressDialog != null && !_progressDialog.IsFinished)
            {
                _progressDialog.IsFinished = true;
                _progressDialog.Close();
                _progressDialog = null;
            }
        }

        /// <summary>
        /// Finishes an import on the UI thread. An empty option path shows the codec warning.
        /// Unsupported audio asks for confirmation first. Otherwise the new tracker option is
        /// loaded and the video name switched; a first file publishes FileImportedEvent, or defers
        /// it until the library is loaded, and an existing file closes the player, whose Closed
        /// event publishes it.
        /// </summary>
        private void GetMeidaInfo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(delegate
            {
                // The worker is unhooked and dropped so the next ImportFile creates a new one.
                if (_getMediaInfoWorker != null)
                {
                    _getMediaInfoWorker.RunWorkerCompleted -= GetMeidaInfo_RunWorkerCompleted;
                    _getMediaInfoWorker.DoWork -= GetMeidaInfo_DoWork;
                    _getMediaInfoWorker = null;
                }

                if (string.IsNullOrEmpty(_curMTOptionPath))
                {                    
                    CloseProgressDialog();

                    new WarningDialog(WarningType.CodecErrorWarning, _curErrorCode).ShowDialog();
                    _importFinished = true;
                    return;                    
                }

                if (this._hasUnsupportedAudio)
                {
                    this._hasUnsupportedAudio = false;
                    string videoName = string.Empty;
                    if (!String.IsNullOrEmpty(ProjectManager.Instance.ImportingVideoName))
                    {
                        videoName = ProjectManager.Instance.ImportingVideoName;
                    }

                    CloseProgressDialog();

                    WarningDialog warningDialog = 
                        new WarningDialog(WarningType.UnsupportedAudioOnlyFile, MFEditingErrorCode.Ok) 
                    {
                        ErrorMessage = Strings.GetString("idsCheckImportHeader") + "\n" + Strings.GetString("idsCheckImportHeader1")
                    };
                    warningDialog.ErrorMessage = warningDialog.ErrorMessage.Replace("[FILE_NAME]", videoName);
                    // Declining the warning ends the import and leaves the current video as it
                    // was.
                    if (!warningDialog.ShowDialog().GetValueOrDefault())
                    {
                        _importFinished = true;
                        return;
                    }
                }

                HideTrackingArea();
                CurrentPlayPosition = 0;
                PlaybackState = PlaybackState.Stopped;
                if (!String.IsNullOrEmpty(ProjectManager.Instance.CurVideoName))
                {
                    // The old video's file watcher is removed before the name changes.
                    FileWatcher.Instance.UnRegister(ProjectManager.Instance.CurVideoName);
                }

                bool createNewProject = String.IsNullOrEmpty(ProjectManager.Instance.CurVideoName) ? true : false;

                EditingSolution.TrackerOption = MotionTrackerOption.Load(_curMTOptionPath);
                ProjectManager.Instance.CurVideoName = EditingSolution.TrackerOption.video.path;
                ProjectManager.Instance.ImportingVideoName = String.Empty;
                
                if (createNewProject)
                {
                    if (CategoryManager.Instance.IsInitialized)
                        EditingSolution.GetEvent<FileImportedEvent>().Publish(new FileImportedEventArgs());
                    else
                        _delayLoadFile = true;
                }
                else
                {
                    ClosePlayer();
                }
            })
            );
        }

        /// <summary>
        /// Publishes the import deferred by the media-info completion handler once the library has
        /// loaded.
        /// </summary>
        private void LibraryLoadedFinished(LibraryLoadedEventArgs obj)
        {
            if (_delayLoadFile)
            {
                _delayLoadFile = false;
                EditingSolution.GetEvent<FileImportedEvent>().Publish(new FileImportedEventArgs());
            }
        }

        /// <summary>
        /// Starts an intentional close. The frame manager thread is paused, the UI disabled, and
        /// the player stopped with _isClosingPlayer set. The StateChanged and Closed handlers
        /// finish the teardown and resume the thread. Does nothing for a player that has no
        /// timeline.
        /// </summary>
        public void ClosePlayer()
        {
            if (_isPlayerInited)
            {
                FrameManager.Instance.PauseWorkThreadForClosingPlayer();
                Enable(false);
                _isClosingPlayer = true;
                NVTrace.TraceOutput("Player.Stop()");
                _model.Stop();

                _isPlayerInited = false;
            }
        }

        /// <summary>
        /// Switches to an opened project. With no current video, the file-imported flow starts
        /// directly; otherwise the player is closed first. A queued step shows progress and, if
        /// background next-step effects exist, moves to the Effects step and adds them.
        /// </summary>
        public void OpenProject()
        {
            HideTrackingArea();
            CurrentPlayPosition = 0;
            if (!String.IsNullOrEmpty(ProjectManager.Instance.CurVideoName))
            {
                FileWatcher.Instance.UnRegister(ProjectManager.Instance.CurVideoName);
            }
            MemUsageHelper.OutOfCache = false;

            if (String.IsNullOrEmpty(ProjectManager.Instance.CurVideoName))
            {
                EditingSolution.GetEvent<FileImportedEvent>().Publish(new FileImportedEventArgs());
            }
            else
            {
                ClosePlayer();
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(delegate
            {
                ShowProgressDialog(false);
                _importFinished = true;

                if (CurrentTimeline.BgNextStepEffects.AllEffectItems.Count > 0)
                {
                    EditingViewSolution.EditViewModel.TrackerViewModel.TrackStep = TrackStep.Effects;
                    CurrentTimeline.AddNextStepEffects();
                }
            }));
        }

        /// <summary>
        /// Runs on the worker thread. The project path and name are reset, and option data is built
        /// from the importing video with tracking data only for methods other than Segement.
        /// Results are left in _curMTOptionPath, _curErrorCode and _hasUnsupportedAudio for the
        /// completion handler.
        /// </summary>
        private void GetMeidaInfo_DoWork(object sender, DoWorkEventArgs e)
        {
            EditingSolution.MTProjectPath = "";
            ProjectManager.Instance.CurProjectName = "";

            NVTrace.TraceOutput("Import file: {0}", ProjectManager.Instance.ImportingVideoName);

            MotionTrackerOption option = new MotionTrackerOption();
            
            _curErrorCode = MFEditingErrorCode.Ok;
            _curMTOptionPath = "";

            bool trackingRequried = (EditingSolution.TrackingMethod != TrackingMethod.Segement);
            _curMTOptionPath =
                option.InitFromVideoFile(ProjectManager.Instance.ImportingVideoName, ref _curErrorCode, trackingRequried);
            // The unsupported-audio warning applies only when the file has no usable audio track
            // but reports unsupported ones.
            if (!option.audio.hasAudio && option.audio.hasUnsupportedAudio > 0)
            {
                _hasUnsupportedAudio = true;
            }
            else
            {
                _hasUnsupportedAudio = false;
            }
        }

        /// <summary>
        /// Starts importing a file. Returns false while another import runs, while motion tracking,
        /// when the user cancels saving the project, or for the Command method. Otherwise it
        /// switches to the page for the current method, starts the media-info worker and shows
        /// progress. Returns true once started.
        /// </summary>
        public bool ImportFile(string fileName)
        {
            EditingSolution.MTVideoPath = "";
            if (!_importFinished)
            {
                return false;
            }
            if (EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking())
            {
                NVTrace.TraceOutput("It is tracking, cannot import file: {0}", fileName);
                return false;
            }

            var result = ProjectManager.Instance.ConfirmSaveProject();
            if (!result)
            {
                return false;
            }

            switch (EditingSolution.TrackingMethod)
            {
                case TrackingMethod.Command:
                    {
                        return false;
                    }
                case TrackingMethod.Segement:
                    {
                        MainWindow.SwitchPage(PageId.SegmentPage);
                    }
                    break;
                case TrackingMethod.ROI:
                    {
                        MainWindow.SwitchPage(PageId.ZonePage);
                    }
                    break;
                case TrackingMethod.Face:
                    {
                        MainWindow.SwitchPage(PageId.FacePage);
                    }
                    break;
            }
            

            ProjectManager.Instance.ImportingVideoName = fileName;
            MemUsageHelper.OutOfCache = false;
            _importFinished = false;
            if (_getMediaInfoWorker == null)
            {
                _getMediaInfoWorker = new BackgroundWorker();
                _getMediaInfoWorker.RunWorkerCompleted += GetMeidaInfo_RunWorkerCompleted;
                _getMediaInfoWorker.DoWork += GetMeidaInfo_DoWork;
                _getMediaInfoWorker.WorkerSupportsCancellation = true;
            }
            // RunWorkerAsync would throw if the same worker were still busy. The _importFinished
            // check above keeps a second import from reaching it.
            _getMediaInfoWorker.RunWorkerAsync();

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(delegate
            {
                ShowProgressDialog(false);
            })
            );

            return true;
        }

        public bool ImportFinished
        {
            get
            {
                return _importFinished;
            }
            set
            {
                _importFinished = value;
            }
        }

        public IPlaybackController MainPlayback
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Null when the player does not implement background rendering or has been released.
        /// </summary>
        public IBackgroundRender BGRendering
        {
            get
            {
                return _model as IBackgroundRender;
            }
        }
        public System.Windows.FrameworkElement CropFramework
        {
            get { return UpdatorRoot; }
        }

        public void ClearPreviewSelection()
        {
            Dispatcher.BeginInvoke((Action)(delegate()
            {
                ClearSelectedItem();
            }));
        }

        /// <summary>
        /// Applies tracker shape and visibility. A shape of 0 or more is stored on the selected
        /// track (2 selects the circle form), marks the project modified if it changed, and
        /// refreshes a paused player. A negative shape, as in UpdateTrackerShape(true, -1, true),
        /// updates only the visibility flags.
        /// </summary>
        public void UpdateTrackerShape(bool visible, int shape, bool modify)
        {
            if (_trackingMethod == TrackingMethod.Segement)
            {
                return;
            }

            if (shape >= 0)
            {
                _trackerShapeCircle = shape == 2;

                if (CurrentTimeline.SelectEffectTrack != null)
                {
                    if ((int)CurrentTimeline.SelectEffectTrack.DefaultShape != shape)
                    {
                        ProjectManager.Instance.IsProjectModified = true;
                    }
                    CurrentTimeline.SelectEffectTrack.DefaultShape = (TLGeometry)shape;
                    if (visible)
                    {
                        (CurrentTimeline.SelectEffectTrack as MotionTrackingTrack).MotionTrackerShape((TrackerShape)shape);
                    }
                }
                
                if (PlaybackState != PlaybackState.Playing &&
                    _model != null && !_isClearing)
                {
                    _model.Refresh();
                }
            }

            _trackerVisible = visible;
            _modifyArea = modify;

            OnPropertyChanged("TrackerShapeRectangle");
            OnPropertyChanged("TrackerShapeCircle");
            OnPropertyChanged("TrackerVisible");
            OnPropertyChanged("ModifyTracker");
        }

        /// <summary>
        /// Converts the crop margins into a rectangle normalized to 0..1. Example: on 1920x1080
        /// with Left 879, Right 879, Top 459 and Bottom 459, the result is x ≈ 0.458, y = 0.425,
        /// width ≈ 0.084 and height = 0.15.
        /// </summary>
        public NEEPro.TLRect GetTrackArea()
        {
            return new NEEPro.TLRect()
            {
                x = _cropSettings.Crop.Left / _cropSettings.SourceResolution.Horizontal,
                y = _cropSettings.Crop.Top / _cropSettings.SourceResolution.Vertical,
                width = (_cropSettings.SourceResolution.Horizontal - _cropSettings.Crop.Left - _cropSettings.Crop.Right) / _cropSettings.SourceResolution.Horizontal,
                height = (_cropSettings.SourceResolution.Vertical - _cropSettings.Crop.Top - _cropSettings.Crop.Bottom) / _cropSettings.SourceResolution.Vertical
            };
        }

        /// <summary>
        /// Inverse of GetTrackArea. A normalized rectangle becomes crop margins, and the overlay
        /// control is updated when one is attached.
        /// </summary>
        public void SetTrackAreaInternal(NEEPro.TLRect tLRect)
        {
            if (updator != null)
                (updator as CropVideoOverlayControl).UpdateOverlayRect(tLRect);

            _cropSettings.Crop.Left = tLRect.x * _cropSettings.SourceResolution.Horizontal;
            _cropSettings.Crop.Top = tLRect.y * _cropSettings.SourceResolution.Vertical;
            _cropSettings.Crop.Right = _cropSettings.SourceResolution.Horizontal - _cropSettings.Crop.Left -
                                 tLRect.width * _cropSettings.SourceResolution.Horizontal;
            _cropSettings.Crop.Bottom = _cropSettings.SourceResolution.Vertical - _cropSettings.Crop.Top -
                              tLRect.height * _cropSettings.SourceResolution.Vertical;

            OnPropertyChanged("CropSettings");
        }

        /// <summary>
        /// Clears every selection, and the text property panel with it.
        /// </summary>
        public void UnSelectAllEffectItem()
        {
            foreach (var item in PreviewItems)
            {
                item.IsSelected = false;
            }
            SelectedItem = null;

            UpdateTextProperty();
        }

        /// <summary>
        /// Selects every item and makes the first one SelectedItem if none was set; with several
        /// text items, the text panel is cleared.
        /// </summary>
        public void SelectAllEffectItem()
        {
            foreach (var item in PreviewItems)
            {
                item.IsSelected = true;
            }

            if (SelectedItem == null && PreviewItems.Count > 0)
            {
                SelectedItem = PreviewItems[0];
            }

            UpdateTextProperty();
        }

        /// <summary>
        /// The text property panel keeps its selection only when exactly one selected item is a
        /// text edit.
        /// </summary>
        public void UpdateTextProperty()
        {
            int effectItemCount = 0;
            foreach (var item in PreviewItems)
            {
                if (item.IsSelected && item.IsTextEdit)
                {
                    effectItemCount++;
                }
            }

            if (effectItemCount != 1)
            {
                EditingViewSolution.EditViewModel.TextPropertyViewModel.UnselectAll();
            }
        }

        /// <summary>
        /// Scales a source-pixel width to player UI units. Example: with an 800-wide player and
        /// 1920 source pixels, 960 becomes 400.
        /// </summary>
        private double EffectWidthToUI(double itemWidth)
        {
            return ((_playbackPanel as PlaybackPanel).SamplePlayer.ActualWidth*itemWidth)/CropSettings.SourceResolution.Horizontal;
        }

        private double EffectHeightToUI(double itemHeight)
        {
            return ((_playbackPanel as PlaybackPanel).SamplePlayer.ActualHeight*itemHeight)/CropSettings.SourceResolution.Vertical;
        }

        public void CopyEffect(ItemPreviewViewModel item)
        {
            CopyEffectItem.copyAttributes(item);
        }

        /// <summary>
        /// Pastes the clipboard effect into the first selected track as a new clip art or text
        /// effect. Custmize places it relative to the given paste point in screen pixels.
        /// ShortcutPaste shifts it by 10 UI units, 0.0125 of an 800-wide surface. Other options
        /// paste at the copied position.
        /// </summary>
        public void PasteEffect(PasteEffectOption option = PasteEffectOption.KeepLastPosition, double pastePointX = 0.0, double pastePointY = 0.0)
        {
            if (!IsEffectOperationAvailable())
            {
                return;
            }

            Track track = null;
            foreach (Track trackBase in CurrentTimeline.ReadOnlyTracks)
            {
                if (trackBase.IsSelected)
                {// It will return TextEffectTrack
                    track = trackBase;
                    break;
                }
            }

            double translationX = 0.0;
            double translationY = 0.0;

            double surfaceWidth = (_playbackPanel as PlaybackPanel).SamplePlayer.ActualWidth;
            double surfaceHeight = (_playbackPanel as PlaybackPanel).SamplePlayer.ActualHeight;

            if (option == PasteEffectOption.Custmize)
            {
                Point pnt = System.Windows.Input.Mouse.GetPosition((_playbackPanel as PlaybackPanel).SamplePlayer);
                Point absPoint = (_playbackPanel as PlaybackPanel).SamplePlayer.PointToScreen(pnt);
                double deX = (absPoint.X - pastePointX) / _dpiX;
                double deY = (absPoint.Y - pastePointY) / _dpiY;
                pnt.X -= deX;
                pnt.Y -= deY;

                double itemLeft = _cropSettings.Crop.Left;
                double itemTop = _cropSettings.Crop.Top;
                double itemWidth = _cropSettings.SourceResolution.Horizontal - _cropSettings.Crop.Left -
                                   _cropSettings.Crop.Right;
                double itemHeight = _cropSettings.SourceResolution.Vertical - _cropSettings.Crop.Top -
                                    _cropSettings.Crop.Bottom;
                double w = EffectWidthToUI(itemWidth/2 + itemLeft);
                double h = EffectHeightToUI(itemHeight/2 + itemTop);

                double tx = pnt.X - w;
                double ty = pnt.Y - h;

                translationX = (EffectWidthToUI(CopyEffectItem.GetItemWidth()/2) + tx)/surfaceWidth;
                translationY = (EffectHeightToUI(CopyEffectItem.GetItemHeight()/2) + ty)/surfaceHeight;

                translationX -= CopyEffectItem.GetPositionX();
                translationY -= CopyEffectItem.GetPositionY();
            }
            else if (option == PasteEffectOption.ShortcutPaste)
            {
                translationX = 10/surfaceWidth;
                translationY = 10/surfaceHeight;
            }
            


            // Only clip art and text can be pasted; any other clipboard type creates no effect and
            // changes nothing.
            EffectItem effect = null;
            if (CopyEffectItem.EffectGuid == SelleVan.AssetsManager.EffectGuids.ClipArt)
            {
                string url = CopyEffectItem.ClipartUrl;
                effect = (track as MotionTrackingTrack).AddClipArt(url);
            }
            else if (CopyEffectItem.EffectGuid == SelleVan.AssetsManager.EffectGuids.TextEffect)
            {
                effect = (track as MotionTrackingTrack).AddTextEffect();
            }

            if (effect != null)
            {
                ItemPreviewViewModel item = new ItemPreviewViewModel(effect, track, this, true);
                CopyEffectItem.pasteAttributes(item, translationX, translationY, option == PasteEffectOption.ShortcutPaste);
                item.IsSelected = false;
                item.Index = PreviewItems.Count - 1;
                
                if (track.IsItemsVisible)
                {
                    PreviewItems.Add(item);
                }

                item.ItemLinkedTrack.IsItemsVisible = track.IsItemsVisible;
                UnSelectAllButThis(item);
                Refresh();
            }
        }

        /// <summary>
        /// Clones an item's effect with its attributes and adds the copy to the preview as the sole
        /// selection. The position follows the option: copied, centered, zero for CenterInTrackBox,
        /// or else the given delta from the item's half size. Returns null if the effect cannot be
        /// cloned.
        /// </summary>
        public ItemPreviewViewModel ClonePreviewEffectItem(ItemPreviewViewModel item, PasteEffectOption option = PasteEffectOption.KeepLastPosition, double deltaX = 0.0, double deltaY = 0.0)
        {
            double surfaceWidth = (_playbackPanel as PlaybackPanel).SamplePlayer.ActualWidth;
            double surfaceHeight = (_playbackPanel as PlaybackPanel).SamplePlayer.ActualHeight;

            Track track = null;
            foreach (Track trackBase in CurrentTimeline.ReadOnlyTracks)
            {
                if (trackBase.IsSelected)
                {
                    track = trackBase;
                    break;
                }
            }

            EffectItem effect = null;
            effect = item.CloneOne();
            if (effect == null)
            {
                return null;
            }

            EffectAttributes attributes = new EffectAttributes();
            attributes.copyAttributes(item);
            ItemPreviewViewModel newItem = new ItemPreviewViewModel(effect, track, this, true);
            attributes.pasteAttributes(newItem, 0.0, 0.0, false);
            newItem.IsSelected = false;
            newItem.Index = PreviewItems.Count - 1;
            
            if (option == PasteEffectOption.KeepLastPosition)
            {
                newItem.PositionValueX = item.PositionValueX;
                newItem.PositionValueY = item.PositionValueY;
            }            
            else if (option == PasteEffectOption.KeepInCenter)
            {
                double itemLeft = _cropSettings.Crop.Left;
                double itemTop = _cropSettings.Crop.Top;
                double itemWidth = _cropSettings.SourceResolution.Horizontal - _cropSettings.Crop.Left -
                                   _cropSettings.Crop.Right;
                double itemHeight = _cropSettings.SourceResolution.Vertical - _cropSettings.Crop.Top -
                                    _cropSettings.Crop.Bottom;
                double w = EffectWidthToUI(itemWidth / 2 + itemLeft);
                double h = EffectHeightToUI(itemHeight / 2 + itemTop);

                deltaX = surfaceWidth/2 - w;
                deltaY = surfaceHeight/2 - h;

                newItem.PositionValueX = deltaX / surfaceWidth;
                newItem.PositionValueY = deltaY / surfaceHeight;
            }
            else if (option == PasteEffectOption.CenterInTrackBox)
            {
                newItem.PositionValueX = 0;
                newItem.PositionValueY = 0;
            }
            else
            {
                newItem.PositionValueX =
                    (EffectWidthToUI(item.ItemWidth/2) + deltaX)/surfaceWidth;
                newItem.PositionValueY =
                    (EffectHeightToUI(item.ItemHeight/2) + deltaY)/surfaceHeight;
            }

            PreviewItems.Add(newItem);

            UnSelectAllButThis(newItem);

            return newItem;
        }

        /// <summary>
        /// Removes the first preview item with the same ItemID and its effect in one undo step. The
        /// loop stops right after the removal, since continuing would enumerate a modified
        /// collection.
        /// </summary>
        public void RemovePreviewEffectItem(ItemPreviewViewModel item)
        {
            History.Start("Remove EffectItem", EditingViewSolution.OnTimelineChanged);
            foreach (var pItem in PreviewItems)
            {
                if (pItem.ItemID == item.ItemID)
                {
                    PreviewItems.Remove(pItem);
                    pItem.RemoveEffect();
                    break;
                }
            }
            History.Commit();
            SelectedItem = null;
            Refresh();
        }

        /// <summary>
        /// Last box the selected motion-tracking track reported. An empty rectangle is returned
        /// when no motion-tracking track is selected.
        /// </summary>
        public NEEPro.TLRect GetLatestRect()
        {
            NEEPro.TLRect rect = new NEEPro.TLRect();
            MotionTrackingTrack selectTrack = CurrentTimeline.SelectEffectTrack as MotionTrackingTrack;
            if (selectTrack != null)
                selectTrack.GetLastTrackBox(ref rect);
            return rect;
        }

        /// <summary>
        /// Moves the crop overlay to a normalized rectangle. An empty rectangle is ignored during
        /// playback; when paused, the tracker is asked for the rectangle at the timeline time, and
        /// a still-empty result resets the overlay to the default centered box.
        /// </summary>
        public void SetTrackArea(NEEPro.TLRect tLRect)
        {
            if (tLRect.width == 0 || tLRect.height == 0)
            {
                if (PlaybackState == PlaybackState.Playing)
                    return;
                int ret = 0;
                if (CurrentTimeline.SelectEffectTrack != null)
                    (CurrentTimeline.SelectEffectTrack as MotionTrackingTrack).MotionTrackerSeek(CurrentTimeline.CurrentTime, ref tLRect);
                
                if (ret == 0 && tLRect.width == 0 && tLRect.height == 0)
                {
                    ResetOverlay();
                    NEEPro.TLRect defaultV = new NEEPro.TLRect();
                    defaultV.x = CropSettings.Left / CropSettings.SourceResolution.Horizontal;
                    defaultV.y = CropSettings.Top / CropSettings.SourceResolution.Vertical;
                    defaultV.width = (CropSettings.SourceResolution.Horizontal - CropSettings.Crop.Left - CropSettings.Crop.Right) / CropSettings.SourceResolution.Horizontal;
                    defaultV.height = (CropSettings.SourceResolution.Vertical - CropSettings.Crop.Top - CropSettings.Crop.Bottom) / CropSettings.SourceResolution.Vertical;
                    if (updator != null)
                        (updator as CropVideoOverlayControl).UpdateOverlayRect(defaultV);
                }
            }
            // Only a rectangle with positive size reaches the crop margins, so a default reset
            // above is not overwritten.
            if (tLRect.width > 0 && tLRect.height > 0)
            {
                CropSettings.Crop.Left = tLRect.x * CropSettings.SourceResolution.Horizontal;
                CropSettings.Crop.Top = tLRect.y * CropSettings.SourceResolution.Vertical;
                CropSettings.Crop.Right = CropSettings.SourceResolution.Horizontal - CropSettings.Crop.Left -
                                     tLRect.width * CropSettings.SourceResolution.Horizontal;
                CropSettings.Crop.Bottom = CropSettings.SourceResolution.Vertical - CropSettings.Crop.Top -
                                  tLRect.height * CropSettings.SourceResolution.Vertical;

                OnPropertyChanged("CropSettings");

                if (updator != null)
                    (updator as CropVideoOverlayControl).UpdateOverlayRect(tLRect);
            }
        }

        /// <summary>
        /// Overlay control used for drawing and refreshing, cast to CropVideoOverlayControl where
        /// used. Many calls check it for null, since it is assigned from outside.
        /// </summary>
        public object updator
        {
            get;
            set;
        }

        public System.Windows.FrameworkElement UpdatorRoot
        {
            get;
            set;
        }

        /// <summary>
        /// Both arguments are ignored; the overlay returns to the default centered box.
        /// </summary>
        public void ResetTrackArea(bool v, TrackerShape none)
        {
            ResetOverlay();
        }

        public TLGeometry GetTrackShape()
        {
            return _trackerShapeCircle ? TLGeometry.Ellipse : TLGeometry.Rectangle;
        }

        public bool IsChangeVOSObject
        {
            get
            {
                return _isChangeVOSObject;
            }
            set
            {
                _isChangeVOSObject = value;
            }
        }

        public bool CanToMedium
        {
            get { return _canToMedium; }
            set
            {
                _canToMedium = value;
                OnPropertyChanged("CanToMedium"); 
            }
        }

        public bool CanToLow
        {
            get { return _canToLow; }
            set 
            {
                _canToLow = value;
                OnPropertyChanged("CanToLow");
            }
        }

        /// <summary>
        /// Adds an add or remove tag at a click position, given in player UI units and normalized
        /// to the player size, on the selected segmentation track. The tag is added at the current
        /// frame as one undo step. reverseAction swaps add and remove. Refused when editing is not
        /// allowed or the cache is full.
        /// </summary>
        public bool AddSegmentAreaTag(double x, double y, bool reverseAction)
        {
            if (!CanEditVOSObject())
            {
                return false;
            }
            
            SegmentTrackingTrack track = CurrentTimeline.SelectEffectTrack as SegmentTrackingTrack;
            if (track == null)
            {
                return false;
            }
            
            if (MemUsageHelper.OutOfCache)
            {
                ShowOutofCacheMessage();
                return false;
            }

            History.Start("Add Point", EditingViewSolution.OnTimelineChanged);
            EditingViewSolution.EditViewModel.TrackerViewModel.IsPlaying = true;
            double surfaceWidth = (_playbackPanel as PlaybackPanel).SamplePlayer.ActualWidth;
            double surfaceHeight = (_playbackPanel as PlaybackPanel).SamplePlayer.ActualHeight;

            NEEPro.TLPoint2D point;
            point.x = x/surfaceWidth;
            point.y = y/surfaceHeight;

            int type = (int)VOSTrackerAreaActionType.Add;
            if (_trackAreaAction == TrackAreaAction.RemoveArea)
            {
                type = (int)VOSTrackerAreaActionType.Remove;
            }

            if(reverseAction)
            {
                type = (type == (int)VOSTrackerAreaActionType.Remove) ? 
                    (int)VOSTrackerAreaActionType.Add : (int)VOSTrackerAreaActionType.Remove;
            }

            long startTime = CurrentPlayPosition;
            bool valueAdjustFlage = false;
            // A tag cannot sit on the frame equal to the duration. With a duration of 300, a click
            // at 300 is tagged at 299, and the player then seeks there so the view matches.
            if(startTime == EditingViewSolution.EditViewModel.CurrentTimeline.Duration)
            {
                valueAdjustFlage = true;
                startTime--;
            }
            
            AreaActionItem actionItem = new AreaActionItem(type == (int)VOSTrackerAreaActionType.Add ? "Add" : "Remove", point.x, point.y, startTime, track.VOSTracker);
            track.AddAreaPoint(actionItem, startTime);
            AreaActionViewModel actionVM = new AreaActionViewModel(track, actionItem, this);
            AreaActions.Add(actionVM);
            // Only add tags recompute the object from the area actions here.
            if (type == (int)VOSTrackerAreaActionType.Add)
            {
                track.UpdateByAreaAction(startTime);
            }

            _isChangeVOSObject = true;
            History.Commit();

            if(valueAdjustFlage)
            {
                Seek(startTime);
            }
            
            return true;
        }

        /// <summary>
        /// Removes a tag at the current frame, moved back one frame at the end as when adding, in
        /// one undo step. The object is recomputed only for an add tag.
        /// </summary>
        public bool RemoveSegmentAreaTag(AreaActionViewModel areaTag)
        {
            if (!CanEditVOSObject())
            {
                return false;
            }

            SegmentTrackingTrack track = CurrentTimeline.SelectEffectTrack as SegmentTrackingTrack;
            if (track == null)
            {
                return false;
            }

            History.Start("Remove Point", EditingViewSolution.OnTimelineChanged);
            NEEPro.TLPoint2D point;
            point.x = areaTag.X;
            point.y = areaTag.Y;

            long position = CurrentPlayPosition;
            if (position == EditingViewSolution.EditViewModel.CurrentTimeline.Duration)
            {
                position--;
            }
            track.RemoveAreaPoint(position, areaTag.Model);
            AreaActions.Remove(areaTag);
            if (areaTag.Category == "Add")
            {
                track.UpdateByAreaAction(position);
            }

            _isChangeVOSObject = true;
            History.Commit();
            return true;
        }
        
        /// <summary>
        /// Rebuilds the area-action tags for a frame, by default the current frame moved off the
        /// last frame. A finalized track disables area actions and clears its tags. The list is
        /// replaced only when the sequence of tag IDs changed.
        /// </summary>
        private void UpdateAreaActionItems(long curPos = InvalidFrameIndex)
        {
            if (EditingSolution.TrackingMethod != TrackingMethod.Segement)
            {
                return;
            }

            if (FrameworkElementExtension.FindChildByName(_editPreview, "PlaybackGrid") != null)
            {

                if (curPos < 0)
                {
                    curPos = CurrentPlayPosition;
                    if (curPos == EditingViewSolution.EditViewModel.CurrentTimeline.Duration)
                    {
                        curPos--;
                    }
                }

                bool parsed = false;
                List<AreaActionViewModel> items = new List<AreaActionViewModel>();
                Track track = CurrentTimeline.SelectEffectTrack;

                if (track != null)
                {
                    SegmentTrackingTrack mTrack = track as SegmentTrackingTrack;
                    if (mTrack != null)
                    {
                        if (mTrack.IsFinalized)
                        {
                            this.TrackAreaAction = TrackAreaAction.None;
                            ClearAreaActionItems();
                            return;
                        }

                        this.TrackAreaAction = EditingViewSolution.EditViewModel.TrackerViewModel.TrackAreaAction;

                        var actionList = mTrack.GetAreaActions(curPos);
                        if (actionList != null && actionList.Count > 0)
                        {
                            foreach (var action in actionList)
                            {
                                AreaActionViewModel item = new AreaActionViewModel(mTrack, action, this);
                                if (mTrack.IsItemsVisible)
                                {
                                    items.Add(item);
                                }
                            }
                        }
                    }
                }

                if (items.Count == AreaActions.Count)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].ItemID != AreaActions[i].ItemID)
                        {
                            parsed = true;
                            break;
                        }
                    }
                }
                else
                {
                    parsed = true;
                }

                if (parsed)
                {
                    ClearAreaActionItems();

                    for (int i = 0; i < items.Count; i++)
                    {
                        AreaActions.Add(items[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the area points and mask at the current frame and recomputes the object, as one
        /// undo step. Refused when editing is not allowed or area actions are disabled.
        /// </summary>
        public void RemoveVOSData()
        {
            if (!CanEditVOSObject())
            {
                return;
            }

            SegmentTrackingTrack track = CurrentTimeline.SelectEffectTrack as SegmentTrackingTrack;
            if (track == null)
            {
                return;
            }

            if(this.TrackAreaAction == TrackAreaAction.None)
            {
                return;
            }

            long position = CurrentPlayPosition;
            if (position == EditingViewSolution.EditViewModel.CurrentTimeline.Duration)
            {
                position--;
            }

            History.Start("Remove VOS Data", EditingViewSolution.OnTimelineChanged);
            track.ClearAreaPointsAndMask(position);
            track.UpdateByAreaAction(position);
            _isChangeVOSObject = true;
            History.Commit();
        }

        /// <summary>
        /// Leaves cutting mode while segment editing is active.
        /// </summary>
        private void ExitCuttingIfNotAllowed()
        {
            TimelineViewModel vm = EditingViewSolution.EditViewModel.CurrentTimeline;
            if (vm != null)
            {
                if (vm.IsCutting)
                {
                    if(EditingViewSolution.EditViewModel.TrackerViewModel.IsSegmentEditing)
                    {
                        vm.IsCutting = false;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the tracker panel for the selected segmentation track: editability, whether
        /// editing can finish, and whether effects can be added. A queued step then shows the
        /// object mask at the display frame for the position, and the panel is emptied when there
        /// is none. Without a segmentation track, the panel switches to the Segement step with an
        /// empty image.
        /// </summary>
        public void UpdateVOSObject(long pos = InvalidFrameIndex)
        {
            if (_trackingMethod != TrackingMethod.Segement)
            {
                return;
            }

            if (CurrentTimeline == null)
            {
                return;
            }

            SegmentTrackingTrack effectTrack = CurrentTimeline.SelectEffectTrack as SegmentTrackingTrack;
            if (effectTrack == null)
            {
                EditingViewSolution.EditViewModel.TrackerViewModel.TrackStep = TrackStep.Segement;
                EditingViewSolution.EditViewModel.TrackerViewModel.EmptyVOSObjectImage();
                EditingViewSolution.EditViewModel.TrackerViewModel.IsSegmentEditing = true;
                ExitCuttingIfNotAllowed();
                return;
            }

            EditingViewSolution.EditViewModel.TrackerViewModel.VOSNotEditable = effectTrack.IsFinalized;
            EditingViewSolution.EditViewModel.TrackerViewModel.CanFinishEditing =
                effectTrack.Items.Count > 0 || effectTrack.AreaActionList.HasAddAction();
            EditingViewSolution.EditViewModel.TrackerViewModel.IsSegmentEditing = effectTrack.Items.Count == 0;
            ExitCuttingIfNotAllowed();
            EditingViewSolution.EditViewModel.TrackerViewModel.CanAddEffect = CurrentTimeline.CanToVOSEffectStep();
            EditingViewSolution.EditViewModel.TrackerViewModel.IsPlaying = false;

            Application.Current.Dispatcher.BeginInvoke((Action) (() =>
                                                                     {
                                                                         // A position of 0 or less falls back to the current
                                                                         // play position, so frame 0 cannot be requested
                                                                         // explicitly.
                                                                         long position = pos > 0 ? pos : CurrentPlayPosition;
                                                                         long frameIndex = effectTrack.GetVOSObjectDisplayFrameIndex(position);
                                                                         if (frameIndex < 0)
                                                                         {
                                                                             EditingViewSolution.EditViewModel.TrackerViewModel.EmptyVOSObjectImage();
                                                                         }
                                                                         else
                                                                         {
                                                                             // The display frame is kept below the duration, as
                                                                             // with tags.
                                                                             if (frameIndex == EditingViewSolution.EditViewModel.CurrentTimeline.Duration)
                                                                             {
                                                                                 frameIndex--;
                                                                             }

                                                                             if (effectTrack.VOSTracker.FindMask((uint)frameIndex))
                                                                             {
                                                                                 _vosObjectFrameIndex = frameIndex;
                                                                                 MFEditing.MaskInfo inputMaskInfo = new MFEditing.MaskInfo();
                                                                                 inputMaskInfo.frame_idx = (uint)_vosObjectFrameIndex;
                                                                                 inputMaskInfo.obj_id = (uint)effectTrack.VOSTracker.GetID();
                                                                                 inputMaskInfo.background_color = 0;
                                                                                 MFEditing.ImageData image = (_model as MFPlayer).GetVosMask(inputMaskInfo);
                                                                                 EditingViewSolution.EditViewModel.TrackerViewModel.RefreshVOSObjectImage(image);
                                                                             }
                                                                             else
                                                                             {
                                                                                 NVTrace.TraceOutput("Cannot find mask on: {0}", frameIndex);
                                                                             }
                                                                         }

                                                                     }));
        }

        /// <summary>
        /// Clears only the area points at the current frame and recomputes the object, as one undo
        /// step.
        /// </summary>
        public void ClearAreaPoints()
        {
            if (!CanEditVOSObject())
            {
                return;
            }

            SegmentTrackingTrack track = CurrentTimeline.SelectEffectTrack as SegmentTrackingTrack;
            if (track == null)
            {
                return;
            }

            if(this.TrackAreaAction == TrackAreaAction.None)
            {
                return;
            }

            long position = CurrentPlayPosition;
            if (position == EditingViewSolution.EditViewModel.CurrentTimeline.Duration)
            {
                position--;
            }
            History.Start("Clear Area Point", EditingViewSolution.OnTimelineChanged);
            track.ClearAreaPoints(position);
            track.UpdateByAreaAction(position);
            _isChangeVOSObject = true;
            History.Commit();
        }

        /// <summary>
        /// Segmentation edits need a finished import, the Segement method, a current timeline, a
        /// selected segmentation track that is not finalized, and no tracking in progress.
        /// </summary>
        private bool CanEditVOSObject()
        {
            if (!(ImportFinished))
            {
                return false;
            }

            if (_trackingMethod != TrackingMethod.Segement)
            {
                return false;
            }

            if (CurrentTimeline == null)
            {
                return false;
            }

            SegmentTrackingTrack effectTrack = CurrentTimeline.SelectEffectTrack as SegmentTrackingTrack;
            if (effectTrack == null)
            {
                return false;
            }

            if (effectTrack.IsFinalized)
            {
                return false;
            }

            if (EditingViewSolution.EditViewModel.IsTracking)
            {
                return false;
            }

            return true;
        }
    
        /// <summary>
        /// Finalizes the selected object after confirmation, unless confirmation was turned off.
        /// Flushing the undo history means earlier edits cannot be undone past this point. The
        /// overlays, the mask view and the cache flag are then refreshed.
        /// </summary>
        public void FinalizeVOSObject()
        {
            if (!CanEditVOSObject())
            {
                return;
            }

            if (!EditingSolution.Configuration.Comfirm.FinishEditing)
            {
                MessageDialog confirmDlg = new MessageDialog(Strings.GetString("idsFinishEditingConfirm"),MessageDialogType.YesNoType, Strings.GetString("idsFinishEditing"), true);
                var result = confirmDlg.ShowDialog();
                if (result != null && result.Value)
                {
                    // Answering yes stores the dialog's never-show-again choice, so the
                    // confirmation can be skipped next time.
                    EditingSolution.Configuration.Comfirm.FinishEditing = confirmDlg.GetNeverShowAgainState();
                }
                else
                {
                    return;
                }
            }
            
            SegmentTrackingTrack track = CurrentTimeline.SelectEffectTrack as SegmentTrackingTrack;
            _isChangeVOSObject = true;
            track.FinalizeVOSObject();
            
            if(CurrentTimeline.UndoHistory != null)
            {
                CurrentTimeline.UndoHistory.Flush();
            }
            UpdateAreaActionItems();
            UpdateVOSObject();
            
            MemUsageHelper.OutOfCache = false;
            Refresh();
        }

        /// <summary>
        /// Moves from segmentation to the effects step. It runs only when not already there and the
        /// timeline allows it, and it needs a Pro license. The license is read again after the
        /// offer dialog, so a license gained there lets the step proceed. After confirmation it
        /// finalizes all objects and switches the step.
        /// </summary>
        public void ToVOSEffectStep()
        {
            if (_trackingMethod != TrackingMethod.Segement)
            {
                return;
            }

            if (CurrentTimeline == null)
            {
                return;
            }

            if (EditingViewSolution.EditViewModel?.TrackerViewModel?.TrackStep == TrackStep.Effects)
            {
                return;
            }

            if (!CurrentTimeline.CanToVOSEffectStep())
            {
                return;
            }

            if(!LicenseHelper.Instance.IsPro)
            {
                GetProHelper.ShowGetProDialog();
            }
            
            if (!LicenseHelper.Instance.IsPro)
            {
                return;
            }

            if (!EditingSolution.Configuration.Comfirm.AddEffect)
            {
                MessageDialog confirmDlg = new MessageDialog(Strings.GetString("idsNextStepConfirm"), MessageDialogType.YesNoType, Strings.GetString("idsNextStep"), true);
                var result = confirmDlg.ShowDialog();
                if (result != null && result.Value)
                {
                    EditingSolution.Configuration.Comfirm.AddEffect = confirmDlg.GetNeverShowAgainState();
                }
                else
                {
                    return;
                }
            }

            this.TrackAreaAction = TrackAreaAction.None;
            _isChangeVOSObject = true;
            CurrentTimeline.FinalizeAllVOSEffect();
            UpdateAreaActionItems();
            UpdateVOSObject();
            EditingViewSolution.EditViewModel.TrackerViewModel.TrackStep = TrackStep.Effects;
            MemUsageHelper.OutOfCache = false;
            Refresh();
            ProjectManager.Instance.IsProjectModified = true;
        }

        #region IVosTrackerEvent

        /// <summary>
        /// Tracker error callback. Out of memory marks the cache full and shows the message on the
        /// UI thread; any other non-OK error is traced.
        /// </summary>
        public void OnError(VosTrackerError error)
        {
            if (error == VosTrackerError.OutOfMemory)
            {
                MemUsageHelper.OutOfCache = true;
    
                Application.Current.Dispatcher.BeginInvoke((Action) (() =>
                {
                    ShowOutofCacheMessage();
                }));
            }

            if (error != VosTrackerError.OK)
            {
                NVTrace.TraceOutput("VosTrackerError: {0}", error.ToString());
            }
        }

        private void ShowOutofCacheMessage()
        {
            if(!_isShowingCacheError)
            {
                MessageDialog confirmDlg = new MessageDialog(Strings.GetString("idsFullCacheError"),MessageDialogType.OKType, Strings.GetString("idsError"), false);
                _isShowingCacheError = true;
                confirmDlg.ShowDialog();
                _isShowingCacheError = false;
            }
        }

        #endregion

        /// <summary>
        /// Runs when the VOS engine is ready. It offers the cache-folder dialog after an import,
        /// checks memory for the source resolution, and sets which play resolutions can be chosen.
        /// Insufficient memory leaves the flags unchanged.
        /// </summary>
        private void VosReady(VosReadyEventArgs args)
        {
            if (_trackingMethod != TrackingMethod.Segement)
            {
                return;
            }

            if (ImportFinished)
            {
                CloseProgressDialog();
                ShowCacheSettingDialog();
            }

            if (!CheckMemoryForVOSTracking())
            {
                return;
            }

            // SD sources disable both the medium and low choices, HD disables medium only, and
            // larger sources keep both.
            CanToMedium = CanToLow = true;

            if (IsSD)
            {
                CanToMedium = CanToLow = false;
            }
            else if (IsHD)
            {
                CanToMedium = false;
            }

            Refresh();
        }

        /// <summary>
        /// Compares the memory needed for tracking at the source resolution with what is available.
        /// When short, the figures are shown with one decimal, the open file is cleared, and the
        /// app returns to the start page.
        /// </summary>
        private bool CheckMemoryForVOSTracking()
        {
            uint width = EditingSolution.TrackerOption.timeline.width;
            uint height = EditingSolution.TrackerOption.timeline.height;
            var check = MemoryCheck.CheckForTracking(width, height);
            if (!check.IsSufficient)
            {
                string errorMessage = Strings.GetString("idsInsufficientMemoryMsg")
                    .Replace("[VIDEO_RESOLUTION]", check.ResolutionLabel)
                    .Replace("[REQUIRED_MEMORY]", check.RequiredCommitGB.ToString("F1"))
                    .Replace("[AVAILABLE_MEMORY]", check.AvailableCommitGB.ToString("F1"))
                    .Replace("\\n", Environment.NewLine);
                MessageDialog memoryDlg = new MessageDialog(
                    errorMessage,
                    MessageDialogType.OKType,
                    Strings.GetString("idsInsufficientMemory"),
                    false,
                    "https://support.example/?p=41913");
                memoryDlg.ShowDialog();

                if (!string.IsNullOrEmpty(ProjectManager.Instance.CurVideoName))
                {
                    EditingSolution.GetEvent<FileClearedEvent>().Publish(new FileClearedEventArgs());
                    ProjectManager.Instance.CurVideoName = null;
                }
                MainWindow.SwitchPage(PageId.StartPage);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the player mode only to a player that is initialized and bound; errors are
        /// logged rather than thrown.
        /// </summary>
        public void SetVOSPlayerMode(PlayerMode playerMode)
        {
            try
            {
                if (_model != null && _isPlayerBinded && _isPlayerInited)
                {
                    (_model as MFPlayer).SetVOSPlayerMode(playerMode);
                }
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// Offers the cache-folder choice once, because the shown flag is set before the dialog
        /// opens. If the chosen folder is on another drive root, for example moving from C:\ to
        /// D:\, the VOS inference is given a new disk limit while its GPU and CPU limits stay the
        /// same.
        /// </summary>
        public void ShowCacheSettingDialog()
        {
            if (!EditingSolution.Configuration.Segment.IsCacheFolderShowed)
            {
                string oldCache = EditingSolution.Configuration.Segment.CacheFolder;
                string cacheFoloder = MemUsageHelper.GetDefaultSegmentCacheFolder();
                if (string.IsNullOrEmpty(cacheFoloder))
                {
                    cacheFoloder = EditingSolution.Configuration.Segment.CacheFolder;
                }

                EditingSolution.Configuration.Segment.IsCacheFolderShowed = true;
                var dialog = new CacheFolderDialog(cacheFoloder);
                var result = dialog.ShowDialog();
                if (result != null && result.Value)
                {
                    EditingSolution.Configuration.Segment.CacheFolder = dialog.CacheFolder;
                    EditingSolution.Configuration.Save();
                    if (Path.GetPathRoot(oldCache) != Path.GetPathRoot(EditingSolution.Configuration.Segment.CacheFolder))
                    {
                        Timeline timeline = (EditingSolution.Manager.CurrentItem.Movie as Timeline);
                        if (timeline != null && timeline.EngineTimeline != null && !timeline.EngineTimeline.IsDisposed)
                        {
                            var vosInfer = timeline.EngineTimeline.VosInfer;
                            if (vosInfer != null)
                            {
                                var config = vosInfer.Config;
                                vosInfer.ChangeMemoryLimit(config.gpuLim, config.cpuLim, MemUsageHelper.GetDiskLim());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These size classes use the longer side of the source, so a portrait 1080x1920 video is
        /// FullHD. The classes are exclusive: above 1920 is 4K, 1920 is FullHD, 1281 to 1919 is
        /// UpperHD, 1280 is HD, and below 1280 is SD.
        /// </summary>
        private bool Is4K
        {
            get
            {
                return ValidWidth > 1920;
            }
        }

        private bool IsFullHD
        {
            get
            {
                if (Is4K)
                    return false;

                return ValidWidth >= 1920;
            }
        }

        private bool IsUpperHD
        {
            get
            {
                if (Is4K || IsFullHD)
                    return false;

                return ValidWidth > 1280;
            }
        }

        private bool IsHD
        {
            get
            {
                if ( Is4K || IsFullHD || IsUpperHD)
                    return false;

                return ValidWidth >= 1280;
            }
        }

        private bool IsSD
        {
            get
            {
                if ( Is4K || IsFullHD || IsUpperHD || IsHD)
                    return false;

                return ValidWidth <  1280;
            }
        }

        private uint ValidWidth
        {
            get
            { return Math.Max(EditingSolution.TrackerOption.timeline.width, EditingSolution.TrackerOption.timeline.height); }            
        }

        /// <summary>
        /// Maps the chosen index to a play resolution. Index 1 gives Medium, or FourK for a 4K
        /// source; index 2 gives High, or Medium for a 4K source; any other index gives Low. The
        /// resolution is sent only when a player exists.
        /// </summary>
        public void SetVosPlayResolution(int selectIndex)
        {
            VosPlayResolution resolution = VosPlayResolution.Low;
            if (selectIndex == 1)
            {
                resolution = VosPlayResolution.Medium;
                if (Is4K)
                {
                    resolution = VosPlayResolution.FourK;
                }
                else if (IsFullHD || IsUpperHD)
                {
                    resolution = VosPlayResolution.Medium;
                }
            }
            else if (selectIndex == 2)
            {
                resolution = VosPlayResolution.High;
                if (Is4K)
                {
                    resolution = VosPlayResolution.Medium;
                }
                else if (IsFullHD || IsUpperHD || IsHD)
                {
                    resolution = VosPlayResolution.High;
                }
            }

            if (_model != null)
            {
                NVTrace.TraceOutput("SetVosPlayResolution: {0}", resolution.ToString());
                (_model as MFPlayer).SetVosPlayResolution(resolution);
            }
        }
    }

}
