/*
 * Tests ImageScanner.GetAllImages on a small temporary tree. It checks which files are reported
 * through the callback, how the left counter limits a trial scan, and how the callback's return
 * value stops the scan.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace BraveRex.Tests
{
    /// <summary>Scanning folders for photos (ImageScanner.GetAllImages).</summary>
    public class ScanTests
    {
        private static string Tree()
        {
            string root = TestJpeg.NewFolder();
            TestJpeg.Write(root, "a.jpg");
            File.WriteAllText(Path.Combine(root, "notes.txt"), "x");
            string sub = Path.Combine(root, "sub");
            Directory.CreateDirectory(sub);
            TestJpeg.Write(sub, "b.JPEG");
            // c.png holds only three bytes, so finding it shows that files are picked by
            // extension. Finding b.JPEG shows the match ignores case, and the absence of notes.txt
            // shows other extensions are skipped.
            File.WriteAllBytes(Path.Combine(sub, "c.png"), new byte[] { 1, 2, 3 });
            return root;
        }

        [Fact]
        public void FindsSupportedImagesInSubfolders()
        {
            string root = Tree();
            var found = new List<string>();
            int left = 0;
            Assert.True(ImageScanner.Instance.GetAllImages(f => { found.Add(Path.GetFileName(f)); return false; }, root, false, false, ref left));
            // The list is sorted because the order in which files are reported is not asserted.
            found.Sort();
            Assert.Equal(new[] { "a.jpg", "b.JPEG", "c.png" }, found.ToArray());
        }

        [Fact]
        public void TrialStopsAtTheLeftNumberAndCallbackCanStop()
        {
            string root = Tree();
            var found = new List<string>();
            int left = 2;
            // With the fourth argument true, each reported file counts left down. Starting from 2,
            // the scan reports two of the three files and stops at 0.
            ImageScanner.Instance.GetAllImages(f => { found.Add(f); return false; }, root, false, true, ref left);
            Assert.Equal(2, found.Count);
            Assert.Equal(0, left);

            int calls = 0;
            left = 0;
            // Returning true from the first callback ends the scan at once, and GetAllImages then
            // returns false.
            Assert.False(ImageScanner.Instance.GetAllImages(f => ++calls == 1, root, false, false, ref left));
            Assert.Equal(1, calls);
        }
    }
}
