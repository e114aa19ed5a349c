/*
 * Presents a video track and pairs it with a view model for the model's attached audio track.
 * Height changes, drop checks, dragging adorners, item insertion and mouse hit-testing are all
 * passed on to that audio track. A clip carrying inner audio can therefore be dragged across both
 * rows as one. When the track is motion tracking at construction, the object subscribes to
 * MotionTrackerChangedEvent and clears the model's tracking flag on error or cancellation.
 * Disposing the track also disposes its audio view model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Movie.Interface;

namespace MotionTracker.EditingUI
{
    public class VideoTrackViewModel : TrackViewModel
    {
        /// <summary>
        /// Companion audio view model; null when the model track has no audio track or the factory
        /// returns a different type. Created in the constructor and disposed in Dispose.
        /// </summary>
        private AudioTrackViewModel _audioTrack;

        public VideoTrackViewModel(VideoTrack track, TreeViewItemViewModel parent)
            : base(track, parent)
        {
            _vModelTrackType = TrackViewModelType.VideoTrack;
            if (track.AudioTrack != null)
            {
                _audioTrack = ViewModelCreater.CreateTrackViewModel(track.AudioTrack, this) as AudioTrackViewModel;
            }
            // The subscription is made only if tracking is already on when the view model is
            // built.
            if (track.IsMotionTracking)
            {
                EditingSolution.GetEvent<MotionTrackerChangedEvent>().Subscribe(MotionTrackerChanged);
            }
        }

        public AudioTrackViewModel AudioTrack
        {
            get
            {
                return _audioTrack;
            }
        }

        public override bool IsResizeThumbVisible
        {
            get
            {
                // A track built without audio depends on its own visibility alone.
                return IsVisible && (AudioTrack == null || AudioTrack.IsVisible);
            }
        }

        public override TrackHeight Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // Every height except CollapsedHeight is copied to the audio track, so collapsing
                // the video row leaves the audio row's height unchanged. The equality check skips
                // a set that would change nothing.
                if (value != TrackHeight.CollapsedHeight && AudioTrack != null
                    && AudioTrack.Height != value)
                {
                    AudioTrack.Height = value;
                }
                base.Height = value;

            }
        }

        /// <summary>
        /// Can be null when the track has no audio.
        /// </summary>
        public override TrackViewModel RelativeTrack
        {
            get
            {
                return AudioTrack;
            }
        }

        public bool IsMotionTracking
        {
            get { return (_model as VideoTrack).IsMotionTracking; }
            set { (_model as VideoTrack).IsMotionTracking = value; }
        }

        protected override void Dispose(bool disposing)
        {
            // The audio view model is disposed only on explicit disposal, and before the base
            // cleanup.
            if (disposing )
            {
                if (AudioTrack != null)
                    AudioTrack.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void OnHeaderTrackloaded(object sender)
        {
            base.OnHeaderTrackloaded(sender);

            FrameworkElement uxRoot = sender as FrameworkElement;
            if (uxRoot != null)
            {
                // The named parts of the header template are looked up here. OnHeaderTrackUnloaded
                // looks up the same two names and undoes these initialisations.
                Thumb resizeThumb = FrameworkElementExtension.FindChildFromName("ResizeThumb", uxRoot) as Thumb;
                TextBlock txtName = FrameworkElementExtension.FindChildFromName("TrackName", uxRoot) as TextBlock;

                _eventHelper.InitResizeThumb(resizeThumb);
                _eventHelper.InitTrackRename(txtName);
            }
        }

        protected override void OnContentTrackloaded(object sender)
        {
            base.OnContentTrackloaded(sender);
            FrameworkElement uxRoot = sender as FrameworkElement;
            if (uxRoot != null)
            {
                uxRoot.FindChildByName("TimelineTrackGrid");
            }
        }

        protected override void OnHeaderTrackUnloaded(object sender)
        {
            base.OnHeaderTrackUnloaded(sender);
            FrameworkElement uxRoot = sender as FrameworkElement;
            if (uxRoot != null)
            {
                Thumb resizeThumb = FrameworkElementExtension.FindChildFromName("ResizeThumb", uxRoot) as Thumb;
                TextBlock txtName = FrameworkElementExtension.FindChildFromName("TrackName", uxRoot) as TextBlock;

                _eventHelper.UnInitResizeThumb(resizeThumb);
                _eventHelper.UnInitTrackRename(txtName);
            }
        }

        /// <summary>
        /// True only when an action-enabled audio track exists and at least one dragged item
        /// carries inner audio; an empty list gives false.
        /// </summary>
        internal bool IsAffectAudioTrack(List<DraggingItem> items)
        {
            if (null == AudioTrack || !AudioTrack.AllowAction)
            {
                return false;
            }

            foreach (var item in items)
            {
                if (item.HasInnerAudio)
                {
                    return true;
                }
            }

            return false;
        }

        public override void InsertItems(List<VisualItem> items, double offset, TrackOperateMode mode, DragStatus status)
        {
            // Audio counterparts are created and inserted only when the drag starts, and before
            // the video items go in through the base.
            if (status == DragStatus.Start && null != AudioTrack && AudioTrack.AllowAction)
            {
                var audioItems = CreateAudioItems(items);
                if (null != audioItems && audioItems.Count > 0)
                {
                    AudioTrack.InsertItems(audioItems, offset, mode, status);
                }
            }

            base.InsertItems(items, offset, mode, status);
        }

        public override TrackViewModel GetMouseOverTrack(double verticalOffset)
        {
            TrackViewModel track = base.GetMouseOverTrack(verticalOffset);

            // If the base finds no track, this track claims the whole span from its own top to the
            // audio track's bottom. It uses the audio top instead when the video row is hidden.
            // Example: top 100 and audio bottom 180 make an offset of 150 resolve to this track.
            if (track == null && null != AudioTrack && AudioTrack.AllowAction)
            {
                double tTop = IsVisible ? TopOffset : AudioTrack.TopOffset;
                if (verticalOffset >= tTop && verticalOffset <= AudioTrack.BottomOffset)
                {
                    track = this;
                }
            }

            return track;
        }

        public override double GetDraggingTime(DragEventArgs e)
        {
            // When the video row is hidden but the audio row is visible, the drop time is measured
            // on the audio row.
            if(!IsVisible && null != AudioTrack && AudioTrack.IsVisible)
            {
                return AudioTrack.GetDraggingTime(e);
            }

            return base.GetDraggingTime(e);
        }

        internal override bool QueryCanDrop(double offset, TrackOperateMode mode, DragStatus status, TrackViewModel fromTrack, bool hasAdditionalAudio)
        {
            var canDrop = base.QueryCanDrop(offset, mode, status, fromTrack, hasAdditionalAudio);
            // Extra checks run only at drag start and only when the drag has additional audio and
            // an action-enabled audio track; otherwise the base answer stands.
            if (status == DragStatus.Start)
            {
                bool canAudioDrop = true;
                if (hasAdditionalAudio && AudioTrack != null && AudioTrack.AllowAction)
                {
                    canAudioDrop = AudioTrack.QueryCanDrop(offset, mode, status, fromTrack, hasAdditionalAudio);
                }
                else
                {
                    return canDrop;
                }

                long timeOffset = TimeLineConstant.ConvertUIWidthToTime(Timeline.Zoom, offset);

                // Checks whether any beat-carrying audio items exist from the drop time to the end
                // of the timeline.
                bool canPositioned = AudioBeatRuleHelper.GetAudioItemsWithBeats(Timeline.DataModel, DataModel, timeOffset, Int64.MaxValue).Count > 0;

                // With the row visible: the base must allow the drop, and then either the audio
                // track allows it or beats exist. Example: base true, audio false and beats
                // present give true. With the row hidden, only the audio answer counts, so the
                // same inputs give false.
                if (IsVisible)
                {
                    canDrop = canDrop && (canAudioDrop || canPositioned);
                }
                else
                {
                    canDrop = canAudioDrop;
                }
            }
            return canDrop;
        }

        public override TrackViewModel GetAffectedTrack(int offset)
        {
            TrackViewModel track = base.GetAffectedTrack(offset);

            // Anything other than an action-enabled VideoTrackViewModel is reported as no affected
            // track.
            if (!(track is VideoTrackViewModel) || !(track as VideoTrackViewModel).AllowAction)
            {
                track = null;
            }

            return track;
        }

        public override bool IsSupportDragItem(AssetType type, DragStatus status)
        {
            bool retVal = base.IsSupportDragItem(type, status) && AllowAction;
            bool audioIsSupport = false;

            // The audio track is consulted only when the video track itself rejects the type.
            // SupportedItemAssetTypes is a flag set, so any shared bit counts as support.
            if (!retVal && null != AudioTrack && AudioTrack.AllowAction)
            {
                audioIsSupport = (AudioTrack.SupportedItemAssetTypes & type) > 0;
            }

            return retVal || audioIsSupport;
        }

        internal override void UpdateDraggingAdrner(List<DraggingItem> items, double offset)
        {
            base.UpdateDraggingAdrner(items, offset);

            if ( null != AudioTrack && AudioTrack.AllowAction)
            {
                // Builds copies of the dragged items that carry inner audio, keeping only start,
                // duration and text.
                List<DraggingItem> itemsInsert = new List<DraggingItem>();
                var scrollView = View != null ? View.FindParentByName("Timeline_ContentTrackScrollViewer") as ScrollViewer : null;
                foreach (var item in items)
                {
                    if (item.HasInnerAudio)
                    {
                        DraggingItem tt = new DraggingItem();
                        tt.StartOffset = item.StartOffset;
                        tt.Duration = item.Duration;
                        tt.Text = item.Text;
                        itemsInsert.Add(tt);
                        // The visible right edge is ActualWidth plus HorizontalOffset. The first
                        // copy starting past that edge is still added, then the loop stops.
                        // Example: width 800 and scroll 200 give a limit of 1000; an item at 1050
                        // is added and no later item is considered.
                        if(null != scrollView && tt.StartOffset > scrollView.ActualWidth + scrollView.HorizontalOffset)
                        {
                            break;
                        }
                    }
                }

                AudioTrack.UpdateDraggingAdorner(itemsInsert, offset);
            }
        }

        private void MotionTrackerChanged(MotionTrackerChangedEventArgs args)
        {
            // Only Error and Cancelled clear the model's tracking flag; every other status is
            // ignored.
            if (args.Status == MotionTrackerStatus.Error || args.Status == MotionTrackerStatus.Cancelled)
            {
                (_model as VideoTrack).IsMotionTracking = false;
            }
        }
    }

}
