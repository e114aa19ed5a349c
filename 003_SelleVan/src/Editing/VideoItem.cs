/*
 * A video clip on a video track. It sizes itself from the video stream, takes that stream's index
 * and builds the picture basic effects. Its thumbnail frames come from a VideoFrameProvider
 * created on first use, and the provider's FrameRetrieved events become property change notices.
 */
using System.Collections.ObjectModel;
using SelleVan.Assets.Interface;
using SelleVan.Movie.Interface;

namespace SelleVan.Editing
{
    /// <summary>
    /// A video file on a video track.
    /// </summary>
    public class VideoItem : AVFileItem, IVideoTrackItem
    {
        private FrameProvider _frameProvider;

        /// <summary>
        /// The length passed to the base is the video stream's length in frames, or 1 when the
        /// asset can't be found.
        /// </summary>
        public VideoItem(AssetId assetID, long startTime, double frameRate, long leftOffset, long rightOffset)
            : base(assetID, startTime, StreamFrames(assetID, frameRate), frameRate, leftOffset, rightOffset)
        {
            if (MediaAsset != null)
            {
                StreamIndex = MediaAsset.VideoStreamIndex;
            }
            LoadBasicEffects();
        }

        /// <summary>
        /// Sets only the parent and the frame rate; it neither picks a stream index nor loads basic
        /// effects.
        /// </summary>
        internal VideoItem(SelleVan.Common.DataNode parent, double frameRate)
        {
            Parent = parent;
            _frameRate = frameRate;
        }

        protected VideoItem(VideoItem item)
            : base(item)
        {
        }

        public override ItemType ItemType
        {
            get { return ItemType.VideoItem; }
        }

        public override AssetType AssetType
        {
            get { return AssetType.Video; }
        }

        internal override AssetType SupportedEffectType
        {
            get { return AssetType.VideoEffect; }
        }

        public override object Clone()
        {
            return new VideoItem(this);
        }

        private FrameProvider FrameProvider
        {
            get
            {
                // Created once, on first access, and subscribed to only at that point, so the
                // handler is attached a single time.
                if (_frameProvider == null)
                {
                    _frameProvider = new VideoFrameProvider(this);
                    _frameProvider.FrameRetrieved += OnFrameRetrieved;
                }
                return _frameProvider;
            }
        }

        public FrameSource FirstFrame
        {
            get { return FrameProvider.FirstFrame; }
        }

        public FrameSource LastFrame
        {
            get { return FrameProvider.LastFrame; }
        }

        public ObservableCollection<FrameSource> SerialFrames
        {
            get { return FrameProvider.SerialFrames; }
        }

        public void LoadFirstFrame(int width, int height)
        {
            FrameProvider.LoadFirstFrame(width, height);
        }

        public void LoadLastFrame(int width, int height)
        {
            FrameProvider.LoadLastFrame(width, height);
        }

        public void LoadSerialFrames(int width, int height, long start, long span, int count)
        {
            FrameProvider.LoadSerialFrames(width, height, start, span, count);
        }

        private void OnFrameRetrieved(object sender, FrameRetrievedEventArgs e)
        {
            // Each frame type maps to the property of the same name, so listeners on FirstFrame,
            // LastFrame and SerialFrames are told when new frames arrive.
            switch (e.FrameType)
            {
                case FrameType.FirstFrame:
                    NotifyPropertyChanged("FirstFrame");
                    break;
                case FrameType.LastFrame:
                    NotifyPropertyChanged("LastFrame");
                    break;
                case FrameType.SerialFrames:
                    NotifyPropertyChanged("SerialFrames");
                    break;
            }
        }

        private static long StreamFrames(AssetId assetID, double frameRate)
        {
            IMediaAsset asset = assetID != null ? assetID.MediaAsset : null;
            if (asset == null)
            {
                return 1;
            }
            // The video stream's own duration is used when it is positive; otherwise the asset's
            // whole duration is used, before conversion to frames.
            long duration = asset.VideoStreamDuration > 0 ? asset.VideoStreamDuration : asset.Duration;
            return ToFrames(duration, frameRate);
        }
    }
}
