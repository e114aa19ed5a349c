/*
 * Two view models drive the segment effect panel. The background one reads the current timeline's
 * background effect set on load, adopts its effect type and shows the effect items whose Guid maps
 * to that type. On unload it hides every item again, and it refreshes the preview on both steps.
 * The track one binds to the first selected track of the timeline and listens for movie selection
 * changes while loaded. On each change it updates the title and parent track, then rebuilds its
 * collections unless that same track was rebuilt last. _ignoreGaTrack is raised only for the span
 * of each SegmentEffectType assignment made while loading data.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using SelleVan.Common;
using SelleVan.Editing;
using MotionTracker.EditingView;
using SelleVan.Movie.Interface;

namespace MotionTracker.EditingUI
{
    public class SegmentBackgroundEffectViewModel : BaseSegmentEffectViewModel
    {
        public SegmentBackgroundEffectViewModel():base()
        {
            this.Title = MotionTracker.MTResources.Strings.GetString("idsBackground");
        }

        public override string GroupName
        {
            get
            {
                return "BackgroundSegmentEffectGroup";
            }
        }

        protected override void OnLoaded(object sender)
        {
            IsExpanded = true;
            this._timeline = EditingViewSolution.EditViewModel.CurrentTimeline;
            this._VOSNextStepEffects = _timeline.DataModel.BgNextStepEffects;
            // The flag is reset right after the assignment below, so later SegmentEffectType
            // assignments run without it.
            this._ignoreGaTrack = true;

            SegmentEffectType = this._VOSNextStepEffects.SegmentEffectType;
            this._ignoreGaTrack = false;

            // BvCancel means no effect is active, so nothing is shown and the preview is not
            // refreshed.
            if (SegmentEffectType != SelleVan.Editing.SegmentEffectType.BvCancel)
            {
                foreach (EffectItem effectItem in _VOSNextStepEffects.AllEffectItems)
                {
                    SelleVan.Editing.SegmentEffectType set = SegmentEffectMapper.GetType(effectItem.NeeGuid);

                    // Only items mapped to the active type are made visible; the other items keep
                    // their current visibility flag.
                    if (set == SegmentEffectType)
                    {
                        effectItem.IsVisible = true;
                    }
                }
                EditingViewSolution.EditViewModel.PreviewViewModel.Refresh();
            }

            base.OnLoaded(sender);
        }

        protected override void OnUnLoaded(object sender)
        {          
            // Unload hides every item, not only those shown on load, but it does so only when the
            // type is not BvCancel.
            if (SegmentEffectType != SelleVan.Editing.SegmentEffectType.BvCancel)
            {
                foreach (EffectItem effectItem in _VOSNextStepEffects.AllEffectItems)
                {
                    effectItem.IsVisible = false;
                }
                EditingViewSolution.EditViewModel.PreviewViewModel.Refresh();
            }
            base.OnUnLoaded(sender);
        }
    }
    public class SegmentEffectViewModel : BaseSegmentEffectViewModel
    {
        private ObservableCollection<TrackViewModel> _currentSelectTracks;
        /// <summary>
        /// Holds the first entry of _currentSelectTracks; it is not cleared when the selection
        /// becomes empty, so it can keep a previous track.
        /// </summary>
        private TrackViewModel _currentSelectTrack;
        //Use for cache to improve performance
        private TrackViewModel _lastRebuildTrack;

        #region Constructors
        public SegmentEffectViewModel() : base()
        { }

        #endregion

        protected override void OnLoaded(object sender)
        {
            IsExpanded = true;
            // The handler is subscribed here and unsubscribed in OnUnLoaded, so it runs only while
            // the panel is loaded.
            EditingSolution.GetEvent<MovieSelectedChangedEvent>().Subscribe(HandleMovieSelectedChanged);
            SetDataSource(EditingViewSolution.EditViewModel.CurrentTimeline);
            base.OnLoaded(sender);
        }

        public void SetDataSource(TimelineViewModel timeline)
        {
            _timeline = timeline;
            _currentSelectTracks = timeline.SelectTracks;
            // With an empty or null selection, _currentSelectTrack keeps whatever it held before.
            if (_currentSelectTracks != null && _currentSelectTracks.Count > 0)
            {
                _currentSelectTrack = _currentSelectTracks[0];
            }
            if (_currentSelectTrack == null)
            {
                UpdateGeneralProperties();
                return;
            }
            SegmentTrackingTrack track = _currentSelectTrack.DataModel as SegmentTrackingTrack;
            _VOSNextStepEffects = track.VOSNextStepEffects;
            _ignoreGaTrack = true;
            SegmentEffectType = track.ExtraEffectType;
            _ignoreGaTrack = false;
            ParentTrack = track;
            UpdateGeneralProperties();
        }

        protected override void OnUnLoaded(object sender)
        {
            EditingSolution.GetEvent<MovieSelectedChangedEvent>().Unsubscribe(HandleMovieSelectedChanged);
            base.OnUnLoaded(sender);
        }

        private void HandleMovieSelectedChanged(MovieSelectedChangedEventArgs args)
        {
            // The work is queued on the Dispatcher, so it runs later on that dispatcher's thread
            // rather than inside the event raise.
            Dispatcher.BeginInvoke(new Action(delegate()
            {
                if (_currentSelectTracks == null || _currentSelectTracks.Count == 0)
                {
                    return;
                }

                if (_currentSelectTracks != null && _currentSelectTracks.Count > 0)
                {
                    _currentSelectTrack = _currentSelectTracks[0];
                }
                UpdateGeneralProperties();
                // If this track was the last one rebuilt, the rebuild is skipped; a repeated event
                // for the same track therefore only refreshes the title and parent.
                if (_lastRebuildTrack == _currentSelectTrack)
                {
                    return;
                }
                SegmentTrackingTrack track = _currentSelectTrack.DataModel as SegmentTrackingTrack;
                _VOSNextStepEffects = track.VOSNextStepEffects;
                RebuildCollections();
            }));
        }

        private void UpdateGeneralProperties()
        {
            if (ValidateSelectedItems())
            {
                if (_currentSelectTrack != null)
                {
                    // Two or more selected tracks get a shared title, while exactly one shows its
                    // own name and has its highlight cleared.
                    if (_currentSelectTracks.Count > 1)
                    {
                        Title = MotionTracker.MTResources.Strings.GetString("EditingUI.MultipleTrackers");
                    }
                    else if (_currentSelectTracks.Count == 1)
                    {
                        _currentSelectTrack.IsHighLight = false;
                        Title = _currentSelectTrack.Name;
                    }
                    ParentTrack = _currentSelectTrack.DataModel as SegmentTrackingTrack;
                }
            }
            else
            {
                // With no track, the tracker view model's title is cleared rather than this
                // panel's Title.
                EditingViewSolution.EditViewModel.TrackerViewModel.Title = string.Empty;
            }
        }

        private bool ValidateSelectedItems()
        {
            if (_currentSelectTrack == null)
            {
                return false;
            }
            return true;
        }

        protected override void RebuildCollections()
        {
            // Selects the item mapped to the active type; if no item matches, the previous
            // _selEffectItem stays selected.
            if (_VOSNextStepEffects.SegmentEffectType != SelleVan.Editing.SegmentEffectType.BvCancel)
            {
                Guid switchOnGuid = SegmentEffectMapper.GetGuid(_VOSNextStepEffects.SegmentEffectType);
                EffectItem switchOn = _VOSNextStepEffects.FindEffectItem(switchOnGuid);

                if (switchOn != null)
                {
                    _selEffectItem = switchOn;
                }
            }
            else
            {
                _selEffectItem = null;
            }
            // _type is written directly and then announced through OnPropertyChanged, instead of
            // being assigned through SegmentEffectType.
            _type = _VOSNextStepEffects.SegmentEffectType;
            OnPropertyChanged("SegmentEffectType");
            base.RebuildCollections();
            // This is recorded after the base rebuild, so HandleMovieSelectedChanged can skip
            // later rebuilds for the same track.
            _lastRebuildTrack = _currentSelectTrack;
        }
    }
}
