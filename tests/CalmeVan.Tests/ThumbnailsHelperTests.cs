using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace CalmeVan.Tests
{
    /// <summary>
    /// CalmeVan's thumbnails at a fixed height, from a photo that a camera held upright tagged with
    /// its turn (orientation 6: stored landscape, shown portrait).
    /// </summary>
    public class ThumbnailsHelperTests
    {
        [Fact]
        public void ExifThumbnailOfAnUprightShotHasTheFixedHeight()
        {
            var helper = new ThumbnailsHelper(300, 20);

            var thumbnail = helper.GetExifThumbnail(UprightShot(80, 40));

            using (var result = Image.FromStream(new MemoryStream(thumbnail)))
            {
                Assert.Equal(new Size(10, 20), result.Size);
            }
        }

        /// <summary>
        /// A grey TIFF of width x height pixels whose orientation tag is 6 (Mono's decoder reads
        /// the tags of a TIFF from a stream, though not the EXIF block of a JPEG).
        /// </summary>
        private static byte[] UprightShot(int width, int height)
        {
            var tiff = new MemoryStream();
            var writer = new BinaryWriter(tiff);
            writer.Write(new byte[] { (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0 });
            ushort count = 10;
            writer.Write(count);
            Tag(writer, 256, 3, (uint)width);
            Tag(writer, 257, 3, (uint)height);
            Tag(writer, 258, 3, 8);
            Tag(writer, 259, 3, 1);
            Tag(writer, 262, 3, 1);
            Tag(writer, 273, 4, (uint)(8 + 2 + count * 12 + 4));
            Tag(writer, 274, 3, 6);
            Tag(writer, 277, 3, 1);
            Tag(writer, 278, 3, (uint)height);
            Tag(writer, 279, 4, (uint)(width * height));
            writer.Write(0u);
            writer.Write(new byte[width * height]);
            writer.Flush();
            return tiff.ToArray();
        }

        private static void Tag(BinaryWriter writer, ushort tag, ushort type, uint value)
        {
            writer.Write(tag);
            writer.Write(type);
            writer.Write(1u);
            if (type == 3)
            {
                writer.Write((ushort)value);
                writer.Write((ushort)0);
            }
            else
            {
                writer.Write(value);
            }
        }
    }
}
