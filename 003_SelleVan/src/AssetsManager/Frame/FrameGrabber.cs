using System.Windows.Media.Imaging;

namespace SelleVan.AssetsManager.Frame
{
    /// <summary>
    /// Takes the picture of one frame of a media file.
    /// </summary>
    public abstract class FrameGrabber
    {
        /// <summary>
        /// When set, a black frame counts as no frame.
        /// </summary>
        public bool IsSkipBlackFrame { get; set; }

        /// <summary>
        /// The frame at the position scaled to the size, or null when none can be taken.
        /// </summary>
        public abstract BitmapSource Grab(AssetFrame frame);

        protected static bool IsBlack(BitmapSource bitmap)
        {
            FormatConvertedBitmap gray = new FormatConvertedBitmap(bitmap, System.Windows.Media.PixelFormats.Gray8, null, 0);
            int stride = gray.PixelWidth;
            byte[] pixels = new byte[stride * gray.PixelHeight];
            gray.CopyPixels(pixels, stride, 0);
            foreach (byte pixel in pixels)
            {
                if (pixel > 16)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
