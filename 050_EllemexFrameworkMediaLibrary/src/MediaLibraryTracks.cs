using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ellemex.Framework.LibracousticsContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Queries over the library's tracks (the files in playlists), run on the library's thread.
    /// </summary>
    public class MediaLibraryTracks
    {
        private readonly MediaLibrary mediaLibrary;

        internal MediaLibraryTracks(MediaLibrary mediaLibrary)
        {
            this.mediaLibrary = mediaLibrary;
        }

        /// <summary>
        /// Counts the entries of a playlist whose files are of one of the media kinds (MediaKind
        /// names). Playlist.MarkedPlaylistId stands for the marked list of those kinds. With
        /// MediaQueryFlags.UseFilterQuery, only files that the include option accepts count (null:
        /// all). A count fetches no rows and opens no transaction, so the other flags change nothing.
        /// </summary>
        public int CountPlaylistItem(long playlistId, IEnumerable<string> mediaKinds, Expression<Func<File, bool>> includeOption, MediaQueryFlags flags)
        {
            if (mediaKinds == null)
            {
                throw new ArgumentNullException("mediaKinds");
            }

            var kinds = new List<MediaKind>();
            foreach (var name in mediaKinds)
            {
                MediaKind kind;
                if (Enum.TryParse(name, true, out kind))
                {
                    kinds.Add(kind);
                }
            }

            var entities = mediaLibrary.Entities;
            if (playlistId == Playlist.MarkedPlaylistId)
            {
                var markedTypes = MarkedListTypes(kinds);
                var marked = entities.Playlist.Where(playlist => markedTypes.Contains(playlist.TypeAsNumber)).FirstOrDefault();
                if (marked == null)
                {
                    return 0;
                }

                playlistId = marked.PKPlaylist;
            }

            // The column holds a MediaKind name; every name of the asked values matches.
            var kindNames = Enum.GetNames(typeof(MediaKind)).Where(name => kinds.Contains((MediaKind)Enum.Parse(typeof(MediaKind), name))).ToList();
            var files = from playlistFile in entities.PlaylistFile
                        where playlistFile.FKPlaylist == playlistId
                        join file in entities.File on playlistFile.FKFile equals file.PKFile
                        where kindNames.Contains(file.MediaKindString)
                        select file;
            if (includeOption != null && (flags & MediaQueryFlags.UseFilterQuery) != 0)
            {
                files = files.Where(includeOption);
            }

            return files.Count();
        }

        /// <summary>
        /// The marked list of the kinds: music has its own; photos and videos have theirs, or the
        /// shared marked album.
        /// </summary>
        private static List<int> MarkedListTypes(IList<MediaKind> kinds)
        {
            if (kinds.Contains(MediaKind.Audio))
            {
                return new List<int> { (int)PlaylistType.MusicMarkedList };
            }

            if (kinds.Contains(MediaKind.Image))
            {
                return new List<int> { (int)PlaylistType.PhotoMarkedList, (int)PlaylistType.AlbumMarkedList };
            }

            if (kinds.Contains(MediaKind.Video))
            {
                return new List<int> { (int)PlaylistType.VideoMarkedList, (int)PlaylistType.AlbumMarkedList };
            }

            return new List<int>();
        }
    }
}
