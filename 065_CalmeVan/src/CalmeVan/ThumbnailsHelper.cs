/*
 * Makes JPEG thumbnails of a fixed height from encoded image bytes, with the width following the
 * source's aspect ratio and the EXIF orientation tag (0x0112) applied so the result shows upright.
 * GetExifThumbnail takes the quick path through the GDI+ thumbnail call and turns the small result
 * afterwards. GetHighQualityThumbnail first turns the full image in place through OrientationImage
 * and then redraws it with bicubic sampling in ResizeImage. Only the configured height feeds
 * either path, and both return null instead of throwing when decoding or encoding fails.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace CalmeVan
{
    public class ThumbnailsHelper : IDisposable
    {
        private int thumbnailWidth;
        /// <summary>
        /// Both thumbnail methods read only this height as the target size; the width always comes
        /// from the source's aspect ratio.
        /// </summary>
        private int thumbnailHeight;

        private Color _backgroundColor = Color.Transparent;

        /// <summary>
        /// Changing Width or Height later affects only thumbnails made after the change.
        /// </summary>
        public ThumbnailsHelper(int width, int height)
        {
            thumbnailWidth = width;
            thumbnailHeight = height;
        }

        public int Width
        {
            get { return thumbnailWidth; }
            set { thumbnailWidth = value; }
        }

        public int Height
        {
            get { return thumbnailHeight; }
            set { thumbnailHeight = value; }
        }

        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set { _backgroundColor = value; }
        }

        //从Exif压缩
        public byte[] GetExifThumbnail(byte[] source)
        {
            if (source == null)
            {
                return null;
            }
            if (source.Length == 0)
            {
                return null;
            }
            var ms = new MemoryStream();
            try
            {
                // Any decode failure, such as bytes that are not an image, is caught below and
                // yields null.
                using (var image = Image.FromStream(new MemoryStream(source)))
                {

                int noPassedBorder = 0;
                {
                    noPassedBorder = thumbnailHeight;
                }
                // Same proportional width as the high-quality path, but taken before any turn.
                // Orientation 5 to 8 turns a quarter below, so the thumbnail is then taken with
                // width and height swapped, and comes out at the fixed height once turned.
                var orientationTag = Array.IndexOf(image.PropertyIdList, 0x0112) > -1 ? image.GetPropertyItem(0x0112).Value[0] : 0;
                var turned = orientationTag >= 5 && orientationTag <= 8;
                // With height 300 and a 4000x3000 source, tag 1 gives 400x300; tag 6 gives
                // 300x225, which turns into 225x300. Integer division truncates the derived side.
                var width = turned ? noPassedBorder : noPassedBorder * image.Width / image.Height;
                Image x;
                {
                    x = image.GetThumbnailImage(width, turned ? noPassedBorder * image.Height / image.Width : noPassedBorder, null, IntPtr.Zero);
                }

                // The tag is read again here to turn the small thumbnail rather than the full
                // image; tag 0 or values outside 1 to 8 leave it as taken.
                if (x != null)
                    if (Array.IndexOf(image.PropertyIdList, 0x0112) > -1)
                    {
                        var orientation = (int)image.GetPropertyItem(0x0112).Value[0];
                        switch (orientation)
                        {
                            case 1:
                                break;
                            case 2:
                                x.RotateFlip(RotateFlipType.RotateNoneFlipX);
                                break;
                            case 3:
                                x.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                break;
                            case 4:
                                x.RotateFlip(RotateFlipType.Rotate180FlipX);
                                break;
                            case 5:
                                x.RotateFlip(RotateFlipType.Rotate90FlipX);
                                break;
                            case 6:
                                x.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                break;
                            case 7:
                                x.RotateFlip(RotateFlipType.Rotate270FlipX);
                                break;
                            case 8:
                                x.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                break;
                        }
                    }
                // Output is always JPEG, whatever the source format, and only the turned pixels
                // are encoded.
                using (var bitmap = new Bitmap(x))
                {
                    bitmap.Save(ms, ImageFormat.Jpeg);
                }
                }
                return ms.ToArray();
            }
            catch (Exception)
            {
                ms = null;
                return null;
            }
        }

        public byte[] GetHighQualityThumbnail(byte[] source)
        {
            var ms = new MemoryStream();
            try
            {
                // A null source makes the MemoryStream constructor throw, and an empty one fails
                // in FromStream; both end in the catch and return null.
                using (var image = Image.FromStream(new MemoryStream(source)))
                {
                    // The image is turned before sizing, so the Width and Height read next are the
                    // upright ones. A 4000x3000 source with tag 6 becomes 3000x4000, giving
                    // 300*3000/4000 = 225 wide at height 300.
                    OrientationImage(image);

                    int noPassedBorder = 0;
                    {
                        noPassedBorder = thumbnailHeight;
                    }
                    var newWidth = noPassedBorder * image.Width / image.Height;
                    // The bitmap returned by ResizeImage belongs to this caller and is disposed
                    // once encoded.
                    using (var bitmap = ResizeImage(image, newWidth, noPassedBorder))
                    {
                        bitmap.Save(ms, ImageFormat.Jpeg);
                    }
                }
                return ms.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The class holds only sizes and a color, with no unmanaged handles, so disposal just
        /// suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Turns the given image in place to match its EXIF orientation; errors are passed to the
        /// trace helper and never reach the caller.
        /// </summary>
        public void OrientationImage(Image image)
        {
            try
            {
                if (Array.IndexOf(image.PropertyIdList, 0x0112) > -1)
                {
                    var pi = image.GetPropertyItem(0x0112);
                    var orientation = (int)pi.Value[0];
                    switch (orientation)
                    {
                        case 1:
                            break;
                        case 2:
                            image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                            break;
                        case 3:
                            image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 4:
                            image.RotateFlip(RotateFlipType.Rotate180FlipX);
                            break;
                        case 5:
                            image.RotateFlip(RotateFlipType.Rotate90FlipX);
                            break;
                        case 6:
                            image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 7:
                            image.RotateFlip(RotateFlipType.Rotate270FlipX);
                            break;
                        case 8:
                            image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                    }
                    // Writing 0 back means a second call on the same image finds no value from 1
                    // to 8 and does not turn it again.
                    pi.Value[0] = 0x00;
                    image.SetPropertyItem(pi);
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        /// <summary>
        /// 重设图片大小
        /// </summary>
        /// <param name="image">原图片</param>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        /// <returns>重设后的图片</returns>
        public Bitmap ResizeImage(Image image, int width, int height)
        {
            var rect = new Rectangle(0, 0, width, height);
            var bitmap = new Bitmap(width, height);
            var dr = image.HorizontalResolution;
            var dr2 = image.VerticalResolution;
            // Copying the source DPI keeps the physical-size metadata consistent with the
            // original.
            bitmap.SetResolution(dr, dr2);
            using (var g = Graphics.FromImage(bitmap))
            {
                // SourceCopy overwrites destination pixels, including alpha, instead of blending
                // them over the new bitmap's empty background.
                g.CompositingMode = CompositingMode.SourceCopy;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                using (var wrapMode = new ImageAttributes())
                {
                    // Mirroring pixels beyond the edges gives bicubic sampling real neighbours at
                    // the borders, which avoids a faint dark or transparent rim.
                    wrapMode.SetWrapMode(WrapMode.TileFlipXY);
                    g.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }
            return bitmap;
        }
    }
}
