/*
 * Covers three library helpers. EnumValueListConverter turns a comma-separated string into a list
 * of enum values. EnumAttributeHelper reads the GenericAttribute on an enum member. ImageManager
 * reads an encoded image from a stream, applies operations and encodes the result. The image input
 * is built in memory with System.Drawing, and the shared source stream is rewound before every
 * read because the previous writer or reader moved its position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Ellemex.Library;
using Ellemex.Library.Helper;
using ImageProcessLib;
using Xunit;
using static Ellemex.Library.Storage.MusicPlaybackIndependencySetting;

namespace EllemexLibrary.Tests
{
    // The value converters are WPF types, which don't load under Mono; what runs here does not touch WPF.
    public class ConvertersAndImagesTests
    {
        [Fact]
        public void EnumValueListConverter_ReadsNamesInAnyCase_AndRejectsUnknownOnes()
        {
            var converter = new EnumValueListConverter<DayOfWeek>();
            Assert.True(converter.CanConvertFrom(typeof(string)));
            // Names match in any case, and the space after the comma is ignored; the list keeps
            // the order of the string.
            Assert.Equal(new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Friday }, converter.ConvertFrom("monday, Friday"));
            // One unknown name fails the whole string rather than being skipped.
            Assert.Throws<ArgumentException>(() => converter.ConvertFrom("Monday,Someday"));
        }

        [Fact]
        public void MusicRepeatModes_CarryThePlaylistRepeatModeNumbers()
        {
            GenericAttribute attribute;
            Assert.True(EnumAttributeHelper.TryGetAttribute(MusicPlaybackRepeatMode.All, out attribute));
            Assert.Equal(2, attribute.Value);
            Assert.True(EnumAttributeHelper.TryGetAttribute(MusicPlaybackRepeatMode.None, out attribute));
            Assert.Equal(0, attribute.Value);
            // An undefined value such as 7 gives false rather than an exception.
            Assert.False(EnumAttributeHelper.TryGetAttribute((MusicPlaybackRepeatMode)7, out attribute));
            // The type argument is written out because null gives no enum to infer it from; null
            // also gives false.
            Assert.False(EnumAttributeHelper.TryGetAttribute<GenericAttribute>(null, out attribute));
        }

        [Fact]
        public void ImageManager_ExportsTheResizedImage_AndWritesThumbnailsWithinTheSize()
        {
            var source = new MemoryStream();
            // A 400 by 200 source has a 2:1 aspect ratio, which both size checks below trace.
            using (var bitmap = new Bitmap(400, 200))
            {
                bitmap.Save(source, ImageFormat.Png);
            }
            // Save left the position at the end, so it is moved back before ImageManager reads.
            source.Seek(0, SeekOrigin.Begin);

            using (var manager = new ImageManager(source))
            {
                Assert.Equal(ImageProcess_ImageFormat.ImageProcess_ImageFormat_PNG, manager.OriginalFormat);
                // Passing true keeps the aspect ratio inside the 100 by 100 box: 400x200 scaled by
                // 100/400 = 0.25 gives 100x50.
                manager.Apply(new ResizeOperation(true, new System.Windows.Size(100, 100)));
                using (var exported = manager.Export(ImageProcess_ImageFormat.ImageProcess_ImageFormat_PNG))
                using (var result = new Bitmap(exported))
                {
                    Assert.Equal(100, result.Width);
                    Assert.Equal(50, result.Height);
                }
            }

            // The same source is read again, so it is still open after the first manager was
            // disposed.
            source.Seek(0, SeekOrigin.Begin);
            var thumbnail = new MemoryStream();
            using (var manager = new ImageManager(source))
            {
                // 80 bounds the longer side: 400x200 scaled by 80/400 = 0.2 gives 80x40, written
                // as JPEG even though the source is PNG.
                manager.CreateThumbnail(80, thumbnail);
            }
            thumbnail.Seek(0, SeekOrigin.Begin);
            using (var result = new Bitmap(thumbnail))
            {
                Assert.Equal(80, result.Width);
                Assert.Equal(40, result.Height);
                Assert.Equal(ImageFormat.Jpeg.Guid, result.RawFormat.Guid);
            }
        }
    }
}
