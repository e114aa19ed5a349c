using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CalroRix;
using Xunit;

namespace CalmeVan.Tests
{
    /// <summary>
    /// A rotate edit as CalmeVan's rotate command writes it (MainWindow.RotateImagePTT): the photo
    /// opened in an ImageManager, the edit applied, the result exported in the photo's format.
    /// </summary>
    public class ImageEditTests
    {
        [Fact]
        public void RotateRightWritesThePhotoTurnedAQuarter()
        {
            string photo = Path.Combine(Path.GetTempPath(), "calmevan-edit-" + Guid.NewGuid().ToString("N") + ".jpg");
            using (var bitmap = new Bitmap(40, 20))
            {
                bitmap.Save(photo, ImageFormat.Jpeg);
            }

            var rotated = new MemoryStream();
            using (var im = new ImageManager(photo))
            {
                im.Apply(new RotateRightOperation());
                im.ExportTo(rotated, "CalmeVan");
            }
            File.Delete(photo);

            rotated.Position = 0;
            using (var result = Image.FromStream(rotated))
            {
                Assert.Equal(ImageFormat.Jpeg, result.RawFormat);
                Assert.Equal(new Size(20, 40), result.Size);
            }
        }
    }
}
