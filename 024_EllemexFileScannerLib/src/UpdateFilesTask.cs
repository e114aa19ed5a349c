/*
 * Brings the media library up to date for a list of changed paths on one drive, in two phases
 * chosen by activeSubTask. LookupFiles reads the list 256 entries at a time: directories get their
 * own FileScannerTask, offline changes are saved at once, unchanged files are dropped, and the
 * rest gather in filesToProcess. Files already in the library carry their FileEntity there, and
 * new files carry null. ExtractMetaData then reads metadata 32 files at a time and passes files
 * with usable metadata to UpdateMediaLibrary, which adds new files, updates known ones and saves.
 * After both phases, OnTaskCompleted queues the following tasks.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Auxiliary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.Toolkit;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using TTag = Ellemex.Framework.MediaLibrary.Tag;
using TFile = Ellemex.Framework.MediaLibrary.File;
using TFileAttribute = Ellemex.Framework.SmmContracts.FileAttribute;
using TMediaPath = Ellemex.Framework.SmmBasics.MediaPath;
#endregion

namespace Ellemex.FileScannerLib
{
  /// <summary>
  /// Updates application specific database fields in the <see cref="File"/> entities
  /// belonging to the <see cref="Drive"/> the task is constructed with.
  /// </summary>
  public class UpdateFilesTask : UpdateTask
  {
    /// <summary>
    /// Two entries are equal when their FileUri has the same AbsoluteUri, so a path reported twice
    /// is added only once.
    /// </summary>
    private class NewFilesComparer : IEqualityComparer<FileUpdateInfo>
    {
      private static NewFilesComparer instance;
      /// <summary>
      /// Returns one shared comparer, created on first use.
      /// </summary>
      public static NewFilesComparer Instance()
      {
        if (instance == null)
        {
          instance = new NewFilesComparer();
        }
        return instance;
      }

      public bool Equals(FileUpdateInfo x, FileUpdateInfo y)
      {
        if (ReferenceEquals(x, y))
          return true;
        if (x == null || y == null)
          return false;
        return x.FileUri.AbsoluteUri == y.FileUri.AbsoluteUri;
      }

      public int GetHashCode(FileUpdateInfo x)
      {
        if (x == null)
          return 0;
        return x.FileUri.AbsoluteUri != null ? x.FileUri.AbsoluteUri.GetHashCode() : 0;
      }
    }

    /// <summary>
    /// Entries looked up per LookupFiles call (32*8 = 256).
    /// </summary>
    private const int lookupChunkSize = 32*8;
    /// <summary>
    /// Files whose metadata is read per ExtractMetaData call.
    /// </summary>
    private const int updateChunkSize = 32;

    /// <summary>
    /// Current phase: LookupFiles, then ExtractMetaData, then null when done.
    /// </summary>
    private Action activeSubTask;

    private readonly List<FileUpdateInfo> filesToProcess = new List<FileUpdateInfo>();
    private IEnumerator<FileUpdateInfo> processEnumerator;
    readonly FileScannerSettings fileScannerSettings;
    IEnumerable<Task> followingTasks;

    /// <summary>
    /// Static, so every instance shares it; UpdateMediaLibrary only ever sets it to true.
    /// </summary>
    public static bool HasUnsupportedFiles { get; set; }

    public UpdateFilesTask(LibraryAdapter libraryAdapter, IFileSystem fileSystem, Drive drive, IEnumerable<FileUpdateInfo> files, FileScannerSettings fileScannerSettings, params Task[] followingTasks)
      : base(libraryAdapter, fileSystem, drive, files)
    {
      if (fileScannerSettings == null) { throw new ArgumentNullException("fileScannerSettings");}
      
      this.fileScannerSettings = fileScannerSettings;
      // Queued on Owner only when this task completes.
      this.followingTasks = followingTasks;
      activeSubTask = LookupFiles;
    }

    /// <summary>
    /// Returns true after every step that ran, even one that has just set activeSubTask to null;
    /// the call after that returns false.
    /// </summary>
    protected override bool ProcessChunk()
    {
      if (activeSubTask != null)
      {
        activeSubTask();
        return true;
      }
      return false;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void LookupFiles()
    {
      var chunk = FileUpdateInfoEnumerator.Take(lookupChunkSize).ToArray();
      // The chunk is read into an array once, so Any() and the later Where calls all see the
      // same entries.
      if (chunk.Any())
      {
        // Schedule new file scan tasks for directories
        var directories = chunk.Where(item => FileSystem.DirectoryExists(item.FileUri)).ToArray();
        foreach (var directory in directories)
          Owner.Add(new FileScannerTask(LibraryAdapter, Drive, new Uri(directory.FileUri.AbsoluteUri.TrimEnd('/') + "/"), FileSystem, fileScannerSettings));

        // Process files
        var files = chunk.Except(directories).Where(@file => Ellemex.Framework.SmmBasics.FileExtensions.IsSupported(@file.FileUri.LocalPath)).ToArray();
        try
        {
          var filesByFolder = files.GroupBy(item => LibraryPathHelper.GetFolderNamePart(Drive.DriveName, FileSystem.GetDirectoryName(item.FileUri)));
          LibraryAdapter.Invoke(mediaLibrary =>
          {
            foreach (var group in filesByFolder)
            {
              var folder = Drive.GetFolder(group.Key);
              foreach (var fileUpdateInfo in group)
              {
                try
                {
                  var fileInfo = FileSystem.GetFileInfo(fileUpdateInfo.FileUri);
                  // Paths the file system no longer reports are dropped.
                  if (fileInfo == null)
                    continue;

                  // With no folder or no File entity, the file is queued with FileEntity null,
                  // which later phases treat as a new file.
                  if (folder != null)
                  {
                    var fileEntity = folder.GetFile(fileUpdateInfo.FileUri);
                    if (fileEntity != null)
                    {
                      // A file counts as offline if either the Offline bit or the
                      // RecallOnDataAccess bit is set.
                      var wasOffline = (fileEntity.FileAttributes & (int) TFileAttribute.Offline) == (int) TFileAttribute.Offline ||
                                       (fileEntity.FileAttributes & (int) TFileAttribute.RecallOnDataAccess) == (int) TFileAttribute.RecallOnDataAccess;
                      // Example: attributes None and the file now offline gives attributes Offline
                      // alone, saved at once, and the file is not queued.
                      if (!wasOffline && fileInfo.IsOffline)
                      {
                        // Set offline flag, but not changes to content - the file will be updated when it is recalled
                        fileEntity.FileAttributes = (int) TFileAttribute.Offline;
                        mediaLibrary.Save(true);
                        continue;
                      }
                      // Recall file if offline attribute was reset
                      if (wasOffline && !fileInfo.IsOffline)
                      {
                        // All attributes are cleared and saved right away; the file is not queued
                        // in this pass.
                        fileEntity.FileAttributes = (int) TFileAttribute.None;
                        mediaLibrary.Save(true);
                        continue;
                      }
                      if (wasOffline && fileInfo.IsOffline)
                      {
                        // remains offline, do nothing
                        continue;
                      }

                      // skip if file wasn't changed
                      if (fileEntity.IsSourceUpdating || 
                          (fileEntity.FileSize == fileInfo.Length && MetadataComparer.AreEqual(fileEntity.FileModificationTime, fileInfo.LastWriteTimeUtc)))
                        continue;

                      // Linking the folder to Drive and the entity to the folder lets UpdateFile
                      // read file.Folder.MediaObjectFolderId and file.Folder.Drive.IsLocalDrive.
                      folder.Drive = Drive;
                      fileEntity.Folder = folder;
                      fileUpdateInfo.FileEntity = fileEntity;
                    }
                  }
                  filesToProcess.Add(fileUpdateInfo);
                }
                catch (Exception ex)
                {
                  // A failure on one file is traced, and the loop goes on with the next file.
                  MHStackTrace.Instance.Trace(ex);
                }
              }
            }
          });
        }
        catch (Exception ex)
        {
          // A failure outside the per-file handler drops the rest of this chunk; the next call
          // reads the next chunk.
          MHStackTrace.Instance.Trace(ex);
        }
      }
      else
      {
        // Once the lookup list is used up, metadata extraction starts only if something was
        // queued; otherwise the task ends.
        if (filesToProcess.Any())
        {
          processEnumerator = filesToProcess.GetEnumerator();
          activeSubTask = ExtractMetaData;
        }
        else
        {
          activeSubTask = null;
        }
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void ExtractMetaData()
    {
      var chunk = processEnumerator.Take(updateChunkSize).ToArray();
      if (chunk.Any())
      {
        foreach (var fileUpdateInfo in chunk)
        {
          var fileInfo = FileSystem.GetFileInfo(fileUpdateInfo.FileUri);
          // Missing or offline files get no Metadata and so are left out of the update.
          if (fileInfo == null || fileInfo.IsOffline) continue;

          try
          {
            // Only providers whose MediaKind is not None are kept; other files stay without
            // Metadata.
            var metadataProvider = MetadataProvider.Create(fileUpdateInfo.FileUri, true, false);
            if (metadataProvider.MediaKind != MediaKind.None)
            {
              fileUpdateInfo.Metadata = metadataProvider;
            }
          }
          catch (Exception ex)
          {
            MHStackTrace.Instance.Trace(ex);
          }
        }
        // Update media library
        MetadataProvider.ForceGmdsUpdate(LibraryAdapter);
        // This Where is deferred and is enumerated again inside UpdateMediaLibrary.
        UpdateMediaLibrary(chunk.Where(file => file.Metadata != null));
      }
      else
      {
        // An empty chunk ends the task after the enumerator is released.
        processEnumerator.Dispose();
        processEnumerator = null;
        activeSubTask = null;
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void UpdateMediaLibrary(IEnumerable<FileUpdateInfo> fileUpdateInfos)
    {
      LibraryAdapter.Invoke(mediaLibrary =>
      {
        // If the media library is readonly (yet) don't do anything.
        if (mediaLibrary.IsReadOnly)
          return;

        // The query is deferred, so each Count() and the later GroupBy run ShallAddFile over the
        // chunk again.
        var newFiles = fileUpdateInfos.Where(item => item.FileEntity == null && 
          FileScannerProcessDirectories.ShallAddFile(item.FileUri.LocalPath, true, item.Metadata, fileScannerSettings, null));

        // Remove duplicated new files
        int numNewFilesBefore = newFiles.Count();
        // Distinct keeps the first entry per AbsoluteUri; the counts before and after only decide
        // whether to log.
        newFiles = newFiles.Distinct(UpdateFilesTask.NewFilesComparer.Instance());
        int numNewFilesAfter = newFiles.Count();
        if (numNewFilesAfter != numNewFilesBefore)
        {
          Logger.Debug("Removed duplicated newFiles in UpdateFilesTask.");
        }

        try
        {
          var filesByFolder = newFiles.GroupBy(item => LibraryPathHelper.GetFolderNamePart(Drive.DriveName, FileSystem.GetDirectoryName(item.FileUri)));
          List<KeyValuePair<TFile, MetadataProvider>> filesAdded = new List<KeyValuePair<TFile, MetadataProvider>>();
          foreach (var group in filesByFolder)
          {
            var path = TMediaPath.NormalizeWindowsPath(group.Key, true);
            var mediaPath = new TMediaPath(Drive.Volume, path);

            // The watched folder's ScannedMediaKinds decides below which files of the group are
            // added.
            var ictrl = mediaLibrary.TryGetWatchedFolder(mediaPath, Drive);
            var folder = mediaLibrary.ForceFolder(Drive, group.Key);
            foreach (var fileUpdateInfo in group)
            {
              if (FileScannerProcessDirectories.ScansKind(ictrl.ScannedMediaKinds, fileUpdateInfo.Metadata.MediaKind))
              {
                if (fileUpdateInfo.FileUri.IsFile)
                {
                  if (fileUpdateInfo.Metadata.MediaKind == MediaKind.Music || fileUpdateInfo.Metadata.MediaKind == MediaKind.Video)
                  {
                    if (!fileUpdateInfo.Metadata.AudioStreams.IsNullOrEmpty())
                    {
                      // Detect HDAAC codec
                      if (fileUpdateInfo.Metadata.AudioStreams.All(
                        item => item.Contains("HDA") || String.Compare(item, "UNKNOWN", StringComparison.OrdinalIgnoreCase) == 0))
                      {
                        HasUnsupportedFiles = true;
                      }
                    }
                  }
                }

                // AddFile returns null when the file has vanished, and such a file is not tagged.
                var addedTFile = AddFile(mediaLibrary, folder, fileUpdateInfo);
                if (addedTFile != null)
                {
                  filesAdded.Add(new KeyValuePair<TFile, MetadataProvider>(addedTFile, fileUpdateInfo.Metadata));
                }
              }
            }
          }
          // Update changed files
          foreach (var item in fileUpdateInfos.Where(item => item.FileEntity != null))
            UpdateFile(mediaLibrary, item);
          // New and changed files are saved together; tags for the files added in this chunk are
          // applied only after the save.
          mediaLibrary.Save(true);
          if (filesAdded.Any())
          {
            mediaLibrary.AddTagsToFiles(filesAdded);
          }
        }
        catch(Exception ex)
        {
          // Any failure is traced, and nothing after it in this chunk runs, Save included.
          MHStackTrace.Instance.Trace(ex);
        }
      });
    }

    private TFile AddFile(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary, Folder folder, FileUpdateInfo fileUpdateInfo)
    {
      // The file is checked again, since it may have gone after LookupFiles.
      var fileInfo = FileSystem.GetFileInfo(fileUpdateInfo.FileUri);
      if (fileInfo == null)
        return null;

      var directory = FileSystem.GetDirectoryName(fileInfo.Uri);
      var fileName = LibraryPathHelper.GetFileNamePart(fileUpdateInfo.FileUri);
      var extension = LibraryPathHelper.GetExtensionPart(fileUpdateInfo.FileUri);
      // The entity is created with key 0, the metadata's file size, the file system's UTC times, a
      // newly generated GUID and the current UTC time.
      var newFile = TFile.CreateFile(0, folder.PKFolder, fileName, extension,
                                      fileUpdateInfo.Metadata.FileSize, fileInfo.LastWriteTimeUtc,
                                      fileInfo.CreationTimeUtc, fileUpdateInfo.Metadata.MediaKind.ToString(), 
                                      FileSystem.GetLocalizedFolderName(directory), Ellemex.Framework.MediaLibrary.MediaLibrary.GenerateGuid(), DateTime.UtcNow);
      newFile.ThumbnailState = ThumbnailState.NoThumbnail;
      newFile.UpdateMetadataFrom(fileUpdateInfo.Metadata);
      mediaLibrary.Entities.AddToFile(newFile);
      return newFile;
    }

    private void UpdateFile(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary, FileUpdateInfo fileUpdateInfo)
    {
      if (FileSystem.GetFileInfo(fileUpdateInfo.FileUri) == null)
        return; // nothing to update.

      var file = fileUpdateInfo.FileEntity;
      // A changed file has its attributes cleared, its thumbnail state reset to NoThumbnail and
      // its backup flag cleared.
      file.FileAttributes = (int) TFileAttribute.None;
      file.ThumbnailState = ThumbnailState.NoThumbnail;
      file.IsFileBackedUp = false;
      
      if (!file.IsSourceUpdating)
      {
        // The old media object id is computed before SourceUpdating, so SourceUpdated gets the id
        // the file had before this change.
        var parentGuid = file.Folder.MediaObjectFolderId;
        var oldMediaObjectId = TFile.GetMediaObjectId(file, parentGuid, file.Folder.Drive.IsLocalDrive);
        file.SourceUpdating();
        file.SourceUpdated(mediaLibrary, SourceUpdatedOptions.None, oldMediaObjectId);

        // For video files that are not offline and whose ThumbnailState is None at this point, the
        // global metadata provider is asked for the custom GracenoteCover key, and CoverArtFound
        // is set if it is present.
        if (file.MediaKind == MediaKind.Video &&
            file.ThumbnailState == ThumbnailState.None && fileUpdateInfo != null &&
            (file.FileAttributes & (int) TFileAttribute.Offline) == 0 &&
            (file.FileAttributes & (int) TFileAttribute.RecallOnDataAccess) == 0)
        {
          IList<IPropertyKey> propertyKeys = new List<IPropertyKey>();
          propertyKeys.Add(PropertyKeyFactory.CreateFromCustomKey("GracenoteCover"));
          TMediaPath videoMediaPath = new TMediaPath(fileUpdateInfo.FileUri);
          IObjectMetadata gmdsMetadata = SmmComponents.GlobalMetadataProvider.GetMetadata(videoMediaPath, propertyKeys, file.FileModificationTime.ToUniversalTime(), GmdsUpdate.None);
          if (gmdsMetadata != null && gmdsMetadata.GeneralMetadata != null && gmdsMetadata.GeneralMetadata.HasProperty(propertyKeys[0]))
          {
            file.ThumbnailState = ThumbnailState.CoverArtFound;
          }
        }
      }

      // Photos and music get their tags updated from the metadata with different tag types; other
      // kinds get no tag update here.
      if (file.MediaKind == MediaKind.Photo)
      {
        TTag.UpdateOneFileTag(mediaLibrary, file, fileUpdateInfo.Metadata.Tags,
          TagTypeValue.ImageTagPatt,
          StartWriteBack.Indirect);
      }
      else if (file.MediaKind == MediaKind.Music)
      {
        TTag.UpdateOneFileTag(mediaLibrary, file, fileUpdateInfo.Metadata.Tags,
           TagTypeValue.AlbumArtFilePatt,
           StartWriteBack.Indirect);
      }

      // clear any pending error causes.
      if (file.ErrorState != FileState.NoError)
      {
        // clean "IsHidden" after an error was resolved, to save it from being hidden permanently
        if (file.IsHidden.Value == true)
        {
          file.IsHidden = false;
        }
        file.ErrorState = FileState.NoError;
      }
    }

    public override string ToString()
    {
      // Shows the current step's method name, or ? once the task is finished.
      return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} [{1}]", base.ToString(), activeSubTask != null ? activeSubTask.Method.Name : "?");
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (processEnumerator != null)
      {
        processEnumerator.Dispose();
        processEnumerator = null;
      }
    }

    protected override void OnTaskCompleted()
    {
      base.OnTaskCompleted();
      // Following tasks start only after both phases of this task have ended.
      if (followingTasks != null)
      {
        foreach(Task followingTask in followingTasks)
        {
          Owner.Add(followingTask);
        }
      }
    }
  }
}
