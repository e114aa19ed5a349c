using System.IO;
using System.Linq;
using AITagMetadata;
using Xunit;

namespace BraveRex.Tests
{
    /// <summary>
    /// Saving tags into photos: the keywords that TagsView and MainWindow write through the adapter
    /// are what TagFile reads back from the file.
    /// </summary>
    public class SaveTagsTests
    {
        [Fact]
        public void SavedKeywordsAreReadBackByTagFile()
        {
            string path = TestJpeg.Write(TestJpeg.NewFolder(), "photo.jpg");
            var file = new TagFile(path);
            Assert.False(file.AnyMetadataTags);

            var adapter = new JpegMetadataAdapter(path);
            adapter.Metadata.Keywords.Add("beach");
            adapter.Metadata.Keywords.Add("dog");
            Assert.True(adapter.Save());

            Assert.True(file.AnyMetadataTags);
            Assert.Equal(new[] { "beach", "dog" }, file.MetadataTags.ToArray());

            // Removing one keyword and saving again keeps the other and the image data.
            var again = new JpegMetadataAdapter(path);
            again.Metadata.Keywords.Remove("beach");
            Assert.True(again.Save());
            Assert.Equal(new[] { "dog" }, file.MetadataTags.ToArray());
            byte[] bytes = File.ReadAllBytes(path);
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0xFF, 0xD9 }, bytes.Skip(bytes.Length - 5).ToArray());
        }

        [Fact]
        public void FilesThatAreNotJpegHaveNoMetadataTags()
        {
            string folder = TestJpeg.NewFolder();
            string png = Path.Combine(folder, "a.png");
            File.WriteAllBytes(png, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            string broken = Path.Combine(folder, "b.jpg");
            File.WriteAllText(broken, "not a jpeg");

            Assert.Empty(new TagFile(png).MetadataTags);
            Assert.False(new TagFile(broken).AnyMetadataTags);
            Assert.Throws<InvalidDataException>(() => new JpegMetadataAdapter(broken));
        }
    }
}
