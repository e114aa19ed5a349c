using System;
using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// This class contains common methods for working with ImageProcess libraries.
    /// </summary>
    public static class ImageManagerExtensions
    {
        /// <summary>
        /// Square frame: 100 gives a 100 x 100 box.
        /// </summary>
        public static tagSIZE CalculateTargetSize(this INMImageManager imageManager, int frameEdgeLength)
        {
            return CalculateTargetSize(imageManager, new Size(frameEdgeLength, frameEdgeLength));
        }

        public static bool HasEmptyArea(this Size size)
        {
            return (size.Width <= 0 || size.Height <= 0);
        }

        public static tagSIZE CalculateTargetSize(this INMImageManager imageManager, Size frameSize)
        {
            if (imageManager == null)
            {
                throw new InvalidOperationException();
            }

            if (HasEmptyArea(frameSize))
            {
                System.Diagnostics.Trace.TraceError("The frame size was empty");
                return new tagSIZE { cx = 0, cy = 0 };
            }

            tagSIZE imageSize = imageManager.ImageResolution;
            // The image is fitted inside the frame: a 4000 x 3000 image in an 800 x 800 frame
            // gives scale 0.2, so the result is 800 x 600. Fractional pixels are truncated.
            double scale = Math.Min(frameSize.Width / imageSize.cx, frameSize.Height / imageSize.cy);
            // Implicitly reference the middle of the image (pixel truncated).
            return new tagSIZE { cx = (int)(imageSize.cx * scale), cy = (int)(imageSize.cy * scale) };
        }

        /// <summary>
        /// This method tries to find a divider to the image's x- and y-resolutions.
        /// It starts with the divider that fits the longer edge of the image into the
        /// display size and counts down until the divider divides both resolutions.
        /// </summary>
        /// <returns>A suggestion for the snapshot size to eliminate overhead images processing.</returns>
        public static Size CalculateDisplaySize(this ImageManager imageManager, double imageDisplayWidth, double imageDisplayHeight)
        {
            if (imageManager == null)
            {
                throw new ArgumentNullException("imageManager");
            }

            double imageWidth = imageManager.ImageSize.Width;
            double imageHeight = imageManager.ImageSize.Height;

            double divider = imageWidth > imageHeight
                ? Math.Ceiling(imageWidth / imageDisplayWidth)
                : Math.Ceiling(imageHeight / imageDisplayHeight);
            if (double.IsInfinity(divider) || double.IsNaN(divider))
            {
                System.Diagnostics.Trace.TraceError("The display size was empty");
                return new Size(0, 0);
            }
            // The loop ends at divider 1 at the latest when both edges are whole numbers; an empty
            // image gives a divider that never stops it, a zero display size returns an empty size.
            for (; ((imageWidth % divider)!=0) || ((imageHeight % divider)!=0); divider--)
            {
            }
            return new Size(imageWidth / divider, imageHeight / divider);
        }
    }
}
