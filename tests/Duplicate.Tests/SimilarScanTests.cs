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
    /// The similar scan as the home view runs it after the exact scan (ESScannerManager.SimilarPictures into the
    /// scan engine), on pictures the test draws.
    /// </summary>
    public class SimilarScanTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "DupSimilar-" + Guid.NewGuid().ToString("N"));

        public SimilarScanTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void A_copy_at_half_the_size_is_in_the_resized_group()
        {
            string picture = Path.Combine(root, "picture.jpg");
            string half = Path.Combine(root, "half.jpg");
            using (var bitmap = new Bitmap(400, 300))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                using (var sky = new LinearGradientBrush(new Rectangle(0, 0, 400, 300), Color.SkyBlue, Color.DarkGreen, 90f))
                {
                    graphics.FillRectangle(sky, 0, 0, 400, 300);
                    graphics.FillEllipse(Brushes.Yellow, 40, 30, 90, 90);
                    graphics.FillRectangle(Brushes.SaddleBrown, 220, 140, 120, 130);
                }
                bitmap.Save(picture, ImageFormat.Jpeg);
                using (var small = new Bitmap(bitmap, 200, 150))
                {
                    small.Save(half, ImageFormat.Jpeg);
                }
            }

            var scaner = new SimilarScaner();
            scaner.Scan(ESScannerManager.SimilarPictures(new List<string> { picture, half }, new List<List<string>>()));

            var group = Assert.Single(scaner.GetSimilarResult(SimilarScaner.Resized));
            Assert.Equal(new[] { picture, half }, group.Select(paths => paths.Single()));
            Assert.Empty(scaner.GetSimilarResult(SimilarScaner.Motive));
        }
    }
}
