/*
 * An Image subclass that shows ThumbnailSource through its own Source. A change to either
 * ThumbnailSource or IsOffline calls SetProperties. When offline, SetProperties converts the
 * bitmap to 8-bit gray. For portrait images it then crops off the top and bottom tenth before
 * showing the result with uniform stretch. Cropping copies pixels through an unmanaged buffer that
 * is freed in a finally block.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Media;
using CustomSquare = System.Windows.Controls.Image;

namespace BraveRex
{
    public class ThumbnailControl : CustomSquare
    {
        public ThumbnailControl()
            : base()
        {
        }
       
        #region Public Properties

        public ImageSource ThumbnailSource
        {
            get { return (ImageSource)GetValue(ThumbnailSourceProperty); }
            set { SetValue(ThumbnailSourceProperty, value); }
        }

        #endregion

        #region Private Properties

        public static readonly DependencyProperty ThumbnailSourceProperty =
            DependencyProperty.Register("ThumbnailSource", typeof(ImageSource), typeof(ThumbnailControl),
            new UIPropertyMetadata(null, ThumbnailSourcePropertyChanged));

        #endregion

        #region Dependency Property Changed

        private static void ThumbnailSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ThumbnailControl)d).SetProperties();
        }

        public bool IsOffline
        {
            get { return (bool)GetValue(IsOfflineProperty); }
            set { SetValue(IsOfflineProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so thumbnails show in color until this is set.
        /// </summary>
        public static readonly DependencyProperty IsOfflineProperty =
            DependencyProperty.Register("IsOffline", typeof(bool), typeof(ThumbnailControl),
            new UIPropertyMetadata(false, IsOfflinePropertyChanged));

        private static void IsOfflinePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ThumbnailControl)d).SetProperties();
        }

        #endregion

        public void SetProperties()
        {
            // Only BitmapSource values are processed. Any other ImageSource becomes null here,
            // which clears Source.
            var bitmapImage = this.ThumbnailSource as BitmapSource;

            if (bitmapImage != null && IsOffline)
            {
                bitmapImage.CloneCurrentValue();
                // The conversion to Gray8 gives one byte of gray per pixel. BeginInit and EndInit
                // bracket the property sets, as ISupportInitialize requires.
                FormatConvertedBitmap grayscaleBitmapSource = new FormatConvertedBitmap();
                grayscaleBitmapSource.BeginInit();
                grayscaleBitmapSource.Source = bitmapImage;
                grayscaleBitmapSource.DestinationFormat = PixelFormats.Gray8;
                grayscaleBitmapSource.EndInit();
                   
                bitmapImage = grayscaleBitmapSource;
            }
               
            // Width and Height are in device-independent units. Only images taller than they are
            // wide get cropped; square and landscape images pass through unchanged.
            if (bitmapImage != null && bitmapImage.Width < bitmapImage.Height)
            {
                Source = ResizeImage(bitmapImage);
                Stretch = Stretch.Uniform;
            }
            else
            {                    
                Source = bitmapImage;
                Stretch = Stretch.Uniform;
            }
        }

        private static ImageSource ResizeImage(BitmapSource image)
        {
            // Repeats the portrait check, so the method returns any other image unchanged when it
            // is called on its own.
            if (image.Width < image.Height)
            {
                BitmapSource process = null;
                IntPtr buffer = IntPtr.Zero;
                try
                {
                    // Keeps the middle 80% of the rows. For 500 pixel rows, sy is 50 and sh is
                    // 400, so rows 50 through 449 are copied.
                    var sy = image.PixelHeight * 0.1;
                    var sh = image.PixelHeight - image.PixelHeight * 0.2;

                    // Bytes per pixel are rounded up to whole bytes: 200 pixels at 32 bpp give a
                    // stride of 800, and at 8 bpp (gray) a stride of 200.
                    int stride = image.PixelWidth * ((image.Format.BitsPerPixel + 7) / 8);
                    int bufferSize = ((int)sh) * stride;
                    buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(bufferSize);
                    image.CopyPixels(new Int32Rect(0, ((int)sy), image.PixelWidth, (int)sh), buffer, bufferSize, stride);

                    // The new bitmap takes its DPI from ImageProvider.Dpi rather than from the
                    // source. Freeze makes the result read-only so it can be shared across
                    // threads.
                    process = BitmapSource.Create(image.PixelWidth,
                        (int)sh, ImageProvider.Dpi.X, ImageProvider.Dpi.Y, image.Format, image.Palette, buffer, bufferSize, stride);
                    process.Freeze();
                }
                catch (Exception)
                {
                    // Any failure while cropping falls back to showing the uncropped image.
                    return image;
                }
                finally
                {
                    if (buffer != IntPtr.Zero)
                    {
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                    }
                }
                return process;
            }
            return image;
        }
    }
}
