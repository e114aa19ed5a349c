/*
 * Saves a blank 600x900 picture, applies one resize operation through ImageManager, exports the
 * result as PNG and checks its size.
 */
using System;
using System.Drawing;
using System.IO;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Ellemex.Library;
using Xunit;

namespace MediaHub.Sdk.Tests
{
    public class ImageResizeTests
    {
        /// <summary>
        /// The resize applied to a 600x900 picture as the poster add and the device thumbnails apply it.
        /// </summary>
        private static Size Resized(ImageEditOperation operation)
        {
            // A unique temporary name keeps runs apart, and finally deletes the file.
            var path = Path.Combine(Path.GetTempPath(), "poster-" + Guid.NewGuid().ToString("N") + ".png");
            using (var bitmap = new Bitmap(600, 900))
            {
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            try
            {
                using (var manager = new ImageManager(path))
                {
                    manager.Apply(operation);
                    using (var result = new Bitmap(manager.Export(ImageProcessLib.ImageProcess_ImageFormat.IMAGEPROCESS_IMAGEFORMAT_PNG)))
                    {
                        return result.Size;
                    }
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PosterFitsItsBox_ThumbnailIsCutToASquare()
        {
            // The tall picture ends up exactly the size of the 185x278 box.
            Assert.Equal(new Size(185, 278), Resized(new PosterResizeOperation(true, new Size(185, 278))));
            // The thumbnail drops the 2:3 ratio and comes out as a 256 square, so part of the
            // picture is cut away.
            Assert.Equal(new Size(256, 256), Resized(new ThumbnailResizeOperation(256)));
        }
    }
}
