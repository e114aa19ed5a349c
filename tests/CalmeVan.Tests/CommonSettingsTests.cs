/*
 * Round-trip and fallback tests for CommonSettings.Save and Load, run against a temporary folder
 * swapped in through the static FolderPath.
 */
using System;
using System.IO;
using System.Windows;
using CalmeVan.Properties;
using Xunit;

namespace CalmeVan.Tests
{
    /// <summary>
    /// The window placement kept between runs.
    /// </summary>
    public class CommonSettingsTests : IDisposable
    {
        /// <summary>
        /// FolderPath is static, so the old value is kept here and put back in Dispose, leaving
        /// other code in the process unaffected.
        /// </summary>
        private readonly string savedFolder = CommonSettings.FolderPath;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "calmevan-settings-" + Guid.NewGuid().ToString("N"));

        public CommonSettingsTests()
        {
            CommonSettings.FolderPath = folder;
        }

        public void Dispose()
        {
            CommonSettings.FolderPath = savedFolder;
            // The folder exists only if a test created it, so it is checked before deletion.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void SavedPlacementIsReadBackOnTheNextRun()
        {
            new CommonSettings { StarupRect = new Rect(10, 20, 1280, 800), ShowMode = 2 }.Save();

            var loaded = CommonSettings.Load();

            Assert.Equal(new Rect(10, 20, 1280, 800), loaded.StarupRect);
            Assert.Equal(2, loaded.ShowMode);
        }

        [Fact]
        public void MissingOrDamagedFileGivesTheDefaults()
        {
            Assert.True(CommonSettings.Load().StarupRect.IsEmpty);

            Directory.CreateDirectory(folder);
            // Truncated XML under the expected file name makes Load return defaults: an empty
            // rectangle and ShowMode 0.
            File.WriteAllText(Path.Combine(folder, "CommonSettings.xml"), "<CommonSettings><ShowMode>");
            var loaded = CommonSettings.Load();
            Assert.True(loaded.StarupRect.IsEmpty);
            Assert.Equal(0, loaded.ShowMode);
        }
    }
}
