using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.Duplicate.Helper;
using Xunit;

namespace Duplicate.Tests
{
    /// <summary>
    /// The exact scan as the home view's Start runs it (ESScannerManager.ScanExact over the scan
    /// engine), on a temporary folder tree.
    /// </summary>
    public class ExactScanTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "DupScan-" + Guid.NewGuid().ToString("N"));

        public ExactScanTests()
        {
            Directory.CreateDirectory(root);
            Ellemex.Duplicate.Properties.Settings.Default.IsIgnoreImages = false;
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string Write(string relative, string content)
        {
            string path = Path.Combine(root, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        private ExactScanResult Scan(bool image = true, bool audio = false)
        {
            return ESScannerManager.Instance.ScanExact(new List<string> { root }, false, false, image, audio, false, null);
        }

        [Fact]
        public void Identical_files_are_grouped_by_size_then_content()
        {
            string a = Write("one/a.jpg", "same picture bytes");
            string b = Write("two/b.jpg", "same picture bytes");
            Write("two/c.jpg", "sane picture bytes");   // same size, other content
            Write("three/d.jpg", "another picture");     // other size

            var result = Scan();

            var group = Assert.Single(result.Files);
            Assert.Equal(new[] { a, b }.OrderBy(p => p), group.OrderBy(p => p));
            Assert.All(Assert.Single(result.Flags), flag => Assert.Equal(string.Empty, flag));
        }

        [Fact]
        public void Folders_with_the_same_files_are_duplicate_folders_and_flag_their_files()
        {
            string x1 = Write("x/p1.jpg", "first");
            Write("x/p2.jpg", "second one");
            string y1 = Write("y/p1.jpg", "first");
            Write("y/p2.jpg", "second one");

            var result = Scan();

            var folders = Assert.Single(result.Folders[(int)Ellemex.Duplicate.FileType.Image]);
            Assert.Equal(new[] { Path.Combine(root, "x"), Path.Combine(root, "y") }, folders.OrderBy(f => f));
            int index = result.Files.FindIndex(g => g.Contains(x1));
            Assert.Contains(y1, result.Files[index]);
            Assert.All(result.Flags[index], flag => Assert.NotEqual(string.Empty, flag));
        }

        [Fact]
        public void Only_the_chosen_kinds_small_files_and_black_listed_folders_are_left_out()
        {
            Write("m/a.mp3", "same tune");
            Write("m/b.mp3", "same tune");
            Write("Temp/a.jpg", "same picture");
            Write("k/a.jpg", "same picture");
            Write("k/tiny1.jpg", "t");
            Write("k/tiny2.jpg", "t");

            Assert.Empty(Scan(image: false, audio: false).Files);
            Assert.Single(Scan(image: false, audio: true).Files);

            // Temp is on the black list, so the copy in it is not seen; only the folder's own name
            // counts, so the scan root may itself lie under a temp folder named Temp (as on Windows).
            string blackListed = Path.Combine(root, "Temp") + Path.DirectorySeparatorChar;
            var images = Scan();
            Assert.DoesNotContain(images.Files, g => g.Any(p => p.StartsWith(blackListed, StringComparison.OrdinalIgnoreCase)));
            Assert.Single(images.Files);

            // The setting is in KB: 1 leaves out files under 1024 bytes.
            Ellemex.Duplicate.Properties.Settings.Default.IsIgnoreImages = true;
            Ellemex.Duplicate.Properties.Settings.Default.IgnoreMinImageSize = 1;
            Assert.Empty(Scan().Files);
        }
    }
}
