using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// The movies of an album (playlist) as the movie views show them.
    /// </summary>
    public partial class Entities
    {
        /// <summary>
        /// The number of movies of the album that the movie views show (offline files left out when
        /// hideOfflineFiles is set).
        /// </summary>
        public int GetCountOfPlaylistMovies(long playlistKey, bool hideOfflineFiles)
        {
            return GetPlaylistMoviesWithConditions(playlistKey, new ViewConditionsBuilder().GetViewConditions(), hideOfflineFiles).Items.Count;
        }

        /// <summary>
        /// The files of the album that meet the conditions (offline files left out when
        /// hideOfflineFiles is set), in album order.
        /// </summary>
        public PlaylistMovies GetPlaylistMoviesWithConditions(long playlistKey, ViewConditions conditions, bool hideOfflineFiles)
        {
            if (conditions == null)
            {
                throw new ArgumentNullException("conditions");
            }

            var kind = conditions.MediaKindString;
            var offline = (int)System.IO.FileAttributes.Offline;
            var entries = (from entry in PlaylistFile
                           join file in File on entry.FKFile equals file.PKFile
                           join folder in Folder on file.FKFolder equals folder.PKFolder
                           join drive in Drive on folder.FKDrive equals drive.PKDrive
                           where entry.FKPlaylist == playlistKey
                                 && file.MediaKindString == kind
                                 && (!hideOfflineFiles || (file.FileAttributes & offline) == 0)
                           orderby entry.Position
                           select new { File = file, Path = drive.DriveName + folder.FolderName }).ToList();

            var folders = ScannedFolders(conditions.ScannedMediaKind);
            var items = entries
                .Where(entry => folders.Any(folderPath => entry.Path.StartsWith(folderPath, StringComparison.OrdinalIgnoreCase)))
                .Select(entry => entry.File)
                .ToList();
            return new PlaylistMovies(items);
        }

        private IList<string> ScannedFolders(string scannedMediaKind)
        {
            var library = MediaLibrary;
            if (library == null || library.IndexedFolders == null)
            {
                return new List<string>();
            }

            return library.IndexedFolders
                .Where(folder => string.IsNullOrEmpty(scannedMediaKind) || folder.ScannedMediaKindsStrings.Contains(scannedMediaKind))
                .Select(folder => folder.FolderPath)
                .ToList();
        }
    }
}
