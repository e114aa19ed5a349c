using System;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.MediaLibrary;

namespace Ellemex.FileScannerLib
{
    /// <summary>
    /// Starts the tag parser tasks on the local library and marks folder tags for parsing again.
    /// </summary>
    public static class FolderTagExtensions
    {
        /// <summary>
        /// Adds the tag parser task of the given kind to the local library's scheduler and returns
        /// it.
        /// </summary>
        public static Task StartTagParserTask(TagParserTaskType type = default(TagParserTaskType))
        {
            LibraryAdapter libraryAdapter = MediaLibraries.LocalLibrary;
            Task task;
            switch (type)
            {
                case TagParserTaskType.NewTagParserTask:
                    task = new NewTagParserTask(libraryAdapter);
                    break;
                case TagParserTaskType.UpgradeMetadataTags:
                    task = new NewTagUpgradeTask(libraryAdapter);
                    break;
                case TagParserTaskType.FolderTagParser:
                    task = new FolderTagParserTask(libraryAdapter);
                    break;
                default:
                    throw new NotSupportedException(type.ToString());
            }

            libraryAdapter.TaskScheduler.Add(task);
            return task;
        }

        /// <summary>
        /// Marks the folder tags of the files below the given folder on the drive as not parsed,
        /// so the next folder tag parser run tags them again.
        /// </summary>
        public static void CheckAffectedFolderTag(Drive drive, Uri folderUri)
        {
            if (drive == null)
            {
                throw new ArgumentNullException("drive");
            }
            if (folderUri == null)
            {
                throw new ArgumentNullException("folderUri");
            }

            var driveKey = drive.PKDrive;
            var driveName = drive.DriveName;
            var folderPath = folderUri.LocalPath;
            MediaLibraries.LocalLibrary.Invoke(
                (mediaLibrary) =>
                {
                    var folderKeys = mediaLibrary.Entities.Folder.Where(folder => folder.FKDrive == driveKey).ToList()
                        .Where(folder => (driveName + folder.FolderName).StartsWith(folderPath, StringComparison.OrdinalIgnoreCase))
                        .Select(folder => folder.PKFolder).ToList();
                    if (folderKeys.Count == 0)
                    {
                        return;
                    }

                    var fileKeys = mediaLibrary.Entities.File.Where(file => folderKeys.Contains(file.FKFolder)).Select(file => file.PKFile).ToList();
                    // KeyType 0 is the file key type in FileTag2.
                    var fileTags = mediaLibrary.Entities.FileTag2.Where(fileTag => fileTag.KeyType == 0 && fileKeys.Contains(fileTag.PrimaryKey) && fileTag.IsFolderTagParsed == true).ToList();
                    if (fileTags.Count > 0)
                    {
                        fileTags.ForEach(fileTag => fileTag.IsFolderTagParsed = false);
                        mediaLibrary.Save(true);
                    }
                },
                System.Windows.Threading.DispatcherPriority.Normal);
        }
    }
}
