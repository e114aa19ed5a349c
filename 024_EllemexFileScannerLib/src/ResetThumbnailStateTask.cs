/*
 * Clears user-selected thumbnails of video files: for each matching file the stored thumbnail is
 * deleted and its ThumbnailState is set back to None. ProcessChunk alternates two sub-steps.
 * QueryItems loads all matching files in one query, and UpdateMediaLibrary resets them 32 at a
 * time, saving after each batch. When a batch comes back empty the task queries again; files
 * already reset no longer match, so a query that returns nothing ends the task.
 */
namespace Ellemex.FileScannerLib {
  using System;
  using System.Collections.Generic;
  using System.Data.Entity.Core.Objects;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;

  using Framework.MediaLibrary;
  using Framework.MediaLibrary.Helper;
  using Framework.SmmBasics;
  using Framework.SmmContracts;
  using Framework.SmmContracts.MediaLibrary;

  using Library.Extensions;

  using static MediaLibrary.SmmComponents;

  public class ResetThumbnailStateTask : Task {
    private const int queryChunkSize = 1024;
    private const int saveChunkSize = 32;
    private readonly LibraryAdapter libraryAdapter;

    private Action activeSubTask;
    private IEnumerator<File> processEnumerator;
    /// <summary>
    /// When true, the query also takes deleted virtual files whose thumbnail state is not None.
    /// </summary>
    private bool isDeviceChanged; 


    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public ResetThumbnailStateTask(LibraryAdapter libraryAdapter, bool isDeviceChanged)
      : base(TaskPriority.IdleLow) {
      try {
        this.libraryAdapter = libraryAdapter;
        this.activeSubTask = QueryItems;
        this.isDeviceChanged = isDeviceChanged;
      }
      catch (Exception exception) {
        MHStackTrace.Instance.Trace(exception);
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected override Boolean ProcessChunk() {
      try {
        if (this.activeSubTask != null) {
          this.activeSubTask();
        }
      }
      catch (Exception exception) {
        MHStackTrace.Instance.Trace(exception);
      }

      // Returning false once the sub-step is null ends the task; an exception leaves the sub-step
      // in place for the next call.
      return this.activeSubTask != null;
    }

    private void QueryItems() {
      var videoMediaString = MediaKind.Video.ToString();
      var itemsToProcess = this.libraryAdapter.Invoke(mediaLibrary => {
        var fileResult = from fileAlias in mediaLibrary.Entities.File
                         where fileAlias.MediaKindString == videoMediaString && fileAlias.ThumbnailState == ThumbnailState.UserSelected
                         select new FileInformation {
                           File = fileAlias,
                           Folder = fileAlias.Folder,
                           Drive = fileAlias.Folder.Drive,
                         };
        // After a device change, deleted virtual files are added too. Their FileInformation
        // carries the same File, Folder and Drive projections as the main query.
        if (isDeviceChanged) {
                  var deletedYearWiseVideoFile = from file in mediaLibrary.Entities.File
                     where file.FileAttributes == (Int32)StorageAttribute.VirtualFile && file.IsDeleted == true && file.ThumbnailState != ThumbnailState.None
                     select new FileInformation {
                        File = file,
                        Folder = file.Folder,
                        Drive = file.Folder.Drive,
                      };


        fileResult = fileResult.Concat(deletedYearWiseVideoFile);
                }
        return fileResult.ToList<FileInformation>();
      },
      System.Windows.Threading.DispatcherPriority.Normal);

      // No matching files are left, so the sub-step is cleared and the task finishes.
      if (itemsToProcess.Count == 0) {
        this.activeSubTask = null;
        return;
      }
      if (this.processEnumerator != null) {
        this.processEnumerator.Dispose();
      }
      // Only the File entities are enumerated; each file's folder is read again through
      // item.Folder below.
      this.processEnumerator = itemsToProcess.Select(item => item.File).GetEnumerator();
      this.activeSubTask = UpdateMediaLibrary;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void UpdateMediaLibrary() {
      // The Take is read into a list once, so Any and the loop inside the adapter call see the
      // same items from the shared enumerator.
      var chunk = this.processEnumerator.Take(ResetThumbnailStateTask.saveChunkSize).ToList();
      // An empty batch means the list is used up, so the next call queries again.
      if (!chunk.Any()) {
        this.activeSubTask = QueryItems;
      }
      else {
        this.libraryAdapter.Invoke(
        (mediaLibrary) => {
          foreach (var item in chunk) {
            // Errors are caught per file, so the rest of the batch is still reset and saved. A
            // failing file keeps its state, because the state is set only after the id and the
            // delete succeed.
            try {
              // The id is built from the file, its folder's MediaObjectFolderId and the
              // IsNamePlainInDatabase result for the adapter's SupportedFeatures.
              IMediaObjectId id = File.GetMediaObjectId(item, item.Folder.MediaObjectFolderId, LibraryAdapter.IsNamePlainInDatabase(this.libraryAdapter.SupportedFeatures));
              GlobalStreamThumbnailProvider.Delete(id);
              item.ThumbnailState = ThumbnailState.None;

            }
            catch (Exception exception) {
              MHStackTrace.Instance.Trace(exception);
            }
          }

          mediaLibrary.Save(performUnconditionally: true);
        },
        System.Windows.Threading.DispatcherPriority.Normal);
      }
    }

    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
      if (disposing) {
        if (this.processEnumerator != null) {
          this.processEnumerator.Dispose();
          this.processEnumerator = null;
        }
      }
    }

    public override string ToString() {
      // Shows the running sub-step's method name, or ? once the task is finished, as in
      // ResetThumbnailStateTask [UpdateMediaLibrary].
      return String.Concat("ResetThumbnailStateTask", String.Format(CultureInfo.CurrentCulture, " [{0}]", this.activeSubTask != null ? this.activeSubTask.Method.Name : "?"));
    }
  }

  /// <summary>
  /// Row shape for the query projection: a file with its folder and drive.
  /// </summary>
  public class FileInformation {
    public File File { get; set; }
    public Folder Folder { get; set; }
    public Drive Drive { get; set; }
  }
}
