/*
 * Takes one still picture of the timeline at a given time. It walks the visible video tracks and
 * their items, and the first source item that covers the time and whose grabber returns a picture
 * gives the frame. Images and videos use different grabbers, both sized to the timeline's frame
 * size. When nothing is found, an all-black bitmap of that size is returned instead.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SelleVan.AssetsManager.Frame;

namespace SelleVan.Editing
{
    /// <summary>
    /// A picture of the movie at a time, in the timeline's frame size: the frame of the topmost
    /// visible picture or video clip there, or black where no frame can be taken.
    /// </summary>
    public class Snapshot
    {
        private readonly Timeline _timeline;

        public Snapshot(Timeline timeline)
        {
            if (timeline == null)
            {
                throw new ArgumentNullException("timeline");
            }
            _timeline = timeline;
        }

        /// <summary>
        /// When set, a black frame of a clip counts as no frame.
        /// </summary>
        public bool IsSkipBlackVideo { get; set; }

        public BitmapFrame GetVideoFrame(long time)
        {
            // Clamped to at least 1, so a zero-sized timeline setting still yields a 1×1 picture
            // instead of an empty bitmap.
            int width = (int)Math.Max(1u, EditingSolution.TrackerOption.timeline.width);
            int height = (int)Math.Max(1u, EditingSolution.TrackerOption.timeline.height);
            BitmapSource picture = null;
            foreach (Track track in _timeline.Tracks)
            {
                if (!(track is VideoTrack) || !track.IsVisible)
                {
                    continue;
                }
                foreach (VisualItem item in track.Items)
                {
                    SourceItem source = item as SourceItem;
                    // An item covers the times from StartTime up to StartTime + Duration, with the
                    // end left out: start 100 with duration 50 covers 100 to 149.
                    if (source == null || source.MediaAsset == null || time < item.StartTime || time >= item.StartTime + item.Duration)
                    {
                        continue;
                    }
                    // Frames into the source are LeftOffset plus the time into the item, converted
                    // at the item's own frame rate. With LeftOffset 10, StartTime 100 and time
                    // 130, this gives frame 40.
                    long position = Common.RefTime.FrameCountToDuration(item.LeftOffset + time - item.StartTime, item.FrameRate);
                    AssetFrame frame = new AssetFrame(position, new System.Drawing.Size(width, height), new System.Drawing.Size(width, height));
                    FrameGrabber grabber = source.MediaAsset.Type == Assets.Interface.AssetType.Image
                        ? (FrameGrabber)new TrackerGrabber(source.MediaAsset.FullName, 1, 1, new NEEPro.TLRect2 { width = 1, height = 1 })
                        : new VideoFrameGrabber(source.MediaAsset.FullName);
                    grabber.IsSkipBlackFrame = IsSkipBlackVideo;
                    // A null result moves on to the next item, and then to the next track.
                    picture = grabber.Grab(frame);
                    if (picture != null)
                    {
                        break;
                    }
                }
                if (picture != null)
                {
                    break;
                }
            }
            if (picture == null)
            {
                // Zero-filled Bgr32 pixels at 96 dpi, four bytes per pixel, which is why the
                // stride is width * 4.
                picture = BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgr32, null, new byte[width * height * 4], width * 4);
            }
            return BitmapFrame.Create(picture);
        }
    }
}
