/*
 * Maintains an observable list of frame positions for a segment tracking track, with one entry per
 * distinct frame index among the model's area actions. The list is seeded in the constructor and
 * then kept in step with the model's AreaActions collection only while the content track is
 * loaded, through a handler subscribed on load and removed on unload. When a motion tracker run
 * for the timeline's tracking method finishes or is interrupted, it hands the result to the model
 * and returns the tracker UI to idle.
 */
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Movie.Interface;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace MotionTracker.EditingUI
{
    public class SegmentTrackingTrackViewModel : EffectTrackViewModel
    {
        /// <summary>
        /// Holds at most one entry per frame index, so several area actions on the same frame share
        /// a single entry.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<VOSPointPositionViewModel> _vosObjectPositions = new System.Collections.ObjectModel.ObservableCollection<VOSPointPositionViewModel>();
        
        public SegmentTrackingTrackViewModel(SegmentTrackingTrack track, TreeViewItemViewModel parent)
            : base(track, parent)
        {           
            // Seeds from actions already present, since the change handler is not attached until
            // OnContentTrackloaded.
            foreach (var item in track.AreaActionList.AreaActions)
            {
                if (!_vosObjectPositions.Any(p => p.Position == item.FrameIndex))
                {
                    _vosObjectPositions.Add(new VOSPointPositionViewModel(this) { Position = item.FrameIndex });
                }
            }
        }

        public int TrackerModerate
        {
            get
            {
                return (_model as SegmentTrackingTrack).TrackerModerate;
            }
            set
            {
                (_model as SegmentTrackingTrack).TrackerModerate = value;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<VOSPointPositionViewModel> VosObjectPositions
        {
            get { return _vosObjectPositions; }
        }

        protected override void OnContentTrackloaded(object sender)
        {
            base.OnContentTrackloaded(sender);
            (_model as SegmentTrackingTrack).AreaActionList.AreaActions.CollectionChanged += AreaActions_CollectionChanged;
        }

        protected override void OnContentTrackUnloaded(object sender)
        {
            base.OnContentTrackUnloaded(sender);
            (_model as SegmentTrackingTrack).AreaActionList.AreaActions.CollectionChanged -= AreaActions_CollectionChanged;
        }

        private void AreaActions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Set for every change, including Replace and Move, which otherwise leave the
            // positions untouched.
            MotionTracker.EditingView.EditingViewSolution.EditViewModel.PreviewViewModel.IsChangeVOSObject = true;
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (AreaActionItem newItem in e.NewItems)
                {
                    if (!_vosObjectPositions.Any(p => p.Position == newItem.FrameIndex))
                    {
                        _vosObjectPositions.Add(new VOSPointPositionViewModel(this) { Position = newItem.FrameIndex });
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                foreach (AreaActionItem oldItem in e.OldItems)
                {
                    // A position is dropped only when no remaining action shares its frame: with
                    // two actions at frame 10, removing one keeps the entry and removing the
                    // second drops it.
                    if (!(_model as SegmentTrackingTrack).AreaActionList.AreaActions.Any(a => a.FrameIndex == oldItem.FrameIndex))
                    {
                        var model = _vosObjectPositions.FirstOrDefault(p => p.Position == oldItem.FrameIndex);
                        if (model != null)
                        {
                            _vosObjectPositions.Remove(model);
                        }                      
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset empties the list without re-adding positions for any actions still in the
                // collection.
                _vosObjectPositions.Clear();
                OnPropertyChanged("VosObjectPositions");    
            }
        }

        protected override void MotionTrackerChanged(MotionTrackerChangedEventArgs args)
        {
            // Tracker events for a tracking method other than this timeline's are ignored.
            if (EditingSolution.TrackingMethod != this.Timeline.TrackingMethod)
            {
                return;
            }
            if (_model.IsMotionTracking)
            {
                // Other statuses leave the track in its tracking state.
                if (args.Status == MotionTrackerStatus.Finished || args.Status == MotionTrackerStatus.Interrupted)
                {
                    this.Timeline.ClearAllSelectors();
                    (_model as SegmentTrackingTrack).VOSTrackerCompleted(this.Timeline.MotionTrackStartTime, args.Position, this.Timeline.TrackingType == TrackingType.TrackingAll);
                    // Clears the track's own flag and then the shared tracker flags, so the UI
                    // shows the tracker as idle and not playing.
                    IsMotionTracking = false;
                    MotionTracker.EditingView.EditingViewSolution.EditViewModel.TrackerViewModel.IsIdle = true;
                    MotionTracker.EditingView.EditingViewSolution.EditViewModel.TrackerViewModel.IsPlaying = false;
                }
            }
        }
    }
}
