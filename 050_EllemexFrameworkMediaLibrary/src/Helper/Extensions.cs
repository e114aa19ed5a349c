using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// Library updates that the scanner tasks run on the library thread.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// After a folder was renamed on disk: the files of the renamed folder (among the given
        /// folders of the drive) lose the folder tag of the old name and get the one of the new name.
        /// </summary>
        public static void UpdateFolderTagByRenamedFolder(MediaLibrary mediaLibrary, Drive drive, IEnumerable<Folder> folders, string oldFolderName, string newFolderName)
        {
            if (mediaLibrary == null) throw new ArgumentNullException("mediaLibrary");
            if (folders == null) throw new ArgumentNullException("folders");
            var oldTag = MediaLibrary.GetFolderTagName(oldFolderName);
            var newTag = MediaLibrary.GetFolderTagName(newFolderName);
            if (string.IsNullOrEmpty(oldTag) || string.IsNullOrEmpty(newTag) || string.Equals(oldTag, newTag, StringComparison.Ordinal))
            {
                return;
            }
            var renamed = folders.FirstOrDefault(folder => string.Equals(folder.FolderName, oldFolderName, StringComparison.OrdinalIgnoreCase)
                && (drive == null || folder.FKDrive == drive.PKDrive));
            if (renamed == null)
            {
                return;
            }
            long folderKey = renamed.PKFolder;
            var files = mediaLibrary.Entities.File.Where(file => file.FKFolder == folderKey).ToList();
            if (files.Count == 0)
            {
                return;
            }
            mediaLibrary.DeleteFilesFolderTag(files, new[] { oldTag });
            foreach (var group in files.GroupBy(MediaLibrary.GetFolderTagType))
            {
                Tag.AddTagsToFiles(mediaLibrary, group.ToList(), new[] { newTag }, group.Key);
            }
        }
    }
}
