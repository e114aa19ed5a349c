/*
 * Covers how the library treats scanned files. AddFolderTagToFiles gives a file a photo-folder
 * tag, and DeleteFilesFolderTag takes it off by folder name. FilesChanged reports the changed
 * columns of a modified file and whether its removed mark changed. RecordAddedTime is found to lie
 * within a minute of the file's import time.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    public class ScannedFileTests
    {
        [Fact]
        public void ScannedFile_IsTaggedWithItsFolder_AndLosesTheTagWhenTheFolderGoes()
        {
            using (var temp = new TestLibrary())
            using (var library = temp.Open())
            {
                var file = TestLibrary.AddPhoto(library, "a");

                library.AddFolderTagToFiles(new[] { file });
                var tag = Tag.GetTagsOfFile(library, file.PKFile).Single();
                Assert.Equal("Photos", tag.TagName);
                Assert.Equal((long)TagTypeValue.PhotoFolderTag, tag.TagType);

                // Removing by the listed folder name takes off the file's only tag.
                library.DeleteFilesFolderTag(new[] { file }, new List<string> { "Photos" });
                Assert.Empty(Tag.GetTagsOfFile(library, file.PKFile));
            }
        }

        [Fact]
        public void ChangedFile_ReportsWhichColumnsChanged_AndAChangeOfItsRemovedMark()
        {
            using (var temp = new TestLibrary())
            using (var library = temp.Open())
            {
                var file = TestLibrary.AddPhoto(library, "a");
                var modified = new List<File>();
                library.FilesChanged += (s, e) => modified.AddRange(e.Modified);

                // Setting IsRemoved shows up as a change of StateInternal, the column that holds
                // the removed mark.
                file.IsRemoved = true;
                library.Save(true);
                Assert.Contains("StateInternal", modified.Single().ChangedProperties);
                Assert.True(modified.Single().IsRemovedChanged);

                modified.Clear();
                file.Title = "new title";
                library.Save(true);
                // A change of the title alone reports neither StateInternal nor a change of the
                // removed mark.
                Assert.DoesNotContain("StateInternal", modified.Single().ChangedProperties);
                Assert.False(modified.Single().IsRemovedChanged);
            }
        }

        [Fact]
        public void RecentlyAddedQuery_FindsFilesImportedSinceTheCutoff_AndNoOlderOnes()
        {
            using (var temp = new TestLibrary())
            using (var library = temp.Open())
            {
                var file = TestLibrary.AddPhoto(library, "a");
                // A margin of one minute on each side of ItemImportTime. The first count finds the
                // file, the second finds nothing, so RecordAddedTime lies within that window.
                var before = file.ItemImportTime.AddMinutes(-1);
                var after = file.ItemImportTime.AddMinutes(1);

                Assert.Equal(1, library.Entities.File.Count(f => f.RecordAddedTime >= before));
                Assert.Equal(0, library.Entities.File.Count(f => f.RecordAddedTime >= after));
            }
        }
    }
}
