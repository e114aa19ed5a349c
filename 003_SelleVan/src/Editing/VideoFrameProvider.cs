/*
 * Fetches still frames of a clip for display. Each load call checks the size, turns a frame offset
 * within the clip into a media position, and hands a VideoFrameGrabber request to FrameManager.
 * The completion callback stores the result through a property setter, which raises FrameRetrieved
 * for that frame type.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager.Frame;
using SelleVan.Common;

namespace SelleVan.Editing
{
    /// <summary>
    /// The frames a video clip shows: its first and last frame and a row of frames along it, each
    /// taken by the frame manager from the clip's file at the clip's media position.
    /// </summary>
    internal class VideoFrameProvider : FrameProvider
    {
        private FrameSource _firstFrame;
        private FrameSource _lastFrame;
        private ObservableCollection<FrameSource> _serialFrames = new ObservableCollection<FrameSource>();

        public VideoFrameProvider(SourceItem item)
            : base(item)
        {
        }

        public override FrameSource FirstFrame
        {
            get { return _firstFrame; }
            set
            {
                if (_firstFrame != value)
                {
                    _firstFrame = value;
                    NotifyFrameRetrieved(FrameType.FirstFrame);
                }
            }
        }

        public override FrameSource LastFrame
        {
            get { return _lastFrame; }
            set
            {
                if (_lastFrame != value)
                {
                    _lastFrame = value;
                    NotifyFrameRetrieved(FrameType.LastFrame);
                }
            }
        }

        public override ObservableCollection<FrameSource> SerialFrames
        {
            get { return _serialFrames; }
            set
            {
                if (_serialFrames != value)
                {
                    _serialFrames = value;
                    NotifyFrameRetrieved(FrameType.SerialFrames);
                }
            }
        }

        private string FilePath
        {
            get
            {
                IMediaAsset asset = SourceItem.MediaAsset;
                // Null when there is no asset or its file is missing on disk; Request then does
                // nothing and no callback runs.
                return asset != null && File.Exists(asset.FullName) ? asset.FullName : null;
            }
        }

        /// <summary>
        /// The media position (100 ns) of a frame offset of the clip.
        /// </summary>
        private long MediaPosition(long frameOffset)
        {
            // Offsets count from the clip's left trim: LeftOffset 25 with offset 0 gives source
            // frame 25, converted at the clip's frame rate.
            return RefTime.FrameCountToDuration(SourceItem.LeftOffset + frameOffset, SourceItem.FrameRate);
        }

        private void Request(long position, int width, int height, Action<FrameSource> done)
        {
            string path = FilePath;
            if (path == null)
            {
                return;
            }
            System.Drawing.Size size = new System.Drawing.Size(width, height);
            AssetFrame frame = new AssetFrame(position, size, size);
            // Subscribed before the request is handed over, so a completion raised during
            // RetrieveFrame is still seen. The callback reads frame.FrameSource at the moment it
            // runs.
            frame.RetrieveCompleted += (sender, e) => done(frame.FrameSource);
            FrameManager.Instance.RetrieveFrame(new VideoFrameGrabber(path), frame);
        }

        public override void LoadFirstFrame(int width, int height)
        {
            CheckSize(width, height);
            Request(MediaPosition(0), width, height, frame => FirstFrame = frame);
        }

        public override void LoadLastFrame(int width, int height)
        {
            CheckSize(width, height);
            // The last frame is Duration - 1 frames in, clamped at 0, so a clip of 250 frames asks
            // for offset 249.
            Request(MediaPosition(Math.Max(0, SourceItem.Duration - 1)), width, height, frame => LastFrame = frame);
        }

        /// <summary>
        /// count frames from start (frames into the clip), one every span frames.
        /// </summary>
        public override void LoadSerialFrames(int width, int height, long start, long span, int count)
        {
            CheckSize(width, height);
            // A negative count is treated as 0. In that case no request is made and SerialFrames
            // is left as it was.
            FrameSource[] frames = new FrameSource[Math.Max(0, count)];
            int pending = frames.Length;
            for (int i = 0; i < frames.Length; i++)
            {
                // A copy is made for each pass because the for variable is shared by all passes,
                // and each callback must fill its own slot.
                int index = i;
                Request(MediaPosition(start + span * i), width, height, frame =>
                {
                    frames[index] = frame;
                    // The interlocked countdown lets callbacks finish in any order. The collection
                    // is published once, when the last callback arrives, with frames in request
                    // order.
                    if (System.Threading.Interlocked.Decrement(ref pending) == 0)
                    {
                        SerialFrames = new ObservableCollection<FrameSource>(frames);
                    }
                });
            }
        }

        private static void CheckSize(int width, int height)
        {
            // Sizes must be positive; the check throws before any request is made.
            if (width <= 0)
            {
                throw new ArgumentOutOfRangeException("width");
            }
            if (height <= 0)
            {
                throw new ArgumentOutOfRangeException("height");
            }
        }
    }
}
