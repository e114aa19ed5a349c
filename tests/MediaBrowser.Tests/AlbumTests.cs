/*
 * Checks how the browser's album helpers map and follow library data: smart album kinds are
 * translated both ways between the library's and the browser's enums, the rated smart album view
 * models are found by their export attribute, the LaterThan converter compares release dates, and
 * a wrapped collection mirrors every change to its source list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using MiniHub.ViewModels;
using Xunit;

namespace MediaBrowser.Tests
{
    public class AlbumTests
    {
        [Fact]
        public void SmartAlbumKindsMapBetweenLibraryAndBrowser()
        {
            Assert.Equal(MiniHubSmartAlbumType.RecentlyAdded, MiniHubSmartAlbum.GetMiniHubSmartAlbumType(SmartAlbumType.RecentlyAdded));
            // BookMark and Child both map to Normal, so the mapping is not one-to-one, and the
            // reverse call below returns BookMark for Normal.
            Assert.Equal(MiniHubSmartAlbumType.Normal, MiniHubSmartAlbum.GetMiniHubSmartAlbumType(SmartAlbumType.BookMark));
            Assert.Equal(MiniHubSmartAlbumType.Normal, MiniHubSmartAlbum.GetMiniHubSmartAlbumType(SmartAlbumType.Child));
            Assert.Equal(MiniHubSmartAlbumType.None, MiniHubSmartAlbum.GetMiniHubSmartAlbumType(SmartAlbumType.Rating5));

            Assert.Equal(SmartAlbumType.BookMark, MiniHubSmartAlbum.GetSmartAlbumType(MiniHubSmartAlbumType.Normal));
            Assert.Equal(SmartAlbumType.RecentlyModified, MiniHubSmartAlbum.GetSmartAlbumType(MiniHubSmartAlbumType.RecentlyModified));
            // RecentlyPlayed has no library kind, so the reverse mapping yields the enum's default
            // value.
            Assert.Equal(default(SmartAlbumType), MiniHubSmartAlbum.GetSmartAlbumType(MiniHubSmartAlbumType.RecentlyPlayed));
        }

        [Fact]
        public void RatedSmartAlbumViewModelsAreExportedUnderTheirOwnKind()
        {
            Assert.Equal(new object[] { "MainViewMode.PhotoRatedSmartAlbum" }, ExportedViewModes(typeof(PhotoRatedSmartAlbumViewModel)));
            Assert.Equal(new object[] { "MainViewMode.VideoRatedSmartAlbum" }, ExportedViewModes(typeof(VideoRatedSmartAlbumViewModel)));
        }

        private static object[] ExportedViewModes(Type viewModel)
        {
            // Only the attribute data is read, matched by type name, so no attribute object is
            // built; the first constructor argument is the view mode key.
            return viewModel.GetCustomAttributesData()
                .Where(attribute => attribute.AttributeType.Name == "ExportViewModelAttribute")
                .Select(attribute => attribute.ConstructorArguments[0].Value)
                .ToArray();
        }

        [Fact]
        public void ReleasedLaterThanComparesTheStoredDates()
        {
            var laterThan = new LaterThan();

            Assert.Equal(true, laterThan.Invoke(new object[] { "2021-05-01", "2021-01-31" }));
            Assert.Equal(false, laterThan.Invoke(new object[] { "2020-05-01", "2021-01-31" }));
            // A missing or unparsable date gives false rather than an exception.
            Assert.Equal(false, laterThan.Invoke(new object[] { null, "2021-01-31" }));
            Assert.Equal(false, laterThan.Invoke(new object[] { "no date", "2021-01-31" }));
        }

        [Fact]
        public void ExternalPlaylistEntriesFollowThePlaylists()
        {
            var playlists = new ObservableCollection<string> { "A", "C" };
            var entries = new ObservableWrappedCollection<string, string>(playlists, name => "entry " + name);

            // Trace: A,C becomes A,B,C, then B,C,A after the move, then B,A after the removal,
            // then D,A after the replacement, so the wrapper must apply each kind of change at its
            // index.
            playlists.Insert(1, "B");
            playlists.Move(0, 2);
            playlists.Remove("C");
            playlists[0] = "D";

            Assert.Equal(new[] { "entry D", "entry A" }, entries);

            // Clearing the source empties the wrapper as well.
            playlists.Clear();
            Assert.Empty(entries);
        }
    }
}
