/*
 * Drives media preview and light video editing for the current recode job, and subclasses supply
 * the playback controller and the reactions to source, title and job changes. Activation attaches
 * the master's current job view model and takes its media source. Playback starts only once a UI
 * panel has been handed over as the rendering surface, and a background thread waits for that when
 * needed. Crop, trim and rotate editors are created lazily for the playing title and report edits
 * back through a shared handler. The liveGuide operation levels are updated as edit mode,
 * split-by-chapter and revert change.
 */
using Ellemex.Recode.Deviceless;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Encoding.PTT.Helpers;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Manager;
using Ellemex.Recode.Resources;
using Ellemex.Recode.CommonContracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ellemex.Recode.ViewModels
{
    public abstract class MasterPlaybackVM : MainVMBase, IPlaybackViewModel
    {
        protected JobVMBase _currentJobViewModel;
        protected GenericPlaybackController _playbackController;
        protected IMediaSource _mediaSource;
        protected IMediaItem _currentlyPlayingTitle;
        /// <summary>
        /// Signalled by SetRenderingSurfaceContainer and reset by
        /// InvalidateRenderingSurfaceContainer; StartPlayback threads block on it while no surface
        /// exists.
        /// </summary>
        protected AutoResetEvent _renderingSurfaceContainerValid;
        /// <summary>
        /// Set when the media player reports setup finished, and reset when a change of rendering
        /// target drops the controller.
        /// </summary>
        protected AutoResetEvent _controllerValid;
        protected bool _renderingSurfaceIsInitialized;
        protected bool _controllerIsInitialized;
        protected bool _isEditMode;
        protected bool _isVideoStop;
        private VideoEditMode _editMode;
        protected VideoCropVM _cropSettings;
        protected VideoTrimVM _trimSettings;
        protected VideoRotateVM _rotateSettings;
        private VideoEditCache _videoEditCache;
        private bool _disposed;
        private ObservableCollection<ChapterMarkerViewModel> mChapterMarkers;
        /// <summary>
        /// Becomes true on any edit-VM change or split toggle since activation; OnPlaybackDone only
        /// restores the edit cache on cancel when this is set.
        /// </summary>
        private bool _isModifyed;
        /// <summary>
        /// While true, CanExecutePlayItem refuses playback, which blocks both Play and
        /// PlayItemCommand.
        /// </summary>
        protected bool IsMenuTitleSelected;
        /// <summary>
        /// Read when the controller is lazily created, so it must be set before the first read of
        /// Controller to take effect without a rebuild.
        /// </summary>
        protected RenderingTargetType _renderingTargetType = RenderingTargetType.WinHandle;
        private TimeSpan _duration;
        private RelayCommand _doneCommand;
        private RelayCommand _cancelCommand;

        public abstract GenericPlaybackController CreateVideoPlaybackController(RenderingTargetType renderingType);
        protected abstract void CurrentlyPlayingTitleChanged();
        protected abstract void CurrentJobPropertyChangedHandler(object sender, PropertyChangedEventArgs e);
        protected abstract void MediaSourceChanged();

        public MasterPlaybackVM()
        {
            Titles = new ObservableCollection<PttItem>();
            _renderingSurfaceIsInitialized = false;
            _controllerIsInitialized = false;
            _renderingSurfaceContainerValid = new AutoResetEvent(false);
            _controllerValid = new AutoResetEvent(false);

            // Unsubscribed in Dispose; without that the static event would keep this instance
            // reachable.
            PowerManagement.SystemSuspending += PowerManagement_SystemSuspending;
        }

        // Provides access to the UI state of the playback
        public PlaybackSelectionVM GetPlaybackSelection(bool currentTitleOnly)
        {
            // A new selection object is built on each call, wrapping this view model.
            return new PlaybackSelectionVM(this, currentTitleOnly);
        }

        // The viewable titles of the playback source
        public ObservableCollection<PttItem> Titles { get; protected set; }

        /// <summary>
        /// Requires a current job view model, which is attached in OnActivated and detached in
        /// OnDeactivated; reading this outside that window dereferences null.
        /// </summary>
        public bool IsAudioJob => _currentJobViewModel.JobType == RecodeJobType.AudioFileTranscodingJob;
      
        public JobVMBase JobViewModel
        {
            get { return _currentJobViewModel; }
        }

        public VideoCropVM CropSettings
        {
            get
            {
                // Built against whatever title is playing at first read; later title changes reach
                // it through ResetMediaItem in the CurrentlyPlayingTitle setter.
                if (_cropSettings == null)
                {
                    _cropSettings = new VideoCropVM(CurrentlyPlayingTitle);
                    _cropSettings.OnModifyed += Settings_OnModifyed;
                }
                return _cropSettings;
            }
        }

        public VideoTrimVM TrimSettings
        {
            get
            {
                if (_trimSettings == null)
                {
                    // Also seeded with the current Duration; the Duration setter keeps it in step
                    // afterwards via SetDuration.
                    _trimSettings = new VideoTrimVM(CurrentlyPlayingTitle, Duration);
                    _trimSettings.OnModifyed += Settings_OnModifyed;
                }
                return _trimSettings;
            }
        }

        /// <summary>
        /// Turns chapter start points into closed ranges: each chapter ends where the next begins,
        /// and the last ends at the title length. Example with starts 0, 100, 250 and length 400
        /// gives ranges 0–100, 100–250, 250–400. An empty list is left unchanged.
        /// </summary>
        void AdjustChapterInfo(List<ChaptersHelper.Chapter> listItems, long titleDuration)
        {
            int itemsCount = listItems.Count;
            if (itemsCount > 0)
            {
                for (int i = 1; i < itemsCount; i++)
                {
                    listItems[i - 1].End = listItems[i].Start;
                }

                listItems[itemsCount - 1].End = titleDuration;
            }
        }

        private void UpdateChapterMarkers()
        {
            // Only real DVD titles get markers; DVD menus derive from PttDvdTitle and are excluded
            // explicitly. For other titles the existing markers are left as they are.
            if (CurrentlyPlayingTitle != null && CurrentlyPlayingTitle is PttDvdTitle && !(CurrentlyPlayingTitle is PttDvdMenu))
            {
                PttDvdTitle currentDvdTitle = (CurrentlyPlayingTitle as PttDvdTitle);
                List<ChaptersHelper.Chapter> listItems = currentDvdTitle.GetChapters().ToList();
                // The title's Duration is read as milliseconds elsewhere in this class, and 10000
                // is the millisecond-to-tick factor of TimeSpan, so the last chapter end is in
                // ticks, e.g. 90000 ms becomes 900000000.
                AdjustChapterInfo(listItems, currentDvdTitle.Duration*10000);
                // The collection is cleared and refilled in place rather than replaced, so
                // bindings to the same ObservableCollection see the new markers.
                ChapterMarkers.Clear();
                foreach (var chapter in listItems)
                {
                    ChapterMarkerViewModel chapterMarker = new ChapterMarkerViewModel(chapter, currentDvdTitle.Duration);
                    ChapterMarkers.Add(chapterMarker);
                }
                ReportPropertyChanged("ChapterMarkers");
            }    
        }

        public ObservableCollection<ChapterMarkerViewModel> ChapterMarkers
        {
            get
            {
                if (mChapterMarkers == null)
                {
                    // Created on first read so the property never returns null, even before any
                    // DVD title has been played.
                    mChapterMarkers = new ObservableCollection<ChapterMarkerViewModel>();
                }
                return mChapterMarkers;
            }
        }

        public VideoRotateVM RotateSettings
        {
            get
            {
                if (_rotateSettings == null)
                {
                    // Same lazy pattern as CropSettings; the edit handler is attached once at
                    // creation and detached in OnDeactivated for full-screen players.
                    _rotateSettings = new VideoRotateVM(CurrentlyPlayingTitle);
                    _rotateSettings.OnModifyed += Settings_OnModifyed;
                }
                return _rotateSettings;
            }
        }

        // The sender is for now always a VideoEditVM
        void Settings_OnModifyed(object sender, EventArgs e)
        {
            // Any report from any editor marks the session as modified, which later decides
            // whether cancel restores the cache.
            if (!_isModifyed)
            {
                _isModifyed = true;
            }

            // Only rotation is applied live to the player; crop and trim changes are only recorded
            // here.
            if ((sender != null) && (sender == _rotateSettings))
            {
                // Reading Controller creates the playback controller if none exists yet.
                Controller.RotateVideo(RotateSettings.Rotate);

                if (!Controller.IsPlaying)
                {
                    // When paused or stopped, the position is moved forward by one millisecond so
                    // the controller receives a new position after the rotation is applied.
                    Controller.Position = Controller.Position + TimeSpan.FromMilliseconds(1);                    
                }
            }
        }

        public bool IsSpliteByChapter
        {
            get
            {
                // Non-DVD titles always report false, whatever flag the media item holds.
                return CurrentlyPlayingTitle != null && CurrentlyPlayingTitle is PttDvdTitle && CurrentlyPlayingTitle.IsSpliteByChapter;
            }
            set
            {
                // Writes are ignored for anything that is not a DVD title, and no change
                // notification is raised then.
                if ((CurrentlyPlayingTitle != null && CurrentlyPlayingTitle is PttDvdTitle))
                {
                    _isModifyed = true;
                    CurrentlyPlayingTitle.IsSpliteByChapter = value;
                    ReportPropertyChanged("IsSpliteByChapter");
                    ReportPropertyChanged("EditMode");

                    // Enabling split discards pending trim and crop edits and leaves edit mode;
                    // rotation is not reverted here.
                    if (value)
                    {
                        if (Locator.Instance.MasterVM.liveGuide != null)
                            Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, NeGuide.PlaybackEditSplitFunctionId);

                        if (_trimSettings != null)
                        {
                            _trimSettings.RevertToOriginal();
                        }

                        if (_cropSettings != null)
                        {
                            _cropSettings.RevertToOriginal();
                        }

                        EditMode = VideoEditMode.None;
                    }
                    else
                    {
                        // Disabling only clears the third guide level when it still shows the
                        // split function, so another selection made meanwhile is kept.
                        if (Locator.Instance.MasterVM.liveGuide != null && Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.ThreeLevelsDown) == NeGuide.PlaybackEditSplitFunctionId)
                            Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, NeGuide.PlaybackEditNoFunctionId);
                    }
                }
            }
        }

        public VideoEditMode EditMode
        {
            get {return _editMode;}
            set
            {
                // Default level-three value used when edit mode is switched off.
                int valueEditSelect = NeGuide.PlaybackEditNoFunctionId;

                Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.OneLevelDown);

                int level2Action = Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.TwoLevelsDown);
                // The current second and third guide levels decide which level-three entry the new
                // mode selects.
                int editSelectGuideStatus = Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.ThreeLevelsDown);

                if (_editMode != value)
                {
                    // Switching to None clears level three unless split-by-chapter owns it; Trim
                    // and Crop map the second-level value to a level-three entry, and second-level
                    // values without a case leave the guide unchanged.
                    if (value == VideoEditMode.None && editSelectGuideStatus != NeGuide.PlaybackEditSplitFunctionId)
                        Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, valueEditSelect);
                    else if (value == VideoEditMode.Trim)
                    {
                        switch (level2Action)
                        {
                            case 5:
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, 13);
                                break;
                            case 6:
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, 15);
                                break;
                            case 7:
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, 12);
                                break;
                            case 8:
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, 15);
                                break;
                        }
                    }
                    else if (value == VideoEditMode.Crop)
                    {
                        switch (level2Action)
                        {
                            case 5:
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, 12);
                                break;
                            case 7:
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, 11);
                                break;
                        }
                    }
                    else if (value == VideoEditMode.Rotate)
                    {
                        Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, 13);
                    }
                    // The mode is stored and announced regardless of whether a guide entry was
                    // selected.
                    _editMode = value;
                    ReportPropertyChanged("EditMode");
                }            
                else
                {
                    // Re-setting the same mode still resets level three to the no-function entry,
                    // unless split-by-chapter is shown there.
                    if (editSelectGuideStatus != NeGuide.PlaybackEditSplitFunctionId)
                        Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, NeGuide.PlaybackEditNoFunctionId);
                }
            }            
        }

        public bool IsRotateAvailable
        {
            get
            {
                // Rotation is offered only for plain video files in a media-content job whose
                // profile produces video.
                return MediaSource != null && MediaSource.SourceType == MediaSourceType.VideoFile && _currentJobViewModel is MediaContentJobVM && !(_currentJobViewModel as MediaContentJobVM).IsAudioOnlyProfile; 
            }
        }

        public bool IsSpliteByChapterAvailable
        {
            get
            {
                // DVD angles are excluded even though the source is a DVD.
                bool isDvdAngle = CurrentlyPlayingTitle is PttDvdAngle;
                return MediaSource != null && MediaSource.SourceType == MediaSourceType.DvdVideo && 
                    CurrentlyPlayingTitle != null && _currentJobViewModel is MediaContentJobVM && 
                    !(_currentJobViewModel as MediaContentJobVM).IsAudioOnlyProfile && !isDvdAngle; 
            }
        }

        public bool IsCroppingAvailable
        {
            get
            {
                bool isAudio = false;
                var currentJobViewModel = _currentJobViewModel as MediaContentJobVM;
                if (currentJobViewModel != null)
                    isAudio = currentJobViewModel.IsAudioOnlyProfile;

                // A non-media-content job counts as not audio, so cropping then depends only on
                // the OS check.
                return !isAudio && Locator.Instance.IsOSVistaOrHigher;
            }
        }

        public bool IsFullScreenPlayer { get; set; }

        public bool IsEditMode
        {
            get
            {
                return _isEditMode;
            }
            set
            {
                if (_isEditMode != value)
                {
                    // Turning edit mode on consumes a license usage; if the license refuses, the
                    // flag stays false and the UI is notified of that value.
                    if (value && !LicenseHelper.ConsumeLicenseLimitation(Ellemex.License.LicenseLimitationId.PremiumPlus_EditMode_Usage))
                        _isEditMode = false;
                    else
                        _isEditMode = value;

                    // Rotation is shown in the player only in full-screen edit mode; otherwise the
                    // picture is reset to 0.
                    Controller.RotateVideo(IsFullScreenPlayer && IsEditMode ? RotateSettings.Rotate : 0);
                    ReportPropertyChanged("IsEditMode");
                }

                // The guide updates below run on every write, including writes that do not change
                // the value.
                if (!_isVideoStop && !_isEditMode)
                {
                    Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.FiveLevelsDown, NeGuide.FiveEditingStopFunctionId);
                }
                else if(_isEditMode)
                {
                    int level1Action = Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.OneLevelDown);
                    int level2Action = Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.TwoLevelsDown);
                    int guideLevel5Action = Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.FiveLevelsDown);

                    // When level five already holds 4 or 5 the guide is left alone; otherwise
                    // level two is re-selected from the current main operation and level five is
                    // set to 5 for the DVD or audio-CD branch and 4 for the others.
                    if (guideLevel5Action != 5 && guideLevel5Action != 4)
                    {
                        if (level1Action == NeGuide.MainOperationPlay)
                        {
                            if (level2Action == NeGuide.PlaybackVideoDVDFunction)
                            {
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.TwoLevelsDown, NeGuide.PlaybackVideoDVDFunction);
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.FiveLevelsDown, 5);                               
                            }
                            else
                            {
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.TwoLevelsDown, NeGuide.PlaybackVideoMovieFunction);
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.FiveLevelsDown, 4);
                            }
                        }
                        else if (level1Action == NeGuide.MainOperationAudio)
                        {
                            if (level2Action == NeGuide.PlaybackAudioCD)
                            {
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.TwoLevelsDown, NeGuide.PlaybackAudioCD);                                
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.FiveLevelsDown, 5);
                            }
                            else
                            {
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.TwoLevelsDown, NeGuide.PlaybackAudioFileFunction);
                                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.FiveLevelsDown, 4);
                            }                            
                        }                        
                    }
                }
            }
        }

        public bool IsVideoStop
        {
            get
            {
                return _isVideoStop;
            }
            set
            {
                if (_isVideoStop != value)
                {
                    _isVideoStop = value;
                    // Leaving the stopped state outside edit mode selects the level-five
                    // editing-stop entry, as IsEditMode does.
                    if (!_isVideoStop && !_isEditMode)
                    {
                        Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.FiveLevelsDown, NeGuide.FiveEditingStopFunctionId);
                    }

                    ReportPropertyChanged("IsVideoStop");
                }
            }
        }

        public bool IsEditAvailable
        {
            get
            {
                MediaContentJobVM currentJobViewModel = _currentJobViewModel as MediaContentJobVM;
                // False whenever the job is not a media-content job.
                return currentJobViewModel != null && currentJobViewModel.IsEditAvailable;
            }
        }

        public bool IsEditAdvertised
        {
            get
            {
                MediaContentJobVM currentJobViewModel = _currentJobViewModel as MediaContentJobVM;
                // Same rule as IsEditAvailable, read from the job's IsEditAdvertised.
                return currentJobViewModel != null && currentJobViewModel.IsEditAdvertised;
            }
        }

        // Creates and initializes a MediaPlayback controller when this is required
        public GenericPlaybackController Controller
        {
            get
            {
                if (_playbackController == null)
                {
                    // The controller is built for the target type current at this moment; changing
                    // RenderingTargetType later drops it so the next read rebuilds it.
                    _playbackController = CreateVideoPlaybackController(RenderingTargetType);
                    // The new controller is told the current title before any handlers are
                    // attached.
                    UpdateCurrentTitle(_playbackController);
                    // Both subscriptions are removed again in ReleasePlaybackController.
                    _playbackController.MediaPlayer.OnSetup += MediaPlayerSetupFinished;
                    _playbackController.PropertyChanged += ControllerPropertyChangedHandler;
                    ReportPropertyChanged("Controller");
                }
                return _playbackController;
            }
        }

        protected virtual void UpdateCurrentTitle(GenericPlaybackController controller)
        {
            // Subclasses may override to pass a different item to the controller.
            controller.CurrentlyPlayingTitle = CurrentlyPlayingTitle;
        }

        // The playback target type
        public RenderingTargetType RenderingTargetType
        {
            get { return _renderingTargetType; }
            set
            {
                // Changing the type only disposes an existing controller; the next Controller read
                // creates one of the new type, and the controller state is marked not ready until
                // its media player reports setup again.
                if (_renderingTargetType != value && _playbackController != null)
                {
                    ReleasePlaybackController();
                    _controllerValid.Reset();
                    _controllerIsInitialized = false;
                }
                _renderingTargetType = value;
                ReportPropertyChanged("RenderingTargetType");
            }
        }

        // The title caption of the player
        public override string Title
        {
            // The source name is appended after a space; with no source the caption ends with a
            // trailing space.
            get { return StringLoader.Load("idsPlaybackTitle") + " " + (MediaSource != null ? MediaSource.Name : ""); }
        }

        // Indicates whether the item can be selected from the 'Player' playlist viewer
        public virtual bool CanSelectTitles
        {
            get { return false; }
        }

        // The media source
        public IMediaSource MediaSource
        {
            get { return _mediaSource; }
            set
            {
                // Only a different reference triggers the subclass hook and notification; Play
                // relies on this by clearing and re-setting the source.
                if(_mediaSource != value)
                {
                    _mediaSource = value;
                    MediaSourceChanged();
                    ReportPropertyChanged("MediaSource");
                }
            }
        }

        public IMediaItem CurrentlyPlayingTitle
        {
            get { return _currentlyPlayingTitle; }
            set
            {                
                // Each edit VM that already exists is retargeted to the new title, while ones not
                // yet created are built for it on first read.
                if(_currentlyPlayingTitle != value)
                {
                    _currentlyPlayingTitle = value;
                    if (_cropSettings != null)
                    {
                        _cropSettings.ResetMediaItem(_currentlyPlayingTitle);
                    }
                    if (_trimSettings != null)
                    {
                        _trimSettings.ResetMediaItem(_currentlyPlayingTitle);
                    }
                    if (_rotateSettings != null)
                    {
                        _rotateSettings.ResetMediaItem(_currentlyPlayingTitle);
                    }
                    // A null title keeps the previous Duration.
                    if (value != null)
                    {
                        Duration = TimeSpan.FromMilliseconds(value.Duration);
                    }
                    CurrentlyPlayingTitleChanged();
                    // Reading Controller here creates the controller if none exists, even when the
                    // title is being cleared, as Cancel does.
                    Controller.Position = TimeSpan.Zero;
                    ReportPropertyChanged("CurrentlyPlayingTitle");
                    ReportPropertyChanged("IsSpliteByChapter");
                    ReportPropertyChanged("IsSpliteByChapterAvailable");
                    // Runs after notifications so chapter markers are rebuilt for the new DVD
                    // title.
                    UpdateChapterMarkers();
                }
            }
        }

        public TimeSpan Duration
        {
            get { return _duration; }
            set
            {
                if (_duration != value)
                {
                    _duration = value;
                    ReportPropertyChanged("Duration");
                    if (_trimSettings != null)
                    {
                        // Keeps the trim range bound to the new length; an editor created later is
                        // seeded from Duration directly.
                        _trimSettings.SetDuration(value);
                    }
                }
            }
        }

        // Bracket the creation, change and activation of the dedicated video rendering surface container in your UI with
        // calls to InvalidateRenderingSurfaceContainer and SetRenderingSurfaceContainer
        public void InvalidateRenderingSurfaceContainer()
        {
            // Marks the surface gone so later StartPlayback calls wait on a background thread
            // instead of playing at once.
            _renderingSurfaceIsInitialized = false;
            _renderingSurfaceContainerValid.Reset();
        }
        public void SetRenderingSurfaceContainer(Panel panel)
        {
            // Creates the controller if needed and moves its rendering surface into the panel
            // before releasing any waiting playback thread.
            Controller.MoveRenderingSurfaceTo(panel);
            _renderingSurfaceIsInitialized = true;
            // AutoResetEvent wakes one waiter per Set and then resets, so each Set lets one
            // pending StartPlayback thread through.
            _renderingSurfaceContainerValid.Set();
        }

        // The private method for initiating playback operation an a singular thread, excluding multiple players from independently accessing the MediaPlayer
        void Play(IMediaSource mediaSource, bool startPaused)
        {
            // The body runs through DispatcherHelper with this object's Dispatcher, so background
            // callers from StartPlayback reach the source and controller through it.
            DispatcherHelper.InvokeAccessAction(Dispatcher, () => 
            {
                // Clearing first makes the next assignment count as a change, so
                // MediaSourceChanged runs even when the same source is played again.
                MediaSource = null;                
                MediaSource = mediaSource;
                // Requires an existing controller and surface; when the check fails nothing is
                // played and no error is raised.
                if (!CanExecutePlayItem())
                {
                    return;
                }
                Controller.StartPaused = startPaused;
                Controller.Play(mediaSource, IsFullScreenPlayer && IsEditMode ? RotateSettings.Rotate : 0);
            });
        }

        // Play must be deligated as a thread with initialized video surface container
        public void StartPlayback(IMediaSource mediaSource, bool startPaused = true)
        {
            // Without a surface the call returns at once and a background thread plays later,
            // after SetRenderingSurfaceContainer signals; being a background thread, it does not
            // keep the process alive if that never happens.
            if (!_renderingSurfaceIsInitialized)
            {
                new Thread(() =>
                {
                    _renderingSurfaceContainerValid.WaitOne();
                    Play(mediaSource, startPaused);
                })
                {
                    IsBackground = true
                }.Start();
            }
            else
            {
                Play(mediaSource, startPaused);
            }
        }

        public virtual void StopCurrentPlayback()
        {
            // Creates a controller if none exists, just to stop it.
            Controller.Stop();
        }

        public override bool Cancel()
        {
            // Clearing the title resets the edit VMs and the controller position through the
            // property setter.
            CurrentlyPlayingTitle = null;
            JobListVMBase previousJobListVM = Locator.Instance.MasterVM.PreviousJobListVMToCancel;
            // With no previous job list to cancel, cancelling succeeds.
            return previousJobListVM == null || previousJobListVM.Cancel();
        }

        protected override void Dispose(bool releaseManagedResources)
        {
            if (!_disposed)
            {
                // Both readiness flags are cleared on either dispose path.
                _renderingSurfaceIsInitialized = false;
                _controllerIsInitialized = false;
                if (releaseManagedResources)
                {
                    PowerManagement.SystemSuspending -= PowerManagement_SystemSuspending;                
                    // Detaches the job property handler before the controller and events go away.
                    SetCurrentViewModel(null);
                    if (_playbackController != null)
                    {
                        ReleasePlaybackController();
                    }
                    // The wait handles are disposed only after the controller is gone.
                    _controllerValid.Dispose();
                    _renderingSurfaceContainerValid.Dispose();
                }
                _disposed = true;
            }
            // The base Dispose is called on every call, including repeated ones.
            base.Dispose(releaseManagedResources);
        }

        void ReleasePlaybackController()
        {
            // Expects a non-null controller; callers check that first. Handlers are removed before
            // disposal so a dying controller cannot call back into this view model.
            _playbackController.MediaPlayer.OnSetup -= MediaPlayerSetupFinished;
            _playbackController.PropertyChanged -= ControllerPropertyChangedHandler;
            _playbackController.Dispose();
            _playbackController = null;
        }

        void PowerManagement_SystemSuspending(object sender, EventArgs e)
        {
            // Invoke blocks the suspending thread until the UI thread has run the check and stop.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Only stops playback while the master view is in disc playback mode and a
                // controller exists; no controller is created here.
                if (Locator.Instance.MasterVM.ViewMode == "MainViewMode.DiscPlayback" && _playbackController != null)
                {
                    _playbackController.Stop();
                }
            }));
        }

        internal virtual void MediaPlayerSetupFinished(object sender, MediaPlayerSetupEventArgs e)
        {
            // The event is signalled and the flag set once the player finishes setup.
            _controllerIsInitialized = true;
            _controllerValid.Set();
        }

        protected virtual void ControllerPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Duration")
            {
                // The controller's duration is copied into this view model, which also updates the
                // trim editor.
                Duration = Controller.Duration;
            }
            else if (e.PropertyName == "IsPlaying")
            {
                // Any IsPlaying change refreshes the stopped flag from the controller, which may
                // also update the liveGuide.
                IsVideoStop = _playbackController.IsStopped;   
            }
        }

        protected virtual void OnPlaybackDone(bool accept)
        {
            // Accepting writes each editor that was created back to its media item; editors never
            // opened leave the item untouched.
            if (accept)
            {
                // Signal the media manager to update the individual title/track
                if (_cropSettings != null)
                {
                    _cropSettings.UpdateMediaItem();
                }
                if (_trimSettings != null)
                {
                    _trimSettings.UpdateMediaItem();
                }
                if (_rotateSettings != null)
                {
                    _rotateSettings.UpdateMediaItem();
                }
            }
            else if (_isModifyed && _videoEditCache != null)
            {
                _videoEditCache.Restore();
            }

            MediaContentJobVM jobVM = _currentJobViewModel as MediaContentJobVM;
            if (jobVM != null)
            {
                // The job state is refreshed after both accept and cancel.
                jobVM.UpdateState();
            }
        }

        #region Commands

        // Command: Indicates that the playback is done
        public ICommand DoneCommand
        {
            // Created once and reused on later reads.
            get { return _doneCommand ?? (_doneCommand = new RelayCommand(a => OnPlaybackDone(true))); }
        }

        // Command: Cancels the playback without any state change
        public ICommand CancelCommand
        {
            get 
            {
                // Every read of this property clears the stopped flag before the cached command is
                // returned.
                IsVideoStop = false;
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(a => OnPlaybackDone(false))); 
            }
        }

        // Command: Shortcut access to the view model playback API
        public ICommand PlayItemCommand
        {
            get
            {
                // A new command is built on each read; its CanExecute uses the same check as
                // StartPlayback.
                return new RelayCommand (
                    a => 
                    {
                        IsVideoStop = false;
                        Controller.StartPaused = false;
                        // Plays the current source unpaused, applying rotation only in full-screen
                        // edit mode.
                        Controller.Play(MediaSource, IsFullScreenPlayer && IsEditMode ? RotateSettings.Rotate : 0);
                    }, 
                    a => CanExecutePlayItem());
            }
        }
        public virtual ICommand PauseItemCommand
        {
            get
            {
                return new RelayCommand(
                    a => Controller.Pause(),
                    a => _playbackController != null && _playbackController.IsPlaying);
            }
        }
        public virtual ICommand RevertToOriginalCommand
        {
            get
            {
                return new RelayCommand(a => RevertToOriginal());
            }
        }
        #endregion

        protected virtual void RevertToOriginal()
        {            
            int level2Action = Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.TwoLevelsDown);

            // DVD and audio-CD second-level values select the title revert entry, all others the
            // video-title revert entry.
            if (level2Action == NeGuide.PlaybackVideoDVDFunction || level2Action == NeGuide.PlaybackAudioCD)
            {
                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, NeGuide.PlaybackEditRevertTitleFunctionId);
            }
            else
            {
                Locator.Instance.MasterVM.liveGuide.SelectBack(NeGuide.OperationLevel.ThreeLevelsDown, NeGuide.PlaybackEditRevertVideoTitleFunctionId);
            }

            if (_trimSettings != null)
            {
                _trimSettings.RevertToOriginal();
            }
            if (_cropSettings != null)
            {
                _cropSettings.RevertToOriginal();
            }
            if (_rotateSettings != null)
            {
                _rotateSettings.RevertToOriginal();
            }
            // Through the property this only acts on DVD titles; the direct write below also
            // clears the flag on any other title.
            IsSpliteByChapter = false;
            if (CurrentlyPlayingTitle != null)
            {
                CurrentlyPlayingTitle.IsSpliteByChapter = false;
            }
        }

        // View model's activation setter
        protected override void OnActivated()
        {
            base.OnActivated();
            // Each activation starts an unmodified edit session.
            _isModifyed = false;
            // The job handler is moved from the previous job to the current master job.
            SetCurrentViewModel(Locator.Instance.MasterVM.CurrentJobViewModel);
            MediaContentJobVM jobVM = _currentJobViewModel as MediaContentJobVM;
            if (jobVM != null)
            {
                // Setting the source here runs the subclass MediaSourceChanged hook.
                MediaSource = jobVM.MediaSource;
            }
            if (IsFullScreenPlayer)
            {
                // The cache is taken from the source before any edit, so cancel in OnPlaybackDone
                // can restore it.
                _videoEditCache = new VideoEditCache(MediaSource);
            }
        }
        private void SetCurrentViewModel(JobVMBase newValue)
        {
            if (_currentJobViewModel != null)
            {
                // The old job is unsubscribed first so one handler is never left on a job that is
                // no longer current.
                _currentJobViewModel.PropertyChanged -= CurrentJobPropertyChangedHandler;
            }
            _currentJobViewModel = newValue;
            if (_currentJobViewModel != null)
            {
                _currentJobViewModel.PropertyChanged += CurrentJobPropertyChangedHandler;
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (_playbackController != null)
            {
                _playbackController.Stop();
                // Clears the controller's item after stopping; the controller itself is kept for
                // reuse.
                _playbackController.CurrentItem = null;
            }
            // The field is set directly, bypassing the EditMode setter, so no guide change or
            // notification happens.
            _editMode = VideoEditMode.None;
            MediaContentJobVM jobVM = _currentJobViewModel as MediaContentJobVM;
            if (jobVM != null)
            {
                // The job is told about edits before it is detached.
                jobVM.OnVideoEdited();
            }
            SetCurrentViewModel(null);
            if (IsFullScreenPlayer)
            {
                // Full-screen players drop their editors so the next activation builds fresh ones
                // for its title; other players keep them across activations.
                if (_trimSettings != null)
                {
                    _trimSettings.OnModifyed -= Settings_OnModifyed;
                }
                _trimSettings = null;
                if (_cropSettings != null)
                {
                    _cropSettings.OnModifyed -= Settings_OnModifyed;
                }
                _cropSettings = null;
                if (_rotateSettings != null)
                {
                    _rotateSettings.OnModifyed -= Settings_OnModifyed;
                }
                _rotateSettings = null;
                _isModifyed = false;
                _videoEditCache = null;
            }
        }

        // Common check for command validity before playback start
        protected virtual bool CanExecutePlayItem()
        {
            // Playback needs an existing controller, a ready surface, a source and no selected
            // menu title, and the controller must be in the stopped, paused or playing state.
            return _playbackController != null && _renderingSurfaceIsInitialized && MediaSource != null && !IsMenuTitleSelected && (_playbackController.IsStopped || _playbackController.IsPaused || _playbackController.IsPlaying);
        }
    }
}
