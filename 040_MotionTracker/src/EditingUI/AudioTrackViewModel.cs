/*
 * Adapts an AudioTrack model for the timeline UI, including the case where this track's Parent is
 * a VideoTrackViewModel. Volume reads and writes the first property of the track's audio-level
 * effect. Z-order, resizing, the related track, drag acceptance and the choice of target track all
 * consult that parent video track. On drop, video clips with an audio stream become new audio
 * items before insertion, and the header load and unload handlers hook and unhook renaming on the
 * same TextBlock.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SelleVan.Assets;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.AssetsManager;

using MotionTracker.EditingView;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// This class will encapsulate a instance of SelleVan.Editing.AudioTrack instance  
    /// </summary>
    public class AudioTrackViewModel : TrackViewModel
    {
        public AudioTrackViewModel(AudioTrack track, TreeViewItemViewModel parent)
            : base(track, parent)
        {
            _vModelTrackType = TrackViewModelType.AudioTrack;
        }

        public double VolumeValue
        {
            // Reads the first entry of the AudioLevel effect's properties as FXPropertyDouble;
            // MinVolume and MaxVolume give bound controls a 0 to 2 range, which the setter itself
            // does not enforce.
            get { return ((_model as AudioTrack).AudioLevel.EffectProperty.Properties[0] as FXPropertyDouble).Value; }
            set { ((_model as AudioTrack).AudioLevel.EffectProperty.Properties[0] as FXPropertyDouble).Value = value; }
        }

        public double MinVolume => 0d;

        public double MaxVolume => 2d;

        public override int ZIndex
        {
            get { return base.ZIndex; }
            set
            {
                // The parent's z-order is set first and to the same value, so this track and its
                // parent stay on one layer.
                Parent.ZIndex = value;
                base.ZIndex = value;
            }
        }
        public override bool IsResizeThumbVisible => IsVisible;

        public override TrackViewModel RelativeTrack
        {
            get
            {
                if (Parent is VideoTrackViewModel)
                    return Parent as VideoTrackViewModel;
                return null;
            }
        }

        public override TrackViewModel ResizeAffectedTrack
        {
            get
            {
                // This track takes resizes while visible; otherwise they go to the parent, or to
                // null when the parent is not a video track.
                if (IsVisible)
                    return this;
                return Parent as VideoTrackViewModel;
            }
        }

        #region ResizeThumb Event

        public ICommand ResizeThumbLoaded
        {
            // Each read builds a new command around the base handler; the unload command below
            // does the same.
            get { return new DelegateCommand<object>(OnResizeThumbLoaded); }
        }

        public ICommand ResizeThumbUnLoaded
        {
            get { return new DelegateCommand<object>(OnResizeThumbUnLoaded); }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region TrackName rename

        protected override void OnHeaderTrackloaded(object sender)
        {
            base.OnHeaderTrackloaded(sender);

            FrameworkElement ConsolePaneTextTrackName = sender as FrameworkElement;
            if (ConsolePaneTextTrackName != null)
            {
                // Finds the HeaderVideoMainGrid ancestor, then the TrackName text inside the
                // AudioInVideoTrack element when it exists, or directly in the grid when it does
                // not, and hooks renaming to it.
                Grid grid = FrameworkElementExtension.FindParentFromName("HeaderVideoMainGrid", ConsolePaneTextTrackName) as Grid;
                TextBlock TrackName = null;
                FrameworkElement ElementAudioInVideo = FrameworkElementExtension.FindChildFromName("AudioInVideoTrack", grid);
                if (ElementAudioInVideo != null)
                {
                    TrackName = FrameworkElementExtension.FindChildFromName("TrackName", ElementAudioInVideo) as TextBlock; //AudioTrack
                }
                else
                {
                    TrackName = FrameworkElementExtension.FindChildFromName("TrackName", grid) as TextBlock; //VideoTrack
                }

                if (TrackName != null)
                {
                    _eventHelper.InitTrackRename(TrackName);
                }
            }
        }

        protected override void OnHeaderTrackUnloaded(object sender)
        {
            base.OnHeaderTrackUnloaded(sender);

            FrameworkElement ConsolePaneTextTrackName = sender as FrameworkElement;
            if (ConsolePaneTextTrackName != null)
            {
                // Repeats the load-time search so UnInitTrackRename receives the same TextBlock
                // that was hooked on load.
                Grid grid = FrameworkElementExtension.FindParentFromName("HeaderVideoMainGrid", ConsolePaneTextTrackName) as Grid;
                TextBlock TrackName = null;
                FrameworkElement ElementAudioInVideo = FrameworkElementExtension.FindChildFromName("AudioInVideoTrack", grid);
                if (ElementAudioInVideo != null)
                {
                    TrackName = FrameworkElementExtension.FindChildFromName("TrackName", ElementAudioInVideo) as TextBlock;
                }
                else
                {
                    TrackName = FrameworkElementExtension.FindChildFromName("TrackName", grid) as TextBlock;
                }

                if (TrackName != null)
                {
                    _eventHelper.UnInitTrackRename(TrackName);
                }
            }
        }

        #endregion

        public override bool IsSupportDragItem(AssetType type, DragStatus status)
        {
            bool isSupport = base.IsSupportDragItem(type, status);

            // Also accept what the parent video track supports.
            if (status == DragStatus.Over)
            {
                // Only during a drag-over, a type the base rejects is still accepted when it
                // shares a flag bit with the parent video track's SupportedItemAssetTypes.
                if (!isSupport && Parent is VideoTrackViewModel)
                    isSupport = ((Parent as TrackViewModel).SupportedItemAssetTypes & type) > 0;
            }

            return isSupport;
        }

        public override TrackViewModel GetAffectedTrack(int offset)
        {
            TrackViewModel track = base.GetAffectedTrack(offset);
            // An audio track from the base is kept; a video track is replaced by its audio track
            // when one exists and allows actions; anything else becomes null.
            if (!(track is AudioTrackViewModel))
            {
                if (track is VideoTrackViewModel &&
                    (track as VideoTrackViewModel).AudioTrack != null &&
                    (track as VideoTrackViewModel).AudioTrack.AllowAction)
                    track = (track as VideoTrackViewModel).AudioTrack;
                else
                    track = null;
            }

            return track;
        }

        public override void InsertItems(List<VisualItem> items, double offset, TrackOperateMode mode, DragStatus status)
        {
            // On Leave the list is filtered: audio items pass as they are, video items whose asset
            // has an audio stream become new AudioItems with the same asset, start time and
            // offsets at the project frame rate, and all other items are dropped. Nothing is
            // inserted when none remain; every other status passes the list through unchanged.
            if (status == DragStatus.Leave)
            {
                List<VisualItem> result = new List<VisualItem>();
                AudioItem item = null;
                // The loop casts each element to SourceItem, so the list must hold only SourceItem
                // instances.
                foreach (SourceItem visualItem in items)
                {
                    if (visualItem is AudioItem)
                        result.Add(visualItem);
                    else if (visualItem is VideoItem)
                    {
                        IMediaAsset asset = visualItem.AssetID.MediaAsset;
                        if (asset != null && asset.HasAudioStream)
                        {
                            item = new AudioItem(asset.ID, visualItem.StartTime, EditingViewSolution.Current.Setting.FrameRate.DoubleValue, visualItem.LeftOffset, visualItem.RightOffset);
                            result.Add(item);
                        }
                    }
                }

                if (result.Count > 0)
                    base.InsertItems(result, offset, mode, status);
            }
            else
                base.InsertItems(items, offset, mode, status);
        }
    }
}
