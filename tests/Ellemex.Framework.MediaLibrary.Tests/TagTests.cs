/*
 * Checks UpdateOneFileTag. Setting a file's tag names creates the tags, links them in both
 * directions, broadcasts OnLibraryTagChanged and returns true. Dropping a name unlinks it, and
 * repeating the same names returns false because nothing changed.
 */
using System.Linq;
using Ellemex.Framework.SmmContracts;
using Xunit;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    public class TagTests
    {
        [Fact]
        public void TagsReadFromAPhoto_KeepTheFileTagListInStepWithTheNames()
        {
            using (var temp = new TestLibrary())
            using (var library = temp.Open())
            {
                var file = TestLibrary.AddPhoto(library, "a");

                Assert.True(TestLibrary.Broadcasts(SimpleIpcMessage.OnLibraryTagChanged,
                    () => Assert.True(Tag.UpdateOneFileTag(library, file, new[] { "beach", "sun" }, TagTypeValue.ImageTagPatt, StartWriteBack.Indirect))));
                // The names are sorted before comparing, since the order the tags come back in is
                // not asserted.
                Assert.Equal(new[] { "beach", "sun" }, Tag.GetTagsOfFile(library, file.PKFile).Select(tag => tag.TagName).OrderBy(name => name));
                var beach = Tag.GetTagsOfFile(library, file.PKFile).Single(tag => tag.TagName == "beach");
                // The link also holds from the tag's side, where beach lists exactly this file.
                Assert.Equal(new[] { file.PKFile }, Tag.GetFilesWithTag(library, beach.PKTag).Select(f => f.PKFile));

                // A name left out is taken off the file, and its tag no longer lists the file.
                Assert.True(Tag.UpdateOneFileTag(library, file, new[] { "sun" }, TagTypeValue.ImageTagPatt, StartWriteBack.Indirect));
                Assert.Equal(new[] { "sun" }, Tag.GetTagsOfFile(library, file.PKFile).Select(tag => tag.TagName));
                // Queried by the key kept from before, beach now lists no files.
                Assert.Empty(Tag.GetFilesWithTag(library, beach.PKTag));

                // The same names again change nothing.
                Assert.False(Tag.UpdateOneFileTag(library, file, new[] { "sun" }, TagTypeValue.ImageTagPatt, StartWriteBack.Indirect));
            }
        }
    }
}
