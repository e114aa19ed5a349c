/*
 * A view-model for one thumbnail frame on the timeline. Its start and end times are kept in ticks,
 * and its displayed frame range is clamped to the range of the owning TrimItem. An AssetFrame can
 * be attached to it; when that asset finishes loading a thumbnail, the completion handler copies
 * the FrameSource into ImageSource, and a failure is only traced. Dispose unhooks the asset events
 * before it disposes the image.
 */
using System;
using System.Windows;
using DorleRex.Helper;
using DorleRex.Playback;
using DorleRex.Thumbnails;

namespace DorleRex.Timeline.ViewModels
{
    /// <summary>
    /// A timeline frame that can also retrieve its thumbnail on demand.
    /// </summary>
    public class FrameWithIndex : VisualItem
    {
        FrameSource _imageSource;
        int _name;
        AssetFrame _assetFrame;
        TrimItem trimItem;
        long startTime;
        long endTime;

        /// <summary>
        /// TrimItem is assigned before StartTime and EndTime because both setters read TrimItem's
        /// display range. A null videoItem therefore throws here. The end time is pos plus
        /// duration, both in the same tick units.
        /// </summary>
        public FrameWithIndex(TimelineViewModel viewModel, int name, FrameSource source, long pos, long duration, TrimItem videoItem) :
            base(viewModel, null)
        {
            TrimItem = videoItem;
            _imageSource = source;
            _name = name;
            StartTime = pos;
            EndTime = pos + duration;
        }

        #region Public properties
        public TrimItem TrimItem
        {
            get
            {
                return trimItem;
            }
            set
            {
                if (trimItem != value)
                {
                    trimItem = value;
                    this.ReportPropertyChanged("TrimItem");
                }
            }
        }

        /// <summary>
        /// Raises a change notification on every assignment, including when the same FrameSource is
        /// assigned again.
        /// </summary>
        public FrameSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                if (_imageSource != value)
                {
                    _imageSource = value;
                }
                this.ReportPropertyChanged("ImageSource");
            }
        }

        #region Derived class properties

        public int Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    this.ReportPropertyChanged("Name");
                }
            }
        }

        #endregion

        #region Time properties limited to the trim item

        /// <summary>
        /// Clamps the visible start to the trim item. For example, if this frame starts at frame 10
        /// and the trim item is displayed from frame 15, DisplayStartTimeFrame becomes 15.
        /// </summary>
        public override long StartTime
        {
            get { return startTime; }
            set
            {
                if (startTime != value)
                {
                    startTime = value;
                    if (StartTimeFrame >= TrimItem.DisplayStartTimeFrame)
                        DisplayStartTimeFrame = StartTimeFrame;
                    else
                        DisplayStartTimeFrame = TrimItem.DisplayStartTimeFrame;

                    // Duration-related names are announced too, because moving the start changes
                    // the length that bindings show.
                    ReportPropertyChanged("StartTime");
                    ReportPropertyChanged("StartTimeFrame");
                    ReportPropertyChanged("DisplayStartTimeFrame");
                    ReportPropertyChanged("DisplayDuration");
                    ReportPropertyChanged("Duration");
                }
            }
        }

        /// <summary>
        /// Mirrors StartTime: the visible end never goes past the trim item's DisplayEndTimeFrame.
        /// For example, a frame ending at 80 inside a trim item ending at 70 is shown ending at 70.
        /// </summary>
        public override long EndTime
        {
            get { return endTime; }
            set
            {
                if (endTime != value)
                {
                    endTime = value;
                    if (EndTimeFrame <= TrimItem.DisplayEndTimeFrame)
                        DisplayEndTimeFrame = EndTimeFrame;
                    else
                        DisplayEndTimeFrame = TrimItem.DisplayEndTimeFrame;

                    ReportPropertyChanged("EndTime");
                    ReportPropertyChanged("EndTimeFrame");
                    ReportPropertyChanged("DisplayEndTimeFrame");
                    ReportPropertyChanged("DisplayDuration");
                    ReportPropertyChanged("Duration");
                }
            }
        }
        #endregion
        /// <summary>
        /// The frame index is derived from the tick time on each read, at the owning timeline's
        /// frame rate, so it follows any change to StartTime.
        /// </summary>
        public override long StartTimeFrame
        {
            get
            {
                return RefTime.DurationToFrameCount(StartTime, Timeline.FrameRate);
            }
        }
        public override long EndTimeFrame
        {
            get
            {
                return RefTime.DurationToFrameCount(EndTime, Timeline.FrameRate);
            }
        }

        #endregion

        /// <summary>
        /// Subscribes to the asset's completion and failure events. Passing null just clears the
        /// stored asset.
        /// </summary>
        public void AttachAssetFrame(AssetFrame frame)
        {
            _assetFrame = frame;
            if (_assetFrame != null)
            {
                _assetFrame.RetrieveCompleted += OnRetrieveCompleted;
                _assetFrame.RetrieveFailed += OnRetrieveFailed;
            }
        }

        void DetachAssetFrame()
        {
            if (_assetFrame != null)
            {
                _assetFrame.RetrieveCompleted -= OnRetrieveCompleted;
                _assetFrame.RetrieveFailed -= OnRetrieveFailed;
            }
            _assetFrame = null;
        }

        /// <summary>
        /// The sender must be the AssetFrame itself. If the sender or its FrameSource is null, the
        /// thumbnail is left unchanged and only a trace is written.
        /// </summary>
        public virtual void OnRetrieveCompleted(object sender, EventArgs e)
        {
            AssetFrame frame = sender as AssetFrame;
            if (frame != null && frame.FrameSource != null)
            {
                this.ImageSource = frame.FrameSource;
            }
            else
            {
                MHStackTrace.Instance.TraceMessage("Retrieve thumbnail Completed, thumbnail is null, StartTime: {0}", this.StartTime);
            }
        }

        public virtual void OnRetrieveFailed(object sender, EventArgs e)
        {
            MHStackTrace.Instance.TraceMessage("Retrieve thumbnail Failed, StartTime: {0}", this.StartTime);
        }

        /// <summary>
        /// Detaching comes first, so a retrieval that finishes later can no longer put a new
        /// ImageSource on a disposed frame. Setting ImageSource to null also notifies bindings.
        /// </summary>
        public void Dispose()
        {
            DetachAssetFrame();
            if (ImageSource != null)
            {
                ImageSource.Dispose();
                ImageSource = null;
            }
        }
    }    
}
