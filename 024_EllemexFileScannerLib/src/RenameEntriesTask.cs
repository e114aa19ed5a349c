/*
 * Applies a batch of rename notifications for one drive to the media library, taking up to 64
 * FileUpdateInfo entries per ProcessChunk call from the inherited enumerator. Entries whose new
 * URI is an existing directory are handled as folder renames, which rewrite folder name prefixes
 * and remove conflicting folders. The rest are matched to their File entity and renamed, or, when
 * no entity exists and the file is supported media, created as new entries. Inside one adapter
 * call, folder renames run before file renames, followed by one save and then tagging of the files
 * created in that chunk.
 */
namespace Ellemex.FileScannerLib {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;

  using Framework;
  using Framework.MediaLibrary;
  using Framework.MediaLibrary.Helper;
  using Framework.SmmContracts;

  using Library.Extensions;

  using MediaLibrary;
  using static MediaLibrary.SmmComponents;

  public class RenameEntriesTask : UpdateTask {
    private const Int32 chunkSize = 64;

    /// <summary>
    /// Collects the entries RenameFile creates during the current chunk, so UpdateTagsForAddedItems
    /// can tag them after the save; it is replaced with a new list once they are tagged.
    /// </summary>
    List<FileUpdateInfo> newAddedFiles = new List<FileUpdateInfo>();

    public RenameEntriesTask(LibraryAdapter libraryAdapter, IFileSystem fileSystem, Drive drive, IEnumerable<FileUpdateInfo> files) : base(libraryAdapter, fileSystem, drive, files) {
    }

    protected override Boolean ProcessChunk() {

      var files = this.FileUpdateInfoEnumerator.Take(chunkSize);
      if (!files.Any()) {
        // An empty take ends the task.
        return false;
      }

      // An entry is treated as a file unless its new URI currently exists as a directory on the
      // file system.
      var oldFiles = files.Where(item => !this.FileSystem.DirectoryExists(item.FileUri)).ToArray();
      var renamedFolders = files.Except(oldFiles).ToArray();

      //Now rename file names.
      var filesByFolder = oldFiles.GroupBy(file => LibraryPathHelper.GetFolderNamePart(this.Drive.DriveName, this.FileSystem.GetDirectoryName(file.FileUri))).ToArray();

      this.LibraryAdapter.Invoke((mediaLibrary) => {

        foreach (var renamedFolder in renamedFolders) {
          this.RenameFolder(mediaLibrary, renamedFolder);
        }

        foreach (var fileGroup in filesByFolder) {
          var folderEntity = this.Drive.GetFolder(fileGroup.Key);
          // Files whose folder has no entity on the drive are skipped.
          if (folderEntity != null) {
            foreach (var file in fileGroup) {
              this.RenameFile(mediaLibrary, folderEntity, file);
            }
          }
        }

        mediaLibrary.Save(performUnconditionally: true);

        // Tags are added only after the save that writes this chunk's renames and new files.
        this.UpdateTagsForAddedItems(mediaLibrary);
      },
      System.Windows.Threading.DispatcherPriority.Normal);
      return true;
    }

    private void RenameFolder(MediaLibrary mediaLibrary, FileUpdateInfo fileUpdateInfo) {
      // Trimming and then re-adding a single slash makes the URI end in exactly one slash, so it
      // is read as a directory. The check below then makes the name end in a separator, so a
      // result of Videos\Trip becomes Videos\Trip\ on Windows.
      var folderName = LibraryPathHelper.GetFolderNamePart(new System.Uri(fileUpdateInfo.FileUri.AbsoluteUri.TrimEnd('/') + "/"));
      if (!folderName.EndsWith("\\", System.StringComparison.OrdinalIgnoreCase) &&
         !folderName.EndsWith("/", System.StringComparison.OrdinalIgnoreCase)) {
        folderName += System.IO.Path.DirectorySeparatorChar.ToString();
      }

      var oldFolderName = LibraryPathHelper.GetFolderNamePart(new System.Uri(fileUpdateInfo.OldFileUri.AbsoluteUri.TrimEnd('/') + "/"));
      if (!oldFolderName.EndsWith("\\", System.StringComparison.OrdinalIgnoreCase) &&
          !oldFolderName.EndsWith("/", System.StringComparison.OrdinalIgnoreCase)) {
        oldFolderName += System.IO.Path.DirectorySeparatorChar.ToString();
      }

      // Folders already stored under the new name, with their subfolders, are deleted and saved
      // before the rename, so the renamed folders do not collide with them.
      var duplicateDestinationFolders = this.Drive.GetFoldersRecursive(folderName).ToArray();
      if (duplicateDestinationFolders.Any()) {
        foreach (var itemToDelete in duplicateDestinationFolders) {
          itemToDelete.Drive = this.Drive;
          mediaLibrary.Entities.DeleteObject(itemToDelete);
        }
        mediaLibrary.Save(performUnconditionally: true);
      }

      var altFolders = this.Drive.GetFoldersRecursive(oldFolderName).ToArray();
      // Folder tags are updated while the folders still carry their old names.
      Extensions.UpdateFolderTagByRenamedFolder(mediaLibrary, this.Drive, altFolders, oldFolderName, folderName);
      // Each subfolder keeps its tail after the old prefix: old Videos\Old\, new Videos\New\ and
      // subfolder Videos\Old\Sub\ give Videos\New\Sub\. Substring relies on every returned name
      // starting with oldFolderName. The folder named exactly oldFolderName is left for the lookup
      // below.
      foreach (var folder in altFolders) {
        if (!folder.FolderName.Equals(oldFolderName)) {
          folder.FolderName = folderName + folder.FolderName.Substring(oldFolderName.Length);
        }
      }

      // Only the folder named exactly oldFolderName is renamed here. When the localized display
      // names differ, only the files directly in that folder get the new name as EventName.
      var rootFolderEntity = this.Drive.GetFolder(oldFolderName);
      if (rootFolderEntity != null) {
        rootFolderEntity.FolderName = folderName;
        var existingFolderName = this.FileSystem.GetLocalizedFolderName(fileUpdateInfo.OldFileUri);
        var newFolderName = this.FileSystem.GetLocalizedFolderName(fileUpdateInfo.FileUri);
        if (existingFolderName != newFolderName) {
          var filesToUpdate = rootFolderEntity.Files.ToArray();
          foreach (var existingFile in filesToUpdate) {
            existingFile.EventName = newFolderName;
          }
        }
      }
    }

    /// <summary>
    /// Renames the File entity for one entry in folderEntity, or creates a new entry when none
    /// exists. Returns false for null input, after renaming an existing entry, and when creation
    /// throws. Returns true otherwise, including when the extension is unsupported or no entry is
    /// created.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private Boolean RenameFile(MediaLibrary mediaLibrary, Folder folderEntity, FileUpdateInfo fileUpdateInfo) {
      if (folderEntity == null || fileUpdateInfo == null) {
        return false;
      }

      var newFolderName = LibraryPathHelper.GetFolderNamePart(this.FileSystem.GetDirectoryName(fileUpdateInfo.FileUri));
      var newFileName = LibraryPathHelper.GetFileNamePart(fileUpdateInfo.FileUri);
      var newFileExtension = LibraryPathHelper.GetExtensionPart(fileUpdateInfo.FileUri);

      // The old URI is tried first and then the new one, so an entity that already carries the new
      // name is still found and updated again.
      var existingFileEntity = folderEntity.GetFile(fileUpdateInfo.OldFileUri);
      if (existingFileEntity == null) {
        //This file may already be renamed.
        existingFileEntity = folderEntity.GetFile(fileUpdateInfo.FileUri);
      }

      if (existingFileEntity != null) {
        var oldFileName = LibraryPathHelper.GetFileNamePart(fileUpdateInfo.OldFileUri);

        existingFileEntity.FileName = newFileName;
        existingFileEntity.Extension = newFileExtension;
        existingFileEntity.IsFileBackedUp = false;

        // Thumbnails are copied only for entries with the 4096 or the 4194304 bit set in
        // FileAttributes. The thumbnail is read under the object id built from the old name and
        // written under the new name's id, for both the New and the NewAlt size.
        if ((existingFileEntity.FileAttributes & 4096) != 0 || (existingFileEntity.FileAttributes & 4194304) != 0) {
          var oldObjectId = MediaLibrary.ObjectIdPathMapper.GetObjectIdFromWindowsBaseName(folderEntity.MediaObjectFolderId, oldFileName);
          var newObjectId = MediaLibrary.ObjectIdPathMapper.GetObjectIdFromWindowsBaseName(folderEntity.MediaObjectFolderId, newFileName);

          using (var thumbilFileStream = new System.IO.MemoryStream())
          using (var existingThumbnailStream = ThumbnailExtractor.GetThumbnailStreamFromSmm(oldObjectId, ThumbnailSize.New, existingFileEntity.FileModificationTime, ThumbnailExtraction.CreateIfNotAvalible | ThumbnailExtraction.UseFileSystemFriendlyName)) {
            var streamExists = existingThumbnailStream != null;
            if (streamExists) {
              existingThumbnailStream.CopyTo(thumbilFileStream);
              // Put the stream with the new name.
              thumbilFileStream.Position = 0;
              ThumbnailExtractor.PutThumbnailStream(newObjectId, ThumbnailSize.New, existingFileEntity.FileModificationTime, thumbilFileStream);
              // Each put reads the buffer from the start, so the position is reset before each
              // one.
              thumbilFileStream.Position = 0;
              ThumbnailExtractor.PutThumbnailStream(newObjectId, ThumbnailSize.NewAlt, existingFileEntity.FileModificationTime, thumbilFileStream);
            }
          }
        }
        return false;
      }
      else {
        //This is probably a new file that was added.
        if (Ellemex.MediaLibrary.FileExtensions.IsSupported(newFileExtension)) {
          try {
            // Any exception from reading metadata or creating the entity is traced, and the entry
            // is skipped with false.
            var metadataProvider = MetadataProvider.Create(fileUpdateInfo.FileUri);
            // Files whose metadata reports MediaKind.Other, or whose file info cannot be read, get
            // no entry.
            if (metadataProvider.MediaKind != Framework.SmmContracts.MediaLibrary.MediaKind.Other) {
              var fileInfo = this.FileSystem.GetFileInfo(fileUpdateInfo.FileUri);
              if (fileInfo != null) {
                var eventUri = this.FileSystem.GetDirectoryName(fileInfo.Uri);
                if (folderEntity == null) {
                  folderEntity = mediaLibrary.ForceFolder(this.Drive, newFolderName);
                }

                // The new entity takes its size and media kind from the metadata provider, its
                // timestamps from the file system, the localized name of its directory as event
                // name, and a generated unique id.
                File newFile = File.CreateFile(
                  fsItemType: 0,
                  folderPK: folderEntity.PKFolder,
                  fileName: newFileName,
                  extension: newFileExtension,
                  fileSize: metadataProvider.FileSize,
                  lastWriteTimeUtc: fileInfo.LastWriteTimeUtc,
                  creationTimeUtc: fileInfo.CreationTimeUtc,
                  mediaKind: metadataProvider.MediaKind.ToString(),
                  eventName: this.FileSystem.GetLocalizedFolderName(eventUri),
                  uniqueId: Framework.MediaLibrary.MediaLibrary.GenerateGuid(),
                  dateAdded: DateTime.Now);
                newFile.Folder = folderEntity;
                newFile.Title = newFileName;
                newFile.ThumbnailState = ThumbnailState.None;                

                newFile.UpdateMetadataFrom(metadataProvider);
                mediaLibrary.Entities.AddToFile(newFile);
                // The entity and its metadata are stored on the entry so UpdateTagsForAddedItems
                // can pair them after the save.
                fileUpdateInfo.FileEntity = newFile; 
                fileUpdateInfo.Metadata = metadataProvider;
                newAddedFiles.Add(fileUpdateInfo);
              }
            }
          }
          catch (Exception exception) {
            MHStackTrace.Instance.Trace(exception);
            return false;
          }
        }
      }
      return true;
    }

    private void UpdateTagsForAddedItems(MediaLibrary mediaLibrary) {
      if (!newAddedFiles.IsNullOrEmpty()) {
        // items is a lazy projection over the current list. A fresh list is assigned afterwards
        // rather than clearing this one, which leaves that list unchanged and keeps later chunks
        // from tagging these files again.
        var items = newAddedFiles.Select(item => new KeyValuePair<File, MetadataProvider>(item.FileEntity, item.Metadata));
        mediaLibrary.AddTagsToFiles(items);
        this.newAddedFiles = new List<FileUpdateInfo>();
      }
    }
  }
}
