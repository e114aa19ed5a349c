/*
 * An Image that derives its displayed Source from two dependency properties, ThumbnailSource and
 * IsOffline, and recomputes it whenever either one changes. SetProperties converts the thumbnail
 * to 8-bit grayscale when the item is offline. Landscape and square images are then shown with
 * UniformToFill, while portrait images go through ResizeImage, which crops a band off the top and
 * bottom, and are shown with Uniform. The crop copies pixels through unmanaged memory that is
 * released in a finally block, and on failure the uncropped image is shown instead.
 */
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.MediaLibrary;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Elnolin.Sdk.Controls
{
    public class ThumbnailControl : Image
    {
        public ThumbnailControl()
        {
        }

        /// <summary>
        /// Uses a change callback instead of feeding Source directly, so the grayscale and crop
        /// steps run for every new thumbnail.
        /// </summary>
        public static readonly DependencyProperty ThumbnailSourceProperty = DependencyProperty.Register(
                    "ThumbnailSource", typeof(ImageSource), typeof(ThumbnailControl),
                     new UIPropertyMetadata(null, new PropertyChangedCallback(ThumbnailSourcePropertyChanged)));

        public static readonly DependencyProperty IsOfflineProperty = DependencyProperty.Register(
                    "IsOffline", typeof(bool), typeof(ThumbnailControl),
                     new UIPropertyMetadata(false, IsOfflinePropertyChanged));

        public ImageSource ThumbnailSource
        {
            get { return (ImageSource)GetValue(ThumbnailSourceProperty); }
            set { SetValue(ThumbnailSourceProperty, value); }
        }

        public bool IsOffline
        {
            get { return (bool)GetValue(IsOfflineProperty); }
            set { SetValue(IsOfflineProperty, value); }
        }

        private static void ThumbnailSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ThumbnailControl)d).SetProperties();
        }

        private static void IsOfflinePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ThumbnailControl)d).SetProperties();
        }

        public void SetProperties()
        {
            // Only BitmapSource values are processed. Any other ImageSource type becomes null here
            // and clears Source.
            BitmapSource image = ThumbnailSource as BitmapSource;
            if (image != null && IsOffline)
            {
                // The converted copy wraps the original, so ThumbnailSource itself is left
                // unchanged.
                FormatConvertedBitmap bitmap = new FormatConvertedBitmap();
                bitmap.BeginInit();
                bitmap.Source = image;
                bitmap.DestinationFormat = PixelFormats.Gray8;
                bitmap.EndInit();
                image = bitmap;
            }

            // A null image also takes this branch, which clears Source.
            if (image == null || image.Width >= image.Height)
            {
                this.Source = image;
                this.Stretch = Stretch.UniformToFill;
            }
            else
            {
                this.Source = ResizeImage(image);
                this.Stretch = Stretch.Uniform;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static ImageSource ResizeImage(BitmapSource image)
        {
            if (image.Width < image.Height)
            {
                //resize image to remove black margins from verical video thumbnail (portrait orientation)
                BitmapSource croppedBitmap = null;
                IntPtr data = IntPtr.Zero;
                try
                {
                    // Despite its name, this is the height of the strip cut from the top and again
                    // from the bottom, 10% of the pixel height. For a 360×640 image it is 64,
                    // which leaves 512 rows.
                    double thumbnailWidth = image.PixelHeight * 0.1;
                    double thumbnailHeight = image.PixelHeight - thumbnailWidth * 2;

                    // Bytes per row, with bits per pixel rounded up to whole bytes. At 32 bpp a
                    // 360-pixel row takes 1440 bytes.
                    int stride = image.PixelWidth * ((image.Format.BitsPerPixel + 7) / 8);
                    // The buffer holds only the kept rows: 512 × 1440 = 737280 bytes.
                    int bitmapSize = (int)thumbnailHeight * stride;

                    //AllocHGlobal allocates memory outside the managed heap, but you are still responsible for freeing it at some point
                    data = Marshal.AllocHGlobal(bitmapSize);

                    // Copies the 512 rows that start at y = 64, skipping the top strip.
                    image.CopyPixels(new Int32Rect(0, (int)thumbnailWidth, image.PixelWidth, (int)thumbnailHeight), data, bitmapSize, stride);

                    // Uses ImageProvider.Dpi instead of the source image's DPI.
                    // BitmapSource.Create copies the buffer, which is why the buffer can be freed
                    // in finally. Freezing the result makes it usable across threads.
                    croppedBitmap = BitmapSource.Create(image.PixelWidth, (int)thumbnailHeight, ImageProvider.Dpi.X, ImageProvider.Dpi.Y,
                        image.Format, image.Palette, data, bitmapSize, stride);
                    croppedBitmap.Freeze();
                }
                catch (Exception ex)
                {
                    // The error is traced and the uncropped portrait image is returned, which
                    // SetProperties still shows with Uniform.
                    MHStackTrace.Instance.Trace(ex);
                    return image;
                }
                finally
                {
                    //free data
                    if (data != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(data);
                    }
                }

                return croppedBitmap;
            }

            return image;
        }
    }
}
