/*
 * Builds a movie album by hand, creating the drive, folders and files directly in the entities. It
 * then checks which album entries count as the album's movies. Only Movie-kind files under the
 * folder indexed as "video/movie" count, listed in album order. Offline files are left out of the
 * listing when asked but still counted otherwise.
 */
using System;
using System.IO;
using System.Linq;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Xunit;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    public class MovieAlbumTests
    {
        [Fact]
        public void AlbumMovies_AreTheMoviesOfTheMovieFolders_InAlbumOrder_OfflineOnesLeftOutWhenHidden()
        {
            using (var temp = new TestLibrary())
            using (var library = temp.Open())
            {
                var root = Path.GetPathRoot(temp.LibraryFolder);
                var movies = Path.Combine(temp.LibraryFolder, "Movies");
                library.IndexedFolders.Add(new IndexedFolder(movies, "video/movie"));
                // The drive name is the path root without its trailing separator, so "C:\" becomes
                // "C:".
                var drive = Drive.CreateDrive(0, root.TrimEnd(Path.DirectorySeparatorChar), true, false);
                library.Entities.AddToDrive(drive);
                library.Save(false);
                // Folder paths are stored relative to the drive. Substring(root.Length - 1) keeps
                // the separator after the drive, and a trailing separator is added. For example,
                // root "C:\" and "C:\T\x\Movies" give "\T\x\Movies\".
                var movieFolder = Folder.CreateFolder(0, drive.PKDrive, movies.Substring(root.Length - 1) + Path.DirectorySeparatorChar, 0);
                var otherFolder = Folder.CreateFolder(0, drive.PKDrive, Path.Combine(temp.LibraryFolder, "Other").Substring(root.Length - 1) + Path.DirectorySeparatorChar, 0);
                library.Entities.AddToFolder(movieFolder);
                library.Entities.AddToFolder(otherFolder);
                library.Save(false);

                var now = DateTime.UtcNow;
                var movie = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Movie.ToString();
                Func<Folder, string, string, File> add = (folder, name, kind) =>
                {
                    var file = File.CreateFile(0, folder.PKFolder, name, ".mkv", 10, now, now, kind, null, null, now);
                    library.Entities.AddToFile(file);
                    return file;
                };
                var first = add(movieFolder, "first", movie);
                var second = add(movieFolder, "second", movie);
                var offline = add(movieFolder, "offline", movie);
                // The offline flag is stored as the int value of FileAttributes.Offline.
                offline.FileAttributes = (int)FileAttributes.Offline;
                var elsewhere = add(otherFolder, "elsewhere", movie);
                var clip = add(movieFolder, "clip", "Video");
                library.Save(true);

                var album = Playlist.CreateNewPlaylist(library.Entities, "album", PlaylistType.MovieAlbum, AlbumSortingMode.Manual);
                // The album order is second, clip, elsewhere, offline, first. Clip is Video,
                // elsewhere lies outside the movie folder, and offline carries the offline flag.
                album.AddFiles(new[] { second.PKFile, clip.PKFile, elsewhere.PKFile, offline.PKFile, first.PKFile });
                library.Save(false);

                var conditions = new ViewConditionsBuilder().GetViewConditions();
                // With the last argument true the offline file is left out, giving second then
                // first in album order.
                var shown = library.Entities.GetPlaylistMoviesWithConditions(album.PKPlaylist, conditions, true).Items.Select(file => file.PKFile);
                Assert.Equal(new[] { second.PKFile, first.PKFile }, shown);
                // With false the offline file counts, so there are three: second, offline and
                // first.
                Assert.Equal(3, library.Entities.GetCountOfPlaylistMovies(album.PKPlaylist, false));
            }
        }
    }
}
