/*
 * Removes library entries for files and folders listed in the inherited FileUpdateInfo sequence
 * that no longer exist on the drive. Each ProcessChunk call runs entirely on the library
 * dispatcher and takes the next batch of up to chunkSize entries from the shared enumerator. File
 * entries are handled before folder entries. An entry whose file entity was deleted is marked
 * Processed, so the folder pass skips it. When a batch comes back empty, the indexed-folder list
 * and the library are saved, and false ends the task.
 */
namespace Ellemex.FileScannerLib
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;

    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Extensions;
    using Ellemex.Framework.MediaLibrary.FolderManagement;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.MediaLibrary;

    using Ellemex.Library.Extensions;

    using Debug = System.Diagnostics.Trace;

    public class DeleteEntriesTask : UpdateTask
    {
        /// <summary>
        /// Maximum number of FileUpdateInfo entries handled in one ProcessChunk call.
        /// </summary>
        private const int chunkSize = 100;

        public DeleteEntriesTask(LibraryAdapter libraryAdapter, IFileSystem fileSystem, Drive drive, IEnumerable<FileUpdateInfo> files)
            : base(libraryAdapter, fileSystem, drive, files)
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            return this.LibraryAdapter.Invoke(
                mediaLibrary =>
                {
                    var fileUpdateInfos = this.FileUpdateInfoEnumerator.Take(chunkSize);
                    // An empty batch means the input is used up, so pending changes are persisted
                    // before the task reports it is done.
                    if (!fileUpdateInfos.Any())
                    {
                        if (mediaLibrary.IndexedFolders != null)
                        {
                            mediaLibrary.IndexedFolders.SaveChanges(null);
                        }

                        mediaLibrary.Save(true);
                        return false;
                    }

                    try
                    {
                        // The order matters: AddRemoveFileTasks sets Processed on entries it
                        // resolved as files, and AddRemoveFolderTasks relies on that to treat only
                        // the remaining entries as folders.
                        this.AddRemoveFileTasks(mediaLibrary, fileUpdateInfos);
                        this.AddRemoveFolderTasks(mediaLibrary, fileUpdateInfos);
                        mediaLibrary.Save(true);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }

                    // True is returned even after a traced exception, so the task moves on to the
                    // next batch.
                    return true;
                }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void AddRemoveFolderTasks(MediaLibrary mediaLibrary, IList<FileUpdateInfo> fileUpdateInfos)
        {
            foreach (FileUpdateInfo fileUpdateInfo in fileUpdateInfos)
            {
                // check folders
                if (fileUpdateInfo.Processed)
                {
                    continue;
                }

                // The entry's URI is used as a folder path on this drive; the drive's folders
                // under it are deleted from the library, and the path is removed from
                // IndexedFolders.
                var path = LibraryPathHelper.GetFolderNamePart(this.Drive.DriveName, fileUpdateInfo.FileUri);

                var folders = this.Drive.GetFoldersRecursive(path).ToArray();
                // The entry matches no folder on this drive, so nothing is removed for it.
                if (!folders.Any())
                {
                    continue;
                }

                foreach (var folder in folders)
                {
                    Folder.DeleteFolder(mediaLibrary, folder);
                }

                if (mediaLibrary.IndexedFolders != null)
                {
                    mediaLibrary.IndexedFolders.Remove(this.Drive, fileUpdateInfo.FileUri.LocalPath);
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void AddRemoveFileTasks(MediaLibrary mediaLibrary, IList<FileUpdateInfo> fileUpdateInfos)
        {
            // Entries are grouped by the folder part of their parent directory, so each library
            // folder is looked up once per group.
            foreach (var fileUpdateInfo in fileUpdateInfos.GroupBy(fileInfo => LibraryPathHelper.GetFolderNamePart(this.Drive.DriveName, this.FileSystem.GetDirectoryName(fileInfo.FileUri))))
            {
                var path = fileUpdateInfo.Key;
                var folder = this.Drive.GetFolder(path);
                if (folder == null)
                {
                    continue;
                }

                var removedFiles = new List<Ellemex.Framework.MediaLibrary.File>();
                foreach (var fileInfo in fileUpdateInfo)
                {
                    var file = folder.GetFile(fileInfo.FileUri);
                    if (file == null)
                    {
                        continue;
                    }

                    // The entity is deleted only when the file is gone from disk; files that still
                    // exist only get their stored attributes checked.
                    if (!System.IO.File.Exists(fileInfo.FileUri.LocalPath))
                    {
                        mediaLibrary.Entities.DeleteObject(file);
                        fileInfo.Processed = true;
                        removedFiles.Add(file);
                    }
                    else
                    {
                        try
                        {
                            // check for metro file / offline file
                            bool isMetroFileEntity = (file.FileAttributes & (int)FileAttributes.Offline) == (int)FileAttributes.Offline ||
                                                        (file.FileAttributes & 0x400000) == 0x400000;

                            bool isRealOfflineFile =OneDriveHelper.IsOffline(new FileInfo(fileInfo.FileUri.LocalPath));
                            
                            // When the stored attributes say offline but OneDriveHelper finds the
                            // file on disk is not, the stored attributes are cleared and saved
                            // right away.
                            if (isMetroFileEntity && !isRealOfflineFile)
                            {
                                file.FileAttributes = 0;
                                mediaLibrary.Save(true);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures in this check are only logged as a warning, and the
                            // remaining files in the group are still handled.
                            Debug.TraceWarning(ex.Message);
                        }
                    }
                }

                if (removedFiles.Any())
                {
                    // Takes the last path segment as the tag name, e.g. "C:\Music\Rock\" trims to
                    // "C:\Music\Rock", the last backslash is at index 8, and Substring(9) gives
                    // "Rock"; an index of 0 or -1 leaves the tags untouched.
                    var index = folder.FolderName.TrimEnd('\\').LastIndexOf('\\');
                    if (index > 0)
                    {
                        var folderName = folder.FolderName.Substring(index + 1).TrimEnd('\\');
                        if (!string.IsNullOrEmpty(folderName))
                        {
                            mediaLibrary.DeleteFilesFolderTag(removedFiles, new List<string> { folderName });
                        }
                    }
                }
            }
        }
    }
}
