/*
 * Computes folder statistics from rows that group files by media kind: picture, music and video
 * counts, plus flags for edited pictures and for use by playlists or slideshows. Evaluate sets the
 * counts first and then runs each flag lookup only when a matching count is above zero. A flag
 * that is not looked up keeps its current value, which is false on a new instance. The slideshow
 * lookup reads the entities of the library passed to the constructor, while the playlist lookup
 * reads the static active context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary
{
    internal class FolderStatistics : IReadOnlyFolderStatistics
    {
        private readonly MediaLibrary mediaLibrary;

        public FolderStatistics(MediaLibrary mediaLibrary)
        {
            this.mediaLibrary = mediaLibrary;
        }

        public long MediaCount
        {
            // Computed on every read rather than stored; for example, 3 pictures, 2 music and 0
            // video give 5.
            get { return PictureCount + MusicCount + VideoCount; }
        }

        public long PictureCount { get; set; }

        public long MusicCount { get; set; }

        public long VideoCount { get; set; }

        public bool IsUsedByPlaylist { get; set; }

        public bool IsUsedBySlideshow { get; set; }

        public bool HasEditedPictures { get; set; }

        public void Evaluate(IEnumerable<FileGroupedByMediaKindView> items)
        {
            PictureCount = GetMediaKindCount(items, MediaLibrary.MediaKindPictureString);
            MusicCount = GetMediaKindCount(items, MediaLibrary.MediaKindMusicString);
            VideoCount = GetMediaKindCount(items, MediaLibrary.MediaKindVideoString);

            if (PictureCount > 0)
            {
                HasEditedPictures = GetHasEditedPictures(items);
            }
            if (MusicCount > 0)
            {
                IsUsedByPlaylist = GetIsUsedByPlaylist(items);
            }
            if (PictureCount > 0 || VideoCount > 0)
            {
                IsUsedBySlideshow = GetIsUsedBySlideshow(items);
            }
        }

        private bool GetIsUsedBySlideshow(IEnumerable<FileGroupedByMediaKindView> items)
        {
            ObjectSet<SlideshowFile> slideshowFiles = mediaLibrary.Entities.SlideshowFile;
            ObjectSet<File> files = mediaLibrary.Entities.File;
            var mediaOfSlideshows = from slideshowFile in slideshowFiles
                                    join file in files on slideshowFile.FKFile equals file.PKFile
                                    select new { file.FKFolder };

            // Yields true when any item's PKFolder matches the folder key of a file referenced by
            // some slideshow. Distinct trims repeated folder keys before the join.
            return items.Join(
                    mediaOfSlideshows.Distinct(),
                    item => item.PKFolder,
                    folderKey => folderKey.FKFolder,
                    (item, folderKey) => item).Any();
        }

        private static bool GetIsUsedByPlaylist(IEnumerable<FileGroupedByMediaKindView> items)
        {
            Entities entities = MediaLibrary.ActiveContext;
            ObjectSet<PlaylistFile> playlistFiles = entities.PlaylistFile;
            ObjectSet<File> files = entities.File;
            var mediaOfPlaylists =
                 from playlistFile in playlistFiles
                 join file in files on playlistFile.FKFile equals file.PKFile
                 select new { file.FKFolder };

            // Same join as the slideshow lookup, but against playlist files, so music in a folder
            // referenced by any playlist sets the flag.
            return items.Join(
                    mediaOfPlaylists.Distinct(),
                    item => item.PKFolder,
                    folderKey => folderKey.FKFolder,
                    (item, folderKey) => item).Any();
        }

        private static bool GetHasEditedPictures(IEnumerable<FileGroupedByMediaKindView> items)
        {
            // Compares the kind exactly, while GetMediaKindCount ignores case; any picture row
            // with nonzero IsEdited counts.
            return items.Any(item =>
                item.MediaKindString == MediaLibrary.MediaKindPictureString && item.IsEdited != 0);
        }

        private static long GetMediaKindCount(IEnumerable<FileGroupedByMediaKindView> items, string mediaKindString)
        {
            // Sums ItemCount over rows whose kind matches regardless of case; two matching rows of
            // 4 and 1 give 5, and no match gives 0.
            return items
                .Where(item => item.MediaKindString.Equals(mediaKindString, StringComparison.OrdinalIgnoreCase))
                .Select(item => item.ItemCount)
                .Sum();
        }
    }
}
