/*
 * Shows a thumbnail as an Image whose Source and Stretch are rebuilt from ThumbnailSource and
 * IsOffline whenever either one changes. When IsOffline is set, SetProperties turns the bitmap
 * into 8-bit grayscale. Images taller than they are wide go through ResizeImage, which drops the
 * top and bottom tenth of the rows and copies the rest into a new frozen bitmap through an
 * unmanaged buffer, and are shown with Uniform. All other images, and a null source, use
 * UniformToFill.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ellemex.Duplicate.Controls
{
    // Thumbnail control in Search and Summary panel.

    public class ThumbnailControl : Image
    {
        public static readonly DependencyProperty ThumbnailSourceProperty =
            DependencyProperty.Register("ThumbnailSource", typeof (ImageSource), typeof (ThumbnailControl),
                new UIPropertyMetadata(null, ThumbnailSourcePropertyChanged));

        public static readonly DependencyProperty IsOfflineProperty =
            DependencyProperty.Register("IsOffline", typeof (bool), typeof (ThumbnailControl),
                new UIPropertyMetadata(false, IsOfflinePropertyChanged));

        public ImageSource ThumbnailSource
        {
            get { return (ImageSource) GetValue(ThumbnailSourceProperty); }
            set { SetValue(ThumbnailSourceProperty, value); }
        }

        public bool IsOffline
        {
            get { return (bool) GetValue(IsOfflineProperty); }
            set { SetValue(IsOfflineProperty, value); }
        }


        /// <summary>
        /// Both change callbacks rerun SetProperties, so the order in which the two properties are
        /// set does not matter.
        /// </summary>
        private static void ThumbnailSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ThumbnailControl) d).SetProperties();
        }

        private static void IsOfflinePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ThumbnailControl) d).SetProperties();
        }


        /// <summary>
        ///     Set Image source size and stretch.
        /// </summary>
        public void SetProperties()
        {
            // An ImageSource that is not a BitmapSource becomes null here, so the control ends up
            // with no Source.
            var bitmapSource = ThumbnailSource as BitmapSource;
            if (bitmapSource != null && IsOffline)
            {
                bitmapSource.CloneCurrentValue();
                var bitmap1 = new FormatConvertedBitmap();
                bitmap1.BeginInit();
                bitmap1.Source = bitmapSource;
                bitmap1.DestinationFormat = PixelFormats.Gray8;
                bitmap1.EndInit();
                bitmapSource = bitmap1;
            }

            // The check compares Width and Height in device-independent units, not PixelWidth and
            // PixelHeight.
            if (bitmapSource != null && bitmapSource.Width < bitmapSource.Height)
            {
                Source = ResizeImage(bitmapSource);
                Stretch = Stretch.Uniform;
            }
            else
            {
                Source = bitmapSource;
                Stretch = Stretch.UniformToFill;
            }
        }


        /// <summary>
        /// Resize image.
        /// </summary>
        /// <param name="image">Source image</param>
        /// <returns>A resized Image</returns>
        /// <remarks>http://www.i-programmer.info/programming/wpf-workings/527-writeablebitmap.html</remarks>
        private static ImageSource ResizeImage(BitmapSource image)
        {
            if (image.Width < image.Height)
            {
                BitmapSource target = null;
                IntPtr ptr = IntPtr.Zero;
                try
                {
                    // A tenth of the rows is skipped at the top and a fifth is removed in total,
                    // which keeps the middle 80%. Example: PixelHeight 500 gives scaleY 50 and
                    // height 400, so rows 50 to 449 are copied.
                    double scaleY = image.PixelHeight*0.1;
                    double newimageHeight = image.PixelHeight - (image.PixelHeight*0.2);
                    var height = (int) newimageHeight;

                    // Stride is the row width in bytes, with bits per pixel rounded up to whole
                    // bytes. Example: 300 pixels of Bgra32 take 300 × 4 = 1200 bytes, and 400 rows
                    // need a buffer of 480000 bytes.
                    int stride = image.PixelWidth*((image.Format.BitsPerPixel + 7)/8);
                    int byteswide = height*stride;
                    ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(byteswide);
                    image.CopyPixels(new Int32Rect(0, (int) scaleY, image.PixelWidth, height), ptr, byteswide, stride);

                    target = BitmapSource.Create(image.PixelWidth, height, Ellemex.MediaLibrary.ImageProvider.Dpi.X,
                        Ellemex.MediaLibrary.ImageProvider.Dpi.Y, image.Format, image.Palette,
                        ptr, byteswide, stride);
                    // Freezing makes the new bitmap immutable and lets other threads use it.
                    target.Freeze();
                }
                catch (Exception)

                {
                    // On any failure, such as a failed allocation or copy, the uncropped image is
                    // returned instead.
                    return image;
                }
                finally
                {
                    // The unmanaged buffer is freed on every path, the early return from the catch
                    // included.
                    if (ptr != IntPtr.Zero)
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                }


                return target;
            }

            return image;
        }
    }
}
