/*
 * Checks two members of the shared Settings.Default. The first is the album filter mode kept per
 * screen key and album id. The second is the import folder, which always ends in a directory
 * separator. Both tests restore the values they change.
 */
using System.IO;
using System.Linq;
using Elnolin.Properties;
using Elnolin.ViewModels;
using Xunit;

namespace MediaHub.Core.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void AlbumFilterModeIsKeptPerScreenAndAlbum()
        {
            var settings = Settings.Default;
            var saved = settings.AlbumFilterModes;
            // Clearing the list first makes the test start with no stored modes.
            settings.AlbumFilterModes = null;
            try
            {
                Assert.True(settings.SetAlbumFilterMode("MovieAlbumFilterMode", "1", MovieAndTVShowFilterModes.WithOnline));
                // Setting returns true only when the stored mode changes, so repeating the same
                // mode returns false.
                Assert.False(settings.SetAlbumFilterMode("MovieAlbumFilterMode", "1", MovieAndTVShowFilterModes.WithOnline));

                Assert.Equal(MovieAndTVShowFilterModes.WithOnline, settings.GetAlbumFilterMode("MovieAlbumFilterMode", "1"));
                // Album 10 shares a prefix with album 1 but is a separate entry. An unknown album,
                // or another screen key, gives All.
                Assert.Equal(MovieAndTVShowFilterModes.All, settings.GetAlbumFilterMode("MovieAlbumFilterMode", "10"));
                Assert.Equal(MovieAndTVShowFilterModes.All, settings.GetAlbumFilterMode("TVShowAlbumFilterMode", "1"));

                Assert.True(settings.SetAlbumFilterMode("MovieAlbumFilterMode", "1", MovieAndTVShowFilterModes.WithoutOnline));
                Assert.Equal(MovieAndTVShowFilterModes.WithoutOnline, settings.GetAlbumFilterMode("MovieAlbumFilterMode", "1"));
                // A later set replaces the line for that screen and album rather than adding a
                // second one.
                Assert.Single(settings.AlbumFilterModes.Cast<string>(), line => line.StartsWith("MovieAlbumFilterMode|1="));
            }
            finally
            {
                settings.AlbumFilterModes = saved;
            }
        }

        [Fact]
        public void ImportFolderEndsInASeparatorAndDefaultsToTheTemporaryFolder()
        {
            var settings = Settings.Default;
            var separator = Path.DirectorySeparatorChar.ToString();
            // The raw stored value is read through the indexer, so the restore does not pick up a
            // separator added by the getter.
            var saved = (string)settings["ImportTemporaryFolder"];
            try
            {
                settings.ImportTemporaryFolder = string.Empty;
                // An empty folder reads back as the temporary path with exactly one trailing
                // separator.
                Assert.Equal(Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar) + separator, settings.ImportTemporaryFolder);

                var folder = Path.Combine(Path.GetTempPath(), "Imports");
                settings.ImportTemporaryFolder = folder;
                // A separator is added when missing, and it is not doubled when the value already
                // ends in one.
                Assert.Equal(folder + separator, settings.ImportTemporaryFolder);

                settings.ImportTemporaryFolder = folder + separator;
                Assert.Equal(folder + separator, settings.ImportTemporaryFolder);
            }
            finally
            {
                settings.ImportTemporaryFolder = saved;
            }
        }
    }
}
