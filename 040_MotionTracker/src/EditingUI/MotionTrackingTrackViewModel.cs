/*
 * Specializes the effect track view model for a MotionTrackingTrack model. It exposes the model's
 * text, clip-art and tracker settings, and it merges each inserted effect into the track data
 * before the base insertion. It keeps IsLinkedEffectsVisible in step with the visibility of the
 * hidden effects. When a tracking run ends as done or canceled, it completes tracking inside one
 * undo step and returns the tracker panel to idle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SelleVan.Common;
using SelleVan.Editing;
using System.Collections.Specialized;
using SelleVan.Movie.Interface;
using NEEPro;
using MotionTracker.EditingView;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Forms;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// ViewModel wrapping the MotionTrackingTrack model.
    /// </summary>
    public class MotionTrackingTrackViewModel : EffectTrackViewModel
    {
        #region Constructor
        public MotionTrackingTrackViewModel(MotionTrackingTrack track, TreeViewItemViewModel parent)
            : base(track, parent)
        {
            ((INotifyCollectionChanged)track.HiddenEffects).CollectionChanged += new NotifyCollectionChangedEventHandler(HiddenEffects_CollectionChanged);
        }

        #endregion

        #region Public properties
        public override bool HasText
        {
            get
            {
                return (_model as MotionTrackingTrack).HasText;
            }
        }

        public override bool HasClipArt
        {
            get
            {
                return (_model as MotionTrackingTrack).HasClipArt;
            }
        }

        public bool IsTrackerScaleUsed
        {
            get
            {
                return (_model as MotionTrackingTrack).IsTrackerScaleUsed;
            }
            set
            {
                (_model as MotionTrackingTrack).IsTrackerScaleUsed = value;
            }
        }

        public int TrackerModerate
        {
            get
            {
                return (_model as MotionTrackingTrack).TrackerModerate;
            }
            set
            {
                (_model as MotionTrackingTrack).TrackerModerate = value;
            }
        }

        public EffectItem TextEffect
        {
            get { return (_model as MotionTrackingTrack).TextEffect; }
        }
        #endregion

        #region Protected Methods
        protected override void OnContentTrackloaded(object sender)
        {
            // Attached effects are watched only while the content is loaded; this handler is
            // removed again in OnContentTrackUnloaded.
            base.OnContentTrackloaded(sender);
            (_model as MotionTrackingTrack).AttachedEffectList.AttachedEffects.CollectionChanged += new NotifyCollectionChangedEventHandler(AttachedEffects_CollectionChanged);
        }

        protected override void OnContentTrackUnloaded(object sender)
        {
            base.OnContentTrackUnloaded(sender);
            (_model as MotionTrackingTrack).AttachedEffectList.AttachedEffects.CollectionChanged -= new NotifyCollectionChangedEventHandler(AttachedEffects_CollectionChanged);
        }
        #endregion

        private void AttachedEffects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the attached effects raises both properties, since either one may have
            // changed.
            OnPropertyChanged("HasText");
            OnPropertyChanged("HasClipArt");
        }

        public override void InsertItems(List<VisualItem> items, long startPoint, TrackOperateMode mode)
        {
            // Each EffectItem is merged into the track model before the base inserts the items;
            // other item types pass through unmerged.
            foreach (VisualItem itemModel in items)
            {
                EffectItem effect = itemModel as EffectItem;
                if (effect != null)
                {
                    (_model as MotionTrackingTrack).MergeTrackData(effect);
                }
            }
            base.InsertItems(items, startPoint, mode);
        }

        private void HiddenEffects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MotionTrackingTrack model = DataModel as MotionTrackingTrack;
            if (model != null)
            {
                bool visible = false;
                // True if at least one hidden effect is visible. An empty list gives false, which
                // hides the linked effects.
                foreach (EffectItem item in model.HiddenEffects)
                {
                    if (item.IsVisible)
                    {
                        visible = true;
                        break;
                    }

                }
                IsLinkedEffectsVisible = visible;
            }
        }

        protected override void MotionTrackerChanged(MotionTrackerChangedEventArgs args)
        {
            // Events raised for a tracking method other than this timeline's are ignored.
            if (EditingSolution.TrackingMethod != Timeline.TrackingMethod)
            {
                return;
            }


            // Acts only while this track is tracking and the run has ended, either done or
            // canceled.
            if (_model.IsMotionTracking && (args.Status == MotionTrackerStatus.DONE || args.Status == MotionTrackerStatus.CANCELED))
            {
                // Clearing the selection, completing tracking and setting the preview area all
                // fall inside one undo step. An area with zero width or height, for example 0 by
                // 120, is not sent to the preview.
                _model.UndoHistory.Start("Add tracker effect", new Action(EditingViewSolution.OnTimelineChanged));
                // while the effect completed, remove selected effect.
                Timeline.ClearAllSelectors();

                // quit motion tracker mode.
                TLRect trackArea = (_model as MotionTrackingTrack).MotionTrackerCompleted(false);
                if (trackArea.width > 0 && trackArea.height > 0)
                {
                    EditingViewSolution.PreivewView.SetTrackArea(trackArea);
                }
                _model.UndoHistory.Commit();
                // After the commit, the tracking flag is cleared and the tracker panel is set to
                // idle and not playing.
                this.IsMotionTracking = false;///MotionTracking switch
                EditingViewSolution.EditViewModel.TrackerViewModel.IsIdle = true;
                EditingViewSolution.EditViewModel.TrackerViewModel.IsPlaying = false;
            }
        }
    }
}
