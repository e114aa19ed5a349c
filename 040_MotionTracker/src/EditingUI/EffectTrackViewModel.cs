/*
 * Presents an EffectTrack model as a timeline track row. When the header or content element loads,
 * it attaches mouse handlers that select tracks, and it detaches them on unload. While the content
 * is loaded it also stays subscribed to MotionTrackerChangedEvent. A click selects only this
 * track, Ctrl toggles it, and Shift extends the selection from the last clicked item; clicks are
 * ignored while motion tracking runs. The PlusSeparator element found on load serves as the
 * insert-line indicator, and the model's HasText and HasClipArt notifications are raised again for
 * the virtual properties that subclasses override.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using NEEPro;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Movie.Interface;
using MotionTracker.EditingView;
using System.Reflection;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// ViewModel wrapping the EffectTrack model.
    /// </summary>
    public class EffectTrackViewModel : TrackViewModel
    {
        /// <summary>
        /// Backing field for ShouldShowInsertline.
        /// </summary>
        private bool _shouldShowInsetline;
        //鼠标放到时间轴轨道上，显示提示图片
        private FrameworkElement _addtrackControl;
        private ScrollViewer _trackContentViewer;

        public EffectTrackViewModel(EffectTrack track, TreeViewItemViewModel parent)
            : base(track, parent)
        {
            // Fixes the track type and the large track height at construction.
            _vModelTrackType = TrackViewModelType.EffectTrack;
            FinalTrackHeight = TimeLineConstant.LARGE_TRACK_HEIGHT;
        }

        #region Public properties
        public override bool IsResizeThumbVisible
        {
            get
            {
                // The resize thumb is hidden for every effect track.
                return false;
            }
        }
        #region read only

        public virtual bool HasText
        {
            // Defaults to false; subclasses read the real value from their model.
            get { return false; }
        }
        public virtual bool HasClipArt
        {
            get { return false; }
        }
        #endregion
        public bool ShouldShowInsertline
        {
            get
            {
                return _shouldShowInsetline;
            }
            set
            {
                _shouldShowInsetline = value;
                // Toggles the PlusSeparator element found in OnContentTrackloaded. Hidden keeps
                // the element's layout space, so the rows do not shift.
                if (value)
                {
                    _addtrackControl.Visibility = Visibility.Visible;
                }
                else
                {
                    _addtrackControl.Visibility = Visibility.Hidden;
                }
                OnPropertyChanged("ShouldShowInsertline");
            }
        }

        //use in the trackerView(show or not) & the transparence.
        public bool IsMotionTracking
        {
            get
            {
                return _model.IsMotionTracking;
            }
            set
            {
                // Writes straight to the model and then notifies bindings; no undo step is
                // recorded.
                _model.IsMotionTracking = value;
                OnPropertyChanged("IsMotionTracking");
            }
        }
        #endregion
        #region Protected Methods
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

        #region Events

        protected override void OnHeaderTrackloaded(object sender)
        {
            base.OnHeaderTrackloaded(sender);
            FrameworkElement track = sender as FrameworkElement;
            if (track != null)
            {
                // The header selects the track on left button up, selects it again on right button
                // up, and enables renaming through its TrackName text block.
                track.MouseLeftButtonUp += new MouseButtonEventHandler(Track_MouseButtonUp);
                track.MouseRightButtonUp += new MouseButtonEventHandler(TrackHeader_RightMouseButtonUp);
                TextBlock name = FrameworkElementExtension.FindChildFromName("TrackName", track) as TextBlock;
                this._eventHelper.InitTrackRename(name);
            }
        }

        protected override void OnHeaderTrackUnloaded(object sender)
        {
            base.OnHeaderTrackUnloaded(sender);
            FrameworkElement track = sender as FrameworkElement;
            if (track != null)
            {
                // Removing with new delegate instances works because delegates compare by target
                // and method.
                track.MouseLeftButtonUp -= new MouseButtonEventHandler(Track_MouseButtonUp);
                track.MouseRightButtonUp -= new MouseButtonEventHandler(TrackHeader_RightMouseButtonUp);
                TextBlock name = FrameworkElementExtension.FindChildFromName("TrackName", track) as TextBlock;
                this._eventHelper.UnInitTrackRename(name);
            }
        }

        protected override void OnContentTrackloaded(object sender)
        {
            base.OnContentTrackloaded(sender);

            // attach this event to receive the state of the object-tracking effect.
            {
                // Paired with the Unsubscribe in OnContentTrackUnloaded, so events arrive only
                // while the content is loaded.
                EditingSolution.GetEvent<MotionTrackerChangedEvent>().Subscribe(MotionTrackerChanged);
            }

            if (sender != null && sender is FrameworkElement)
            {
                FrameworkElement track = sender as FrameworkElement;
                // The content area uses the same selection handler as the header.
                track.MouseLeftButtonUp += new MouseButtonEventHandler(Track_MouseButtonUp);

                //鼠标放到时间轴轨道上，显示提示图片
                _addtrackControl = track.FindParentByName("Timeline_TracksGrid").FindChildByName("PlusSeparator"); ;
                _trackContentViewer = track.FindParentByName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            }
        }
        protected override void Track_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Track_PropertyChanged(sender, e);
            // The model's HasText and HasClipArt notifications are raised again under the same
            // names, so bindings re-read the virtual properties.
            if (string.Equals(e.PropertyName, "HasText"))
            {
                this.OnPropertyChanged("HasText");
            }
            else if (string.Equals(e.PropertyName, "HasClipArt"))
            {
                this.OnPropertyChanged("HasClipArt");
            }
        }

        protected override void OnContentTrackUnloaded(object sender)
        {
            base.OnContentTrackUnloaded(sender);

            // detach the event that receives the state of the object-tracking effect.
            {
                EditingSolution.GetEvent<MotionTrackerChangedEvent>().Unsubscribe(MotionTrackerChanged);
            }

            if (sender != null && sender is FrameworkElement)
            {
                FrameworkElement track = sender as FrameworkElement;
                track.MouseLeftButtonUp -= new MouseButtonEventHandler(Track_MouseButtonUp);
            }
        }


        #endregion

        #region Public Methods

        public override TrackViewModel GetAffectedTrack(int offset)
        {
            // The offset is ignored; an effect track always reports itself as the affected track.
            return this;
        }

        public override void InsertItems(List<VisualItem> items, long startPoint, TrackOperateMode mode)
        {
            base.InsertItems(items, startPoint, mode);
        }
        #endregion

        #region Private methods
        private void TrackHeader_RightMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A right-click selects only this track unless two or more tracks are already
            // selected, in which case the existing selection is kept.
            if (Timeline.SelectTracks.Count <= 1)
            {
                Timeline.ClearAllSelectors();
                this.IsSelected = true;
                Timeline.TimelineEventHelper.UpdateLastClickedItem(this);
                EditingViewSolution.PreivewView.Refresh();
            }
        }

        private void Track_MouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Every click is ignored while the timeline is motion tracking.
            if (Timeline.IsMotionTracking())
            {
                return;
            }
            // Shift with an existing anchor selects a range. Shift without an anchor falls through
            // to the plain-click branch, because the Ctrl branch requires Control alone.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0 && Timeline.TimelineEventHelper.HasLastClickedItem())
            {
                Timeline.TimelineEventHelper.ShiftSelect(this, true);
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                // Ctrl toggles the track's selection, except when it is the only selected track;
                // then it stays selected. Either way it becomes the new anchor.
                if (!this.IsSelected || Timeline.SelectTracks.Count != 1)
                {
                    this.IsSelected = !this.IsSelected;
                }
                Timeline.TimelineEventHelper.UpdateLastClickedItem(this);
            }
            else
            {
                // A plain click clears all selections, selects this track, makes it the anchor and
                // refreshes the preview.
                Timeline.ClearAllSelectors();
                this.IsSelected = true;
                Timeline.TimelineEventHelper.UpdateLastClickedItem(this);
                EditingViewSolution.PreivewView.Refresh();
            }
        }
        #endregion

        #region MotionTracker Change

        /// <summary>
        /// Filter the deferrence between motiontracking and stabilize
        /// </summary>
        /// <param name="args"></param>
        protected virtual void MotionTrackerChanged(MotionTrackerChangedEventArgs args)
        {
            TrackingMethod trackingMethod = EditingSolution.TrackingMethod;
            TrackingMethod TimelinetrackingMethod = Timeline.TrackingMethod;
        }
        #endregion
    }
}
