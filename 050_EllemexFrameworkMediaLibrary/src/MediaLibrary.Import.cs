using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary
{
    public partial class MediaLibrary
    {
        /// <summary>
        /// Enters local media files in the library (an imported playlist's files): each item of a
        /// kind named in <paramref name="mediaTypes"/> ("picture,music,video") whose file exists
        /// gets its entry (the existing one when the file is already in the library), new entries
        /// are saved and tagged with their folder's name, as scanned files are. The result holds
        /// one entry per item, in order, null for an item that was left out.
        /// </summary>
        public IList<File> AddFilesWithTags(IEnumerable<IMediaItem> items, string mediaTypes)
        {
            if (items == null) throw new ArgumentNullException("items");
            VerifyAccess();
            var kinds = (mediaTypes ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(kind => kind.Trim()).ToList();
            var result = new List<File>();
            var added = new List<File>();
            foreach (var item in items)
            {
                File file = null;
                var kindString = item == null ? null : GetMediaKindString(item.MediaKind);
                var uri = item == null ? null : item.Uri;
                if (kindString != null && uri != null && uri.IsFile && System.IO.File.Exists(uri.LocalPath)
                    && kinds.Any(kind => string.Equals(kind, GetMediaTypeName(item.MediaKind), StringComparison.OrdinalIgnoreCase)))
                {
                    var drive = ForceDrive(LibraryPathHelper.GetDriveNamePart(uri), (Ellemex.Framework.SmmContracts.IVolumeDescriptor)null);
                    var folder = ForceFolder(drive, LibraryPathHelper.GetFolderNamePart(uri));
                    file = folder.GetFile(uri);
                    if (file == null)
                    {
                        var info = new FileInfo(uri.LocalPath);
                        file = File.CreateFile(0, folder.PKFolder, LibraryPathHelper.GetFileNamePart(uri), LibraryPathHelper.GetExtensionPart(uri), info.Length,
                            info.LastWriteTimeUtc, info.CreationTimeUtc, kindString, Path.GetFileName(Path.GetDirectoryName(uri.LocalPath)), GenerateGuid(), DateTime.Now);
                        entities.AddToFile(file);
                        added.Add(file);
                    }
                }
                result.Add(file);
            }

            if (added.Count > 0)
            {
                Save(true);
                AddFolderTagToFiles(added);
                Save(true);
            }
            return result;
        }

        /// <summary>
        /// The name of a kind in a media-type list ("picture", "music", "video"); null for others.
        /// </summary>
        private static string GetMediaTypeName(MediaKind kind)
        {
            switch (kind)
            {
                case MediaKind.Image: return "picture";
                case MediaKind.Audio: return "music";
                case MediaKind.Video: return "video";
                default: return null;
            }
        }

        /// <summary>
        /// The kind as the library stores it (File.MediaKindString); null for other kinds.
        /// </summary>
        private static string GetMediaKindString(MediaKind kind)
        {
            switch (kind)
            {
                case MediaKind.Image: return MediaKindPictureString;
                case MediaKind.Audio: return MediaKindMusicString;
                case MediaKind.Video: return MediaKindVideoString;
                default: return null;
            }
        }
    }
}
