/*
 * Checks CountPlaylistItem on marked lists, which are playlists of a marked-list type for each
 * media kind. It also checks that AddFiles on a new album saves the album and keeps the given
 * order. The special MarkedPlaylistId counts the marked list that matches the kinds asked for. A
 * real playlist key counts only that playlist's entries of those kinds, optionally narrowed by a
 * filter expression.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Ellemex.Framework.LibracousticsContracts;
using Xunit;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    public class PlaylistCountTests
    {
        [Fact]
        public void MarkedCount_CountsTheMarkedListOfTheAskedKind_AndTheIncludeOptionFilters()
        {
            using (var temp = new TestLibrary())
            using (var library = temp.Open())
            {
                var photo = TestLibrary.AddPhoto(library, "a");
                var hiddenPhoto = TestLibrary.AddPhoto(library, "b");
                hiddenPhoto.IsHidden = true;
                // Added through AddPhoto, then turned into an audio file by its kind string, so it
                // counts under "Audio" only.
                var song = TestLibrary.AddPhoto(library, "c");
                song.MediaKindString = "Audio";
                var photoMarks = Playlist.CreateNewPlaylist(library.Entities, "marked", PlaylistType.PhotoMarkedList, AlbumSortingMode.Manually);
                var musicMarks = Playlist.CreateNewPlaylist(library.Entities, "marked", PlaylistType.MusicMarkedList, AlbumSortingMode.Manually);
                // The playlists are saved first so they have keys before the PlaylistFile rows
                // refer to them.
                library.Save(false);
                library.Entities.AddToPlaylistFile(PlaylistFile.CreatePlaylistFile(0, photoMarks.PKPlaylist, photo.PKFile, 0));
                library.Entities.AddToPlaylistFile(PlaylistFile.CreatePlaylistFile(0, photoMarks.PKPlaylist, hiddenPhoto.PKFile, 1));
                library.Entities.AddToPlaylistFile(PlaylistFile.CreatePlaylistFile(0, musicMarks.PKPlaylist, song.PKFile, 0));
                library.Save(false);

                var flags = MediaQueryFlags.AddLookupFetch | MediaQueryFlags.NoInitialTransaction | MediaQueryFlags.UseFilterQuery;
                // IsHidden is nullable, and null counts as shown, so only the photo set to hidden
                // is excluded.
                Expression<Func<File, bool>> shown = file => file.IsHidden == null || file.IsHidden == false;

                // With no filter the hidden photo still counts, giving both Image entries of the
                // photo marked list.
                Assert.Equal(2, library.Tracks.CountPlaylistItem(Playlist.MarkedPlaylistId, new[] { "Image" }, null, flags));
                Assert.Equal(1, library.Tracks.CountPlaylistItem(Playlist.MarkedPlaylistId, new[] { "Audio" }, null, flags));
                Assert.Equal(0, library.Tracks.CountPlaylistItem(Playlist.MarkedPlaylistId, new[] { "Video" }, null, flags));
                // The filter drops hiddenPhoto and leaves 1 of the 2 Image entries; adding Video
                // matches nothing more.
                Assert.Equal(1, library.Tracks.CountPlaylistItem(photoMarks.PKPlaylist, new[] { "Image", "Video" }, shown, flags));
                // The photo list has no Audio entries even though the music list has one, so only
                // this playlist's own entries are counted.
                Assert.Equal(0, library.Tracks.CountPlaylistItem(photoMarks.PKPlaylist, new[] { "Audio" }, null, flags));
            }
        }

        [Fact]
        public void AddFile_ToANewAlbum_SavesTheAlbumAndAppendsInOrder()
        {
            using (var temp = new TestLibrary())
            using (var library = temp.Open())
            {
                var first = TestLibrary.AddPhoto(library, "a");
                var second = TestLibrary.AddPhoto(library, "b");
                library.Save(false);
                var album = Playlist.CreateNewPlaylist(library.Entities, "album", PlaylistType.Album, AlbumSortingMode.Manual);
                album.AddFiles(new[] { second.PKFile, first.PKFile });
                library.Save(false);

                Assert.NotEqual(0, album.PKPlaylist);
                // Entries are ordered by Position, so they must follow the order passed to
                // AddFiles, not the order the files were created in.
                var entries = library.Entities.PlaylistFile.Where(item => item.FKPlaylist == album.PKPlaylist).OrderBy(item => item.Position).Select(item => item.FKFile).ToList();
                Assert.Equal(new[] { second.PKFile, first.PKFile }, entries);
            }
        }
    }
}
