/*
 * Loads the file as a WPF picture, scales the tracker rectangle from timeline pixels to picture
 * pixels, clips it to the picture and returns that crop. It gives null for a missing file, a zero
 * timeline size, a picture format WPF cannot decode, a box outside the picture, or, when the base
 * asks for it, a black crop.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using NEEPro;

namespace SelleVan.AssetsManager.Frame
{
    /// <summary>
    /// Takes the tracker's box (in timeline pixels) out of the frame of the file. Only pictures
    /// can be read here: the video decoder is the engine's, which decodes nothing in this build.
    /// </summary>
    public class TrackerGrabber : FrameGrabber
    {
        private readonly string _filePath;
        private readonly uint _timelineWidth;
        private readonly uint _timelineHeight;
        private readonly TLRect2 _rect;

        public TrackerGrabber(string filePath, uint timelineWidth, uint timelineHeight, TLRect2 rect)
        {
            _filePath = filePath;
            _timelineWidth = timelineWidth;
            _timelineHeight = timelineHeight;
            _rect = rect;
        }

        public override BitmapSource Grab(AssetFrame frame)
        {
            // A zero timeline size is rejected here because it would be the divisor of the scale
            // factors.
            if (string.IsNullOrEmpty(_filePath) || !File.Exists(_filePath) || _timelineWidth == 0 || _timelineHeight == 0)
            {
                return null;
            }
            BitmapSource picture;
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the whole picture during EndInit, so the file is read at once
                // rather than on later use.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(Path.GetFullPath(_filePath));
                image.EndInit();
                picture = image;
            }
            catch (NotSupportedException)
            {
                return null;
            }
            // Picture 1920 wide on a 960-wide timeline gives scaleX 2, so a box at x 100, width
            // 200 becomes x 200, width 400.
            double scaleX = picture.PixelWidth / (double)_timelineWidth;
            double scaleY = picture.PixelHeight / (double)_timelineHeight;
            Int32Rect box = new Int32Rect((int)(_rect.x * scaleX), (int)(_rect.y * scaleY), (int)(_rect.width * scaleX), (int)(_rect.height * scaleY));
            // The width and height are clipped to the right and bottom edges; a box starting past
            // an edge ends up with a non-positive size.
            box.Width = Math.Min(box.Width, picture.PixelWidth - box.X);
            box.Height = Math.Min(box.Height, picture.PixelHeight - box.Y);
            // Negative offsets or an empty box give null rather than a failed CroppedBitmap.
            if (box.X < 0 || box.Y < 0 || box.Width <= 0 || box.Height <= 0)
            {
                return null;
            }
            BitmapSource cropped = new CroppedBitmap(picture, box);
            if (IsSkipBlackFrame && IsBlack(cropped))
            {
                return null;
            }
            return cropped;
        }
    }
}
