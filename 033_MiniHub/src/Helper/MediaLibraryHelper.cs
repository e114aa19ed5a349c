using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.Helper
{
    /// <summary>
    /// Library look-ups of the browser's album lists.
    /// </summary>
    public static class MediaLibraryHelper
    {
        /// <summary>
        /// The files of an album (playlist) of the given media kinds (names in any letter case) as
        /// (file key, local path) pairs, visible files only. Runs on the library's thread.
        /// </summary>
        public static IList<Tuple<long, string>> GetPhotoVideoAlbumItems(Entities entities, long albumKey, MediaLibrary mediaLibrary, IEnumerable<string> mediaKindStrings)
        {
            if (entities == null)
                throw new ArgumentNullException("entities");
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            mediaLibrary.VerifyAccess();
            var kinds = new HashSet<string>(mediaKindStrings ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            var fileKeys = entities.PlaylistFile.Where(entry => entry.FKPlaylist == albumKey).Select(entry => entry.FKFile);
            var visibleKeys = entities.File.Where(file => fileKeys.Contains(file.PKFile) && file.IsHidden != true).Select(file => file.PKFile);
            return TimelineBrowsingViewModelBase.BaseQuery(entities)
                .Where(item => visibleKeys.Contains(item.FileKey))
                .ToList()
                .Where(item => item.MediaKindString != null && kinds.Contains(item.MediaKindString))
                .Select(item => Tuple.Create(item.FileKey, item.Uri == null ? null : item.Uri.LocalPath))
                .ToList();
        }
    }
}
