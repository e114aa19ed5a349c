/*
 * Wraps an audio timeline item for the editing UI and forwards its properties to the AudioItem
 * held in the shared _model field. The constructor subscribes to the model's beat-marker
 * collection and Dispose unsubscribes, so marker edits made through AddBeatMarker,
 * RemoveBeatMarker or RemoveAllBeatMarkers reach BeatMarker_CollectionChanged while the view model
 * lives. Lazily cached commands connect menu entries to the marker and stream-selection methods,
 * and model edits are grouped between History.Start and History.Commit. InitContextMenu builds the
 * clip menu, and ContextMenu_Opened refreshes the waveform header and command states each time the
 * menu opens. DoFadeIn and DoFadeOut remove conflicting transitions before adding a new one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.Specialized;

using SelleVan.Assets;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.AssetsManager;

using MotionTracker.MTResources;
using MotionTracker.EditingView;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// This class will encapsulate a instance of SelleVan.Editing.AudioItem.
    /// </summary>
    public class AudioItemViewModel : AVFileItemViewModel
    {
        /// <summary>
        /// Each command field starts null and is created on the first read of its matching
        /// property, so every binding gets the same instance.
        /// </summary>
        private DelegateCommand<object> _previousBeatMarkerCommand;
        private DelegateCommand<object> _nextBeatMarkerCommand;
        private DelegateCommand<object> _deleteBeatMarkerCommand;
        private DelegateCommand<object> _deleteAllBeatMarkersCommand;
        private DelegateCommand<object> _createBeatMarkerCommand;
        private DelegateCommand<object> _selectAudioStreamCommand;

        /// <summary>
        /// The cast requires ReadOnlyMarkers to implement INotifyCollectionChanged, or the
        /// constructor throws; the handler attached here is detached again in Dispose.
        /// </summary>
        public AudioItemViewModel(AudioItem item, TreeViewItemViewModel parent)
            : base(item, parent)
        {
            // beat marker
            ((System.Collections.Specialized.INotifyCollectionChanged)item.BeatMarkerManager.ReadOnlyMarkers).CollectionChanged += BeatMarker_CollectionChanged;
        }

        public long AudioStreamDuration
        {
            get { return (_model as AudioItem).AudioStreamDuration; }
        }

        public string FullName
        {
            get
            {
                // Returns an empty string rather than null when the model has no asset ID.
                var assetId = _model.AssetID;
                if (assetId != null)
                    return assetId.MediaAsset.FullName;

                return string.Empty;
            }
        }

        /// <summary>
        /// Stored on the model; ContextMenu_Opened reads it to choose the waveform menu header.
        /// </summary>
        public bool IsWaveFormVisible
        {
            get { return (_model as AudioItem).IsWaveFormVisible; }
            set { (_model as AudioItem).IsWaveFormVisible = value; }
        }

        #region Marker

        /// <summary>
        /// Scales the marker position by posFactor into newPosition, which is written even when the
        /// result is false, and accepts it only inside [start, end] and at least 4 units from
        /// lastPosition. Example: markerPosition 100 and posFactor 0.5 give 50; with start 0, end
        /// 200 and lastPosition 48 the gap is 2, so it returns false.
        /// </summary>
        internal bool CanDisplayMarker(double markerPosition, double posFactor, double start, double end, double lastPosition, ref double newPosition)
        {
            newPosition = posFactor * markerPosition;
            return (newPosition >= start && newPosition <= end && Math.Abs(newPosition - lastPosition) >= 4d);
        }

        public bool CanUseBeatMarker => true;

        public bool IsInNarrationTrack
        {
            get
            {
                if (ParentTrack != null)
                {
                    var audioTrack = ParentTrack.DataModel as AudioTrack;
                    var timeline = ParentTrack.Timeline.DataModel;
                    // The casts to object make this a reference-identity check: true only when
                    // this item's track is the very instance the timeline holds as its narration
                    // track; a missing ParentTrack or a non-audio track gives false.
                    if (audioTrack != null && timeline != null && (object)audioTrack == (object)timeline.NarrationTrack)
                        return true;
                }

                return false;
            }
        }

        public bool IsSeamless => (_model as AudioItem).IsSeamless;

        #region Audio beat makers

        /// <summary>
        /// Execute and can-execute forward to the protected methods in the beat-marker commands
        /// region; the four command properties below follow the same lazy pattern.
        /// </summary>
        public ICommand IPreviousBeatMarkerCommand
        {
            get
            {
                if (_previousBeatMarkerCommand == null)
                {
                    _previousBeatMarkerCommand = new DelegateCommand<object>(param =>
                    {
                        PreviousBeatMarkerCommandExecute(param);
                    },
                    param =>
                    {
                        return CanPreviousBeatMarkerCommandExecute(param);
                    });
                }

                return _previousBeatMarkerCommand;
            }
        }

        public ICommand INextBeatMarkerCommand
        {
            get
            {
                if (_nextBeatMarkerCommand == null)
                {
                    _nextBeatMarkerCommand = new DelegateCommand<object>(param =>
                    {
                        NextBeatMarkerCommandExecute(param);
                    },
                    param =>
                    {
                        return CanNextBeatMarkerCommandExecute(param);
                    });
                }

                return _nextBeatMarkerCommand;
            }
        }

        public ICommand IDeleteBeatMarkerCommand
        {
            get
            {
                if (_deleteBeatMarkerCommand == null)
                {
                    _deleteBeatMarkerCommand = new DelegateCommand<object>(param =>
                    {
                        DeleteBeatMarkerCommandExecute(param);
                    },
                    param =>
                    {
                        return CanDeleteBeatMarkerCommandExecute(param);
                    });
                }

                return _deleteBeatMarkerCommand;
            }
        }

        public ICommand IDeleteAllBeatMarkersCommand
        {
            get
            {
                if (_deleteAllBeatMarkersCommand == null)
                {
                    _deleteAllBeatMarkersCommand = new DelegateCommand<object>(param =>
                    {
                        DeleteAllBeatMarkersCommandExecute(param);
                    },
                    param =>
                    {
                        return CanDeleteAllBeatMarkersCommandExecute(param);
                    });
                }

                return _deleteAllBeatMarkersCommand;
            }
        }

        public ICommand ICreateBeatMarkerCommand
        {
            get
            {
                if (_createBeatMarkerCommand == null)
                {
                    _createBeatMarkerCommand = new DelegateCommand<object>(param =>
                    {
                        CreateBeatMarkCommandExecute(param);
                    },
                    param =>
                    {
                        return CanCreateBeatMarkCommandExecute(param);
                    });
                }

                return _createBeatMarkerCommand;
            }
        }

        #endregion

        #endregion

        #region Navigation select audio stream

        /// <summary>
        /// Acts only on an int parameter, which the audio-stream submenu supplies as the stored
        /// stream index, and is available only while the item is not locked.
        /// </summary>
        public ICommand SelectAudioStreamCommand
        {
            get
            {
                if (_selectAudioStreamCommand == null)
                {
                    _selectAudioStreamCommand = new DelegateCommand<object>(param =>
                    {
                        if (param is int)
                        {
                            var audioItem = _model as AudioItem;
                            if (audioItem != null)
                            {
                                // The stream change is one history step, with
                                // EditingViewSolution.OnTimelineChanged passed as its callback.
                                History.Start("Update the audio stream", EditingViewSolution.OnTimelineChanged);
                                audioItem.ChangeAudioStreamIndex((int)param);
                                History.Commit();
                            }
                        }
                    },
                    param =>
                    {
                        return !IsLocked;
                    });
                }

                return _selectAudioStreamCommand;
            }
        }

        #endregion

        #region Double-click to fade in/out

        protected override void OnMouseDoubleClicked(object sender)
        {
            // Not to add or remove transition by the double-clicked event.
        }

        /// <summary>
        /// True only when the item is strictly longer than the audio transition length:
        /// AssetConfiguration.AudioTransitionDuration times 10,000,000, converted by
        /// RefTime.DurationToFrameCount at the project frame rate. If that conversion gives 30, a
        /// 30-frame item fails and a 31-frame item passes.
        /// </summary>
        internal bool IsCanDoFadeIn()
        {
            return (this.Duration > RefTime.DurationToFrameCount(AssetConfiguration.AudioTransitionDuration * 10000000L, FrameRate));
        }

        /// <summary>
        /// Does nothing when the item is too short; otherwise the new transition's Duration serves
        /// as the conflict window for the removals below.
        /// </summary>
        internal void DoFadeIn()
        {
            if (this.IsCanDoFadeIn())
            {
                TransitionItem fadeInTransitionItem = SelleVan.Editing.TimelineHelper.CreateFadeInTransition(this.DataModel.FrameRate);
                long maxTransitionTimeDur = fadeInTransitionItem.Duration;
                // Clears what the new fade-in would collide with: the current fade-in, a fade-out
                // starting within one transition length of the item start, and the next item's
                // fade-in starting within that same window. Example: StartTime 100, transition 30
                // and a fade-out at 120 give 20, less than 30, so the fade-out is removed.
                if (this.FadeInTransition != null)
                    this.RemoveTransition(this.FadeInTransition);

                if (this.FadeOutTransition != null && this.FadeOutTransition.StartTime - this.StartTime < maxTransitionTimeDur)
                    this.RemoveTransition(this.FadeOutTransition);

                if (this.NextItem != null)
                {
                    if (this.NextItem.FadeInTransition != null && this.NextItem.FadeInTransition.StartTime - this.StartTime < maxTransitionTimeDur)
                        this.NextItem.RemoveTransition(this.NextItem.FadeInTransition);
                }

                fadeInTransitionItem.TransitionType = TransitionType.FadeIn;
                // The fade-in is anchored at the item's own start time.
                fadeInTransitionItem.StartTime = this.StartTime;

                this.AddTransition(fadeInTransitionItem, fadeInTransitionItem.TransitionType);
            }
        }

        /// <summary>
        /// Uses the same length rule as IsCanDoFadeIn, so either fade needs the item to be longer
        /// than one transition.
        /// </summary>
        internal bool IsCanDoFadeOut()
        {
            return (this.Duration > RefTime.DurationToFrameCount(AssetConfiguration.AudioTransitionDuration * 10000000L, FrameRate));
        }

        /// <summary>
        /// Project-wide frame rate from the current solution settings, used only by the length
        /// checks; the transitions themselves are created with the model's DataModel.FrameRate.
        /// </summary>
        private double FrameRate
        {
            get
            {
                return EditingViewSolution.Current.Setting.FrameRate.DoubleValue;
            }
        }

        internal void DoFadeOut()
        {
            if (this.IsCanDoFadeOut())
            {
                TransitionItem fadeOutTransitionItem = SelleVan.Editing.TimelineHelper.CreateFadeOutTransition(this.DataModel.FrameRate);
                long maxTransitionTimeDur = fadeOutTransitionItem.Duration;
                if (this.FadeOutTransition != null)
                    this.RemoveTransition(this.FadeOutTransition);

                // A fade-in is removed when less than one transition length remains between its
                // end and the item end. Example: item 100 to 400, transition 30 and a fade-in 100
                // to 130 leave 270, so it stays.
                if (this.FadeInTransition != null && (this.StartTime + this.Duration - (this.FadeInTransition.StartTime + this.FadeInTransition.Duration)) < maxTransitionTimeDur)
                    this.RemoveTransition(this.FadeInTransition);

                if (this.NextItem != null)
                {
                    // A cross-fade on the next item is removed whatever its position, before the
                    // fade-out is placed.
                    if (this.NextItem.FadeInTransition != null && this.NextItem.FadeInTransition.TransitionType == TransitionType.CrossFade)
                        this.NextItem.RemoveTransition(this.NextItem.FadeInTransition);
                }

                fadeOutTransitionItem.TransitionType = TransitionType.FadeOut;
                // The fade-out ends exactly at the item end: StartTime 100, Duration 300 and
                // transition 30 give a start of 370.
                fadeOutTransitionItem.StartTime = this.StartTime + this.Duration - maxTransitionTimeDur;

                this.AddTransition(fadeOutTransitionItem, fadeOutTransitionItem.TransitionType);
            }
        }

        #endregion

        protected override void InitContextMenu()
        {
            // Pretrim..
            string trimMenuContent = VisualItemViewModel.ClipMenuStringTrim;
            // Meta-audio assets label the pre-trim entry with the metadata string instead of the
            // trim string; the command is the same.
            if ((_model as AudioItem).AssetType == AssetType.MetaAudio)
            {
                trimMenuContent = Strings.MetaData;
            }
            MenuActions.Add(new MenuItemSource(trimMenuContent, TimelineCommands.PreTrimCommand, _model));

            // Fade In And Out
            var menuItem = new MenuItemSource(VisualItemViewModel.ClipMenuStringFade);
            menuItem.Items.Add(new MenuItemSource(VisualItemViewModel.ClipMenuStringFadeIn, TimelineCommands.FadeInCommand));
            menuItem.Items.Add(new MenuItemSource(VisualItemViewModel.ClipMenuStringFadeOut, TimelineCommands.FadeOutCommand));
            MenuActions.Add(menuItem);

            // Beat markers
            bool isSupportClipMarker = false;
            MenuActions.Add(new MenuItemSource(Strings.EditingUIMenuSetBeatMarker, ICreateBeatMarkerCommand, isSupportClipMarker));
            // The delete-all entry uses the timeline-wide command, whose can-execute state is
            // refreshed each time the menu opens.
            MenuActions.Add(new MenuItemSource(Strings.EditingUIMenuDeleteAllBeatMarker, TimelineCommands.RemoveAllBeatRhythmMarkersCommand, isSupportClipMarker));
            MenuActions.Add(null);
            // Unlink Clip
            if (CanUnlinkItems())
            {
                _linkedMenuItem = new MenuItemSource(UnlinkCommandContent, ILinkItemCommand);
                _linkedMenuItem.IsEnabled = !IsGroupForRidBlackEdge;
                MenuActions.Add(_linkedMenuItem);
            }

            // "Show key frame" MenuSourceItem
            _showKeyframeMenuItem = new MenuItemSource(ClipMenuStringHideEffectTrack, IShowKeyframeCommand);
            this.MenuActions.Add(_showKeyframeMenuItem);
            MenuActions.Add(new MenuItemSource(ClipMenuStringDeleteAllEffects, TimelineCommands.DelecteAllEffectsCommand));

            // Show Wave Form
            _showWaveFormMenu = new MenuItemSource(ClipMenuStringShowWaveForm, TimelineCommands.ShowWaveFormCommand);
            this.MenuActions.Add(_showWaveFormMenu);

            // Add audio stream menu
            MenuItemSource selectAudioStreamMenuItem = new MenuItemSource(Strings.EditingUIClipMenuAudioStream, null);
            {
                // The count is zero when any link from AssetID to AudioStreamIndexList is null;
                // otherwise AudioStreamCount bounds the loop, so AudioStreamIndexList must hold at
                // least that many entries.
                int audioStreamCount = (_model.AssetID != null && _model.AssetID.MediaAsset != null && _model.AssetID.MediaAsset.AudioStreamIndexList != null) ? _model.AssetID.MediaAsset.AudioStreamCount : 0;
                bool canChangeAudioStream = false;
                for (int i = 0; i < audioStreamCount; i++)
                {
                    // Titles are 1-based positions while the command parameter is the stored
                    // stream index, so the first entry reads as 1 even if its index is 2. The
                    // entry matching the item's current StreamIndex is shown as checked.
                    string title = string.Format("{0} {1}", Strings.EditingAudio, (i + 1));
                    int streamIndex = _model.AssetID.MediaAsset.AudioStreamIndexList[i];
                    if (canChangeAudioStream)
                        selectAudioStreamMenuItem.Items.Add(new CheckableMenuItemSource(title, this.SelectAudioStreamCommand, (_model as AVFileItem).StreamIndex == streamIndex, ((_model as AVFileItem).StreamIndex == streamIndex), streamIndex));
                    else
                        selectAudioStreamMenuItem.Items.Add(new CheckableMenuItemSource(title, SelectAudioStreamCommand, true, ((_model as AVFileItem).StreamIndex == streamIndex), streamIndex));
                }

                // The stream submenu appears only when at least one stream was found.
                if (selectAudioStreamMenuItem.Items.Count > 0)
                    _menuActions.Add(selectAudioStreamMenuItem);
            }

            MenuActions.Add(null);

            // Cut Delete Paste
            MenuActions.Add(new MenuItemSource(ClipMenuStringCut, TimelineCommands.CutItemsCommand));
            MenuActions.Add(new MenuItemSource(ClipMenuStringCopy, TimelineCommands.CopyItemsCommand));
            MenuActions.Add(new MenuItemSource(ClipMenuStringPaste, IPasteItemsCommand));
            MenuActions.Add(null);
            MenuActions.Add(new MenuItemSource(ClipMenuStringDelete, TimelineCommands.DeleteItemsCommand));
            // Same delete command as the entry above, with DeleteAndCloseGap passed as the command
            // parameter.
            MenuActions.Add(new MenuItemSource(ClipMenuStringDeleteAndCloseGap, TimelineCommands.DeleteItemsCommand, TrackOperateMode.DeleteAndCloseGap));

            // Clip Marker
            var clipMarkerMenu = new MenuItemSource(ClipMenuStringClipMarker, null);
            clipMarkerMenu.Items.Add(new ClipMarkerMenuItemSource(ClipMenuStringSetMarker, ISetClipMarkerCommand, null));
            clipMarkerMenu.Items.Add(new MenuItemSource(ClipMenuStringPreviousMarker, IPreviousClipMarkerCommand));
            clipMarkerMenu.Items.Add(new MenuItemSource(ClipMenuStringNextMarker, INextClipMarkerCommand));
            clipMarkerMenu.Items.Add(new MenuItemSource(ClipMenuStringDeleteMarker, IDeleteClipMarkerCommand));
            clipMarkerMenu.Items.Add(new MenuItemSource(ClipMenuStringDeleteAllMarkers, IDeleteAllClipMarkersCommand));
            MenuActions.Add(clipMarkerMenu);
        }

        /// <summary>
        /// The context menu is opened.
        /// </summary>
        /// <param name="sender">The ContextMenu instance.</param>
        /// <param name="e">Routed event information.</param>
        protected override void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Empties the entries before the base handler runs, then refreshes the state that
            // changes between openings: the waveform header and the can-execute state of two
            // timeline commands.
            MenuActions.Clear();

            base.ContextMenu_Opened(sender, e);

            // Show waveform
            _showWaveFormMenu.Header = IsWaveFormVisible ? ClipMenuStringHideWaveForm : ClipMenuStringShowWaveForm;
            TimelineCommands.ShowWaveFormCommand.RaiseCanExecuteChanged();

            // Beat markers
            TimelineCommands.RemoveAllBeatRhythmMarkersCommand.RaiseCanExecuteChanged();
        }

        protected override void OnLoaded(object sender)
        {
            base.OnLoaded(sender);
        }

        protected override void OnUnLoaded(object sender)
        {
            base.OnUnLoaded(sender);
        }

        // When scroll, update beat markers.
        private void ScrollContainer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            UpdateBeatMarkers();
        }

        internal override void SetSelectedContent(VisualItemViewModel selectedContent)
        {
            base.SetSelectedContent(selectedContent);
        }

        #region Audio beat markers

        // Update beat marker controls when beat marker is changed.
        private void BeatMarker_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateBeatMarkers();
        }

        // Position on the audio.
        public double GetBeatMarkerUIPosition(long position)
        {
            // Maps a time offset inside the item to a horizontal offset in proportion to the view
            // width: width 600, Duration 300 and position 150 give 300. Returns 0 while no view is
            // attached.
            if (_view == null)
                return 0;

            return (_view.ActualWidth * position) / Duration;
        }

        private void UpdateBeatMarkers()
        {
            if (_view == null)
                return;
            var pModel = _model as AudioItem;
        }

        #endregion

        #region Beat marker commands

        protected void PreviousBeatMarkerCommandExecute(object param)
        {
        }

        protected bool CanPreviousBeatMarkerCommandExecute(object param)
        {
            return false;
        }

        protected void NextBeatMarkerCommandExecute(object param)
        {
        }

        protected bool CanNextBeatMarkerCommandExecute(object param)
        {
            return false;
        }

        protected void DeleteBeatMarkerCommandExecute(object param)
        {
        }

        protected bool CanDeleteBeatMarkerCommandExecute(object param)
        {
            return true;
        }

        protected void DeleteAllBeatMarkersCommandExecute(object param)
        {
            RemoveAllBeatMarkers();
        }

        protected bool CanDeleteAllBeatMarkersCommandExecute(object param)
        {
            return CanRemoveAllBeatMarkers();
        }

        /// <summary>
        /// Places a marker at the playhead relative to the item start, found through the enclosing
        /// TimelineViewModel: CurrentTime 500 and StartTime 200 give 300. An offset of zero or
        /// less, with the playhead at or before the item start, adds nothing.
        /// </summary>
        public void CreateBeatMarkCommandExecute(object param)
        {
            var tVModel = this.FindParent<TimelineViewModel>();
            if (tVModel != null)
            {
                long curTime = tVModel.CurrentTime;
                long startTime = StartTime;
                long position = curTime - startTime;
                if (position > 0)
                    AddBeatMarker(new Marker(ClipMarkerType.Marker, position));
            }
        }

        public bool CanCreateBeatMarkCommandExecute(object param)
        {
            return false;
        }

        /// <summary>
        /// Null is ignored; otherwise the add is one history step, and any resulting change to
        /// ReadOnlyMarkers reaches BeatMarker_CollectionChanged.
        /// </summary>
        public void AddBeatMarker(Marker marker)
        {
            if (marker == null)
                return;

            History.Start("Create Beat Marker");

            (_model as AudioItem).BeatMarkerManager.Add(marker);

            History.Commit();
        }

        /// <summary>
        /// Null is ignored; the removal is its own history step, named like AddBeatMarker's.
        /// </summary>
        public void RemoveBeatMarker(Marker marker)
        {
            if (marker == null)
                return;

            History.Start("remove Beat Marker");

            (_model as AudioItem).BeatMarkerManager.Remove(marker);

            History.Commit();
        }

        /// <summary>
        /// Pass false when the caller already has a history step open, so the clear joins it
        /// instead of starting its own.
        /// </summary>
        public void RemoveAllBeatMarkers(bool withHistory = true)
        {
            if (withHistory)
                History.Start("clear beat markers");

            (_model as AudioItem).BeatMarkerManager.RemoveAll();

            if (withHistory)
                History.Commit();
        }

        /// <summary>
        /// Delegates to the marker manager; this gates the delete-all command's can-execute.
        /// </summary>
        public bool CanRemoveAllBeatMarkers()
        {
            return (_model as AudioItem).BeatMarkerManager.CanRemoveAll();
        }

        public void ReadjustToBeatMarkers()
        {
        }

        #endregion

        /// <summary>
        /// Detaches the handler attached in the constructor so the marker collection no longer
        /// calls into this view model; the type check skips this when _model is null or not an
        /// AudioItem.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (_model != null && (_model is AudioItem))
                ((System.Collections.Specialized.INotifyCollectionChanged)(_model as AudioItem).BeatMarkerManager.ReadOnlyMarkers).CollectionChanged -= BeatMarker_CollectionChanged;
        }
    }
}
