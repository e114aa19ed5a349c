using Elnolin.ViewModels;
using Elnolin.Sdk;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.Drawing;

namespace Elnolin.Helper
{
    /// <summary>
    /// Base for disc overlay controllers. It offers the owner window, a fade-out timer slot and a
    /// helper that draws WPF bitmaps through GDI+.
    /// </summary>
    public class DiscOnscreenDisplayControllerBase
    {
        /// <summary>
        /// Gets or sets window object instance
        /// </summary>
        public Window Owner { get; set; }

        /// <summary>
        /// Used to store timer object
        /// </summary>
        public DispatcherTimer FadeoutTimer { get; set; }

        /// <summary>
        /// Gets playback view model
        /// </summary>
        public static DiscPlaybackViewModel DiscPlaybackViewModel
        {
            get
            {
                // Resolved from the composition container on every access rather than cached, so
                // each call returns whatever export the container currently provides.
                return CompositionHelper.Default.Container.GetExportedValue<DiscPlaybackViewModel>();
            }
        }

        /// <summary>
        /// Draws a bitmap source into graphics
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="bitmapImage"></param>
        /// <param name="imageStartX"></param>
        /// <param name="imageStartY"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        protected static void DrawBitmapSource(Graphics graphics, BitmapSource bitmapImage, int imageStartX, int imageStartY, int width, int height)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");

            if (bitmapImage == null)
                throw new ArgumentNullException("bitmapImage");

            // Determine the image parameters
            var stride = bitmapImage.PixelWidth * ((bitmapImage.Format.BitsPerPixel + 7) / 8);

            // Get the total size of the pixel buffer we need to copy
            int pixelBufferSize = height * stride;

            // Allocate a GDI buffer of the same size
            IntPtr pixelBuffer = Marshal.AllocHGlobal(pixelBufferSize);

            // The buffer row size is the pixel width times the whole bytes per pixel. For example,
            // a 100-pixel-wide 32-bit image gives a stride of 400, and a height of 50 gives a
            // 20000-byte buffer.
            try
            {
                // Copy the pixels from the WPF image to the GDI buffer
                bitmapImage.CopyPixels(new Int32Rect(0, 0, bitmapImage.PixelWidth, Math.Min(height, bitmapImage.PixelHeight)), pixelBuffer, pixelBufferSize, stride);

                // Package the buffer up as a GDI+ image
                using (var alphaBitmap = new Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, pixelBuffer))
                {
                    // Draw the image onto the graphics area
                    graphics.DrawImage(alphaBitmap, new Rectangle(imageStartX, imageStartY, width, height), new Rectangle(0, 0, bitmapImage.PixelWidth, height), GraphicsUnit.Pixel);
                }
            }
            finally
            {
                // Freed only after the using block has disposed the Bitmap, because a GDI+ Bitmap
                // built from a scan0 pointer reads the caller's memory instead of copying it.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pixelBuffer);
            }
        }
    }
}
