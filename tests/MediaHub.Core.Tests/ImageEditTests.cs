/*
 * Draws a small marked picture, runs ImageManager edit operations on it, exports the result, and
 * checks the size and where the marks ended up. Each case edits a freshly saved picture, so no
 * case sees another's result.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Elnolin.Helper;
using Ellemex.Library;
using Xunit;

namespace MediaHub.Core.Tests
{
    public class ImageEditTests
    {
        /// <summary>
        /// A 120x60 white picture with a red band on its left and a blue block at its top right.
        /// </summary>
        private static string MakePicture(string folder)
        {
            var path = Path.Combine(folder, "picture.png");
            using (var bitmap = new Bitmap(120, 60))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                // The red band covers x 0 to 19 over the full height.
                graphics.FillRectangle(Brushes.Red, 0, 0, 20, 60);
                // The blue block covers x 100 to 119 and y 0 to 9.
                graphics.FillRectangle(Brushes.Blue, 100, 0, 20, 10);
                bitmap.Save(path, ImageFormat.Png);
            }

            return path;
        }

        /// <summary>
        /// The edits applied to the picture as the hub's edit history applies them (a picture item can't be made here:
        /// its thumbnail is a WPF type).
        /// </summary>
        private static Bitmap Edit(string path, params ImageEditOperation[] operations)
        {
            using (var image = new ImageManager(path))
            {
                foreach (var operation in operations)
                {
                    // Operations are applied in the order given, each one working on the result of
                    // the one before.
                    image.Apply(operation);
                }

                // The caller disposes the returned Bitmap.
                return new Bitmap(image.Export(image.OriginalFormat));
            }
        }

        [Fact]
        public void RotateFlipAndSepiaChangeThePicture()
        {
            var folder = Path.Combine(Path.GetTempPath(), "imageedit-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                using (var rotated = Edit(MakePicture(folder), new RotateLeftOperation()))
                {
                    // Rotating left turns 120x60 into 60x120 and moves the red band from the left
                    // edge to the bottom, so pixel (30, 115) is red.
                    Assert.Equal(new Size(60, 120), rotated.Size);
                    Assert.Equal(Color.Red.ToArgb(), rotated.GetPixel(30, 115).ToArgb());
                }

                using (var rotated = Edit(MakePicture(folder), new RotateRightOperation()))
                {
                    // Rotating right moves the band to the top instead, so pixel (30, 5) is red.
                    Assert.Equal(Color.Red.ToArgb(), rotated.GetPixel(30, 5).ToArgb());
                }

                // Flipping both ways keeps the size. The left band goes to the right edge, and the
                // top-right block goes to the bottom left.
                using (var flipped = Edit(MakePicture(folder), new FlipHorizontalOperation(), new FlipVerticalOperation()))
                {
                    Assert.Equal(new Size(120, 60), flipped.Size);
                    Assert.Equal(Color.Red.ToArgb(), flipped.GetPixel(115, 30).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), flipped.GetPixel(5, 55).ToArgb());
                }

                using (var toned = Edit(MakePicture(folder), new SepiaOperation()))
                {
                    var white = toned.GetPixel(60, 30);
                    // Sepia tints white warm, so its red part ends above its blue part.
                    Assert.True(white.R > white.B);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
