/*
 * Draws one picture in a temporary folder and saves it three times: as a JPEG, as a PNG and as a
 * half-size JPEG. It then runs SimilarScaner on the list that ESScannerManager.SimilarPictures
 * prepares from the sorted file names and an empty list of exact-copy groups. Results are read per
 * kind of similarity. The half-size copy must appear in the only Resized group and the PNG in the
 * only Formats group.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DupProxy;
using Ellemex.Duplicate.Helper;
using Xunit;

namespace Duplicate.Tests
{
    /// <summary>
    /// The similar scan as the scanner manager runs it after the exact scan (its pictures, none of
    /// them exact copies, then the similar engine), on a temporary folder.
    /// </summary>
    public class SimilarScanTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a new folder. xUnit creates one instance per test and calls
        /// Dispose after it, which deletes the folder with its pictures.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "DupSimilar-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void A_picture_with_a_half_size_copy_and_a_png_copy_has_both_copies_grouped()
        {
            Directory.CreateDirectory(root);
            string half = Path.Combine(root, "a_half.jpg"), png = Path.Combine(root, "both.png");
            using (var picture = new Bitmap(256, 192))
            {
                using (var g = Graphics.FromImage(picture))
                using (var brush = new LinearGradientBrush(new Rectangle(0, 0, 256, 192), Color.White, Color.Black, 0f))
                {
                    g.FillRectangle(brush, 0, 0, 256, 192);
                    g.FillEllipse(Brushes.Red, 160, 16, 80, 80);
                }
                picture.Save(Path.Combine(root, "both.jpg"), ImageFormat.Jpeg);
                picture.Save(png, ImageFormat.Png);
                using (var small = new Bitmap(picture, 128, 96))
                {
                    small.Save(half, ImageFormat.Jpeg);
                }
            }
            using (var scaner = new SimilarScaner())
            {
                // Sorting fixes the order of the three paths, and the empty list stands for no
                // exact-copy groups.
                scaner.Scan(ESScannerManager.SimilarPictures(Directory.GetFiles(root).OrderBy(f => f).ToList(), new List<List<string>>()));

                // Assert.Single fails if the scan forms more than one group of this kind; the
                // first element of each entry is a file path.
                Assert.Contains(half, Assert.Single(scaner.GetSimilarResult(SimilarScaner.Resized)).Select(p => p[0]));
                Assert.Contains(png, Assert.Single(scaner.GetSimilarResult(SimilarScaner.Formats)).Select(p => p[0]));
            }
        }
    }
}
