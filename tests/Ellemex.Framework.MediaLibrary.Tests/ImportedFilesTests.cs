/*
 * Checks AddFilesWithTags with mocked media items and a comma-separated list of kinds. A file is
 * entered only when it exists on disk and its kind is listed. The result has one slot per item in
 * item order, with null for items not entered, and adding a file again reuses its record.
 */
using System;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Moq;
using Xunit;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    public class ImportedFilesTests
    {
        /// <summary>
        /// Builds a Moq stub that answers only Uri, MediaKind and FileSize, with the size
        /// defaulting to 10.
        /// </summary>
        private static IMediaItem Item(string path, MediaKind kind, long size = 10)
        {
            var item = new Mock<IMediaItem>();
            item.SetupGet(x => x.Uri).Returns(new Uri(path));
            item.SetupGet(x => x.MediaKind).Returns(kind);
            item.SetupGet(x => x.FileSize).Returns(size);
            return item.Object;
        }

        [Fact]
        public void AddFilesWithTags_EntersExistingFilesOfTheListedKinds_OncePerFile_InItemOrder()
        {
            using (var temp = new TestLibrary())
            using (var library = temp.Open())
            {
                var folder = Path.Combine(temp.LibraryFolder, "Playlist");
                Directory.CreateDirectory(folder);
                var song = Path.Combine(folder, "song.mp3");
                var photo = Path.Combine(folder, "photo.jpg");
                System.IO.File.WriteAllText(song, "x");
                System.IO.File.WriteAllText(photo, "x");
                var items = new[]
                {
                    Item(song, MediaKind.Audio),
                    Item(photo, MediaKind.Image),
                    Item(Path.Combine(folder, "gone.mp3"), MediaKind.Audio),
                };

                // "music" admits the Audio song but not the Image photo, and gone.mp3 is Audio but
                // missing on disk, so only the first slot gets a record.
                var added = library.AddFilesWithTags(items, "music");

                Assert.Equal(3, added.Count);
                Assert.NotNull(added[0]);
                Assert.True(added[0].PKFile > 0);
                Assert.Equal(MediaKind.Audio, added[0].MediaKind);
                Assert.Null(added[1]);
                Assert.Null(added[2]);
                // Adding the song again under a wider list of kinds returns the same PKFile, and
                // the File table still holds a single row.
                Assert.Equal(added[0].PKFile, library.AddFilesWithTags(items.Take(1), "picture,music,video")[0].PKFile);
                Assert.Equal(1, library.Entities.File.Count());
            }
        }
    }
}
