/*
 * Checks that two SharedIndexedFolderSettings instances over one file see each other's changes.
 * One instance writes, and the other calls Retrieve and must then match the writer's data and
 * version. Each test gets its own temp folder, which is deleted on Dispose.
 */
using System;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmContracts;
using Xunit;

namespace Ellemex.Framework.SmmBasics.Tests
{
    public class SharedIndexedFolderSettingsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sharedsettings-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // An IOException during cleanup is ignored, so a locked or missing folder cannot fail
            // the test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void AChangeOfOneProgram_IsRetrievedByAnother_WithAHigherVersion()
        {
            string file = Path.Combine(folder, "SharedIndexedFolderSettings.txt");
            using (var writer = new SharedIndexedFolderSettings(file))
            using (var reader = new SharedIndexedFolderSettings(file))
            {
                Assert.Equal(reader.FreshDataVersion, reader.DataVersion);

                writer.AddFolders(new[] { new MediaObjectId(3, string.Empty), new MediaObjectId(5, string.Empty) });
                writer.RemoveFolder(new MediaObjectId(3, string.Empty));
                writer.IncludeWindowsLibrary = true;
                // Folder 3 was added and then removed, so after Retrieve only folder 5 remains.
                reader.Retrieve();

                Assert.Equal(new IMediaObjectId[] { new MediaObjectId(5, string.Empty) }, reader.FolderIds.ToArray());
                Assert.True(reader.IncludeWindowsLibrary);
                Assert.Equal(writer.DataVersion, reader.DataVersion);
                // The version has moved away from the fresh value, which tells readers the data
                // changed.
                Assert.NotEqual(reader.FreshDataVersion, reader.DataVersion);
            }
        }
    }
}
