/*
 * Checks that FileOperations.Copy, given a source file that does not exist, throws an IOException
 * and leaves no target file behind.
 */
using System;
using System.IO;
using CalroRix;
using Xunit;

namespace CalmeVan.Tests
{
    /// <summary>
    /// The photo editor's file copy with its three attempts.
    /// </summary>
    public class FileCopyTests
    {
        [Fact]
        public void CopyOfAMissingFileThrows()
        {
            // A unique temporary folder per run, deleted in the finally block even when an
            // assertion fails.
            string folder = Path.Combine(Path.GetTempPath(), "CalmeVanCopy_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.ThrowsAny<IOException>(() => FileOperations.Copy(Path.Combine(folder, "photo.jpg"), Path.Combine(folder, "copy.jpg")));
                Assert.False(File.Exists(Path.Combine(folder, "copy.jpg")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
